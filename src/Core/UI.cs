/*
 * A HUD with an "ammo|mags" counter and a slow-motion meter. Update rebuilds the text, and Draw
 * measures and places it, so Update must run first for the current values to show. Placement uses
 * world coordinates relative to the player, which assumes the camera keeps the player centred.
 */
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using PELVENOR.Player;
using System.Xml.Linq;

namespace PELVENOR.Core
{
    class UI:DefaultObject
    {
        private SpriteFont font;

        private Player.Player player;

        private StringBuilder ammunitionText;
        private Game1 _game;

        private Texture2D texSlowMoLeft;

        public bool reloading;
        public UI(ContentManager content, Player.Player player, Game1 game, GraphicsDevice graphicsDevice)
        {
            font = content.Load<SpriteFont>("fonts/PressStart");
            this.player = player;
            this.ammunitionText = new StringBuilder();

            this.texSlowMoLeft = new Texture2D(graphicsDevice, 1, 1);
            // A 1x1 texture tinted in advance and stretched to any rectangle. Multiplying the
            // colour by 0.8 scales all channels, giving a premultiplied translucent fill.
            this.texSlowMoLeft.SetData(new[] { new Color(82, 221, 212) * 0.8f });

            this._game = game;
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            Vector2 textSize = font.MeasureString(this.ammunitionText.ToString());
            // Half the window added to the player position lands near the lower-right screen
            // corner when the camera centres the player.
            Vector2 textPosition = new Vector2(
                player._position.X + this._game.Window.ClientBounds.Width/2 - 20, 
                player._position.Y + _game.Window.ClientBounds.Height/2 - 20);
            if (reloading)
            {
                // Passing textSize as origin anchors the text's bottom-right corner at
                // textPosition, so longer numbers grow leftward.
                spriteBatch.DrawString(font, this.ammunitionText.ToString(), textPosition, Color.Red, 0, textSize, 1.0f, SpriteEffects.None, 0.5f);
            }
            else
            {
                spriteBatch.DrawString(font, this.ammunitionText.ToString(), textPosition, Color.White, 0, textSize, 1.0f, SpriteEffects.None, 0.5f);
            }

            Vector2 slowMoLeftPosition = new Vector2(textPosition.X - 80, textPosition.Y - 60);

            spriteBatch.Draw
                (
                    texSlowMoLeft,
                    new Rectangle(slowMoLeftPosition.ToPoint(), new Vector2(player.SlowMotionLeft * 30, 15).ToPoint()),
                    Color.White
                );
        }

        public override void Update(GameTime gameTime)
        {
            this.ammunitionText.Clear();
            this.ammunitionText.Append(player.Ammunition);
            this.ammunitionText.Append("|");
            this.ammunitionText.Append(player.Mags);

        }

    }
}
