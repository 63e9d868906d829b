/*
 * Declares the abstract base for on-screen controls, which each state keeps in a list and updates
 * and draws every frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace PELVENOR
{
    /// <summary>
    /// Derived controls must supply both members; About and Dead call Update from their Update and
    /// Draw inside their own Begin/End pair.
    /// </summary>
    public abstract class Component
    {
        public abstract void Draw(GameTime gameTime, SpriteBatch spriteBatch);
        public abstract void Update(GameTime gameTime);
    }
}
