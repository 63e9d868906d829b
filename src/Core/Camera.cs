/*
 * Builds a view matrix that moves the centre of the player's collider to the middle of the screen.
 */
using Microsoft.Xna.Framework;
using PELVENOR.Player;

namespace PELVENOR.Core
{
    class Camera
    {
        public Matrix Transform { get; private set; }
        public void Follow(Player.Player target)
        {

            // Uses the negated position plus half the collider size, so the sprite's centre rather
            // than its corner lands at the screen centre.
            var position = Matrix.CreateTranslation(
                -target._position.X - (target.Collider.Width / 2),
                -target._position.Y - (target.Collider.Height / 2), 0);

            var offset = Matrix.CreateTranslation(
                Game1.ScreenWidth / 2,
                Game1.ScreenHeight / 2, 0);

            Transform = position * offset;
        }
    }
}
