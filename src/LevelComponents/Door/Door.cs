using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PELVENOR.LevelComponents.Door
{
    public class Door : LevelComponents
    {
        public Door(Vector2 position, Texture2D texture, bool isClosed, bool isLocked)
        {
            this._position = position;
            this._texture = texture;
            // Nothing opens or unlocks a door yet, so its state is not kept.
        }

        public override void Update(GameTime gameTime)
        {
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(this._texture, this._position, Color.White);
        }
    }
}
