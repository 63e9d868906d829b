/*
 * Declares the abstract base for in-world objects, holding position, rotation, movement and
 * texture, with per-frame update and draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PELVENOR
{
    public abstract class DefaultObject
    {
        protected Vector2 _movement;
        /// <summary>
        /// Public so that Level can read positions and rotations directly when drawing and when
        /// aiming enemies at the player.
        /// </summary>
        public Vector2 _position;
        public float _rotation;

        protected Texture2D _texture;

        public abstract void Update(GameTime gameTime);

        public abstract void Draw(GameTime gameTime, SpriteBatch spriteBatch);
    }
}
