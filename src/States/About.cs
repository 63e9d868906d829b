/*
 * Shows a static credits and controls screen over a tiled gravel background, with one Back button
 * that returns to the menu. The constructor loads the assets, builds the text once into a
 * StringBuilder and wires the button. Update shows the cursor and updates the button. Draw tiles
 * the background, then draws the button, then the text, all in one batch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using PELVENOR.Controls;
using System;
using System.Collections.Generic;
using System.Text;

namespace PELVENOR.States
{
    class About : State
    {
        #region Fields and Properties

        /// <summary>
        /// Holds only the Back button; it is kept as a list so Update and Draw loop over it the
        /// same way other states do.
        /// </summary>
        private List<Component> _components;

        private SpriteFont spriteFont;
        private Texture2D[] texBGGravel;

        /// <summary>
        /// Built once in the constructor and turned into a string on every Draw.
        /// </summary>
        private StringBuilder aboutString;
        #endregion

        #region Methods

        public About(Game1 game, GraphicsDevice graphicsDevice, ContentManager content)
            : base(game, graphicsDevice, content)
        {
            // The button texture and font come from the same content paths that Dead uses.
            var buttonTexture = _content.Load<Texture2D>("sprites/menu/button/ButtonNew");

            spriteFont = _content.Load<SpriteFont>("fonts/PressStart");
            texBGGravel = new Texture2D[]{
                _content.Load<Texture2D>("sprites/ground/gravel0"),
                _content.Load<Texture2D>("sprites/ground/gravel1"),
                _content.Load<Texture2D>("sprites/ground/gravel2")
            };

            // With a client height of 720, the Y position is 360 + 112 + 64 = 536, in the lower
            // half of the window near the left edge.
            var buttonBack = new Button(buttonTexture, spriteFont)
            {
                Position = new Vector2(20, _game.Window.ClientBounds.Height / 2 + 112 + 64),
                Text = "Back",
            };

            aboutString = new StringBuilder();
            aboutString.Append("MultiMediaTechnology / RALTAVEX\nMultiMediaProjekt 1\nAuthor: Sam Sample\n\n");
            aboutString.Append("Only selfmade textures are the button textures, slowmo effect and the teddy bear\n\n");
            aboutString.Append("Font is from Google Fonts:\n https://fonts.google.com/specimen/Press+Start+2P \n\n");
            aboutString.Append("Textures are from the texture pack \"topdown-shooter\" from Kenney\n https://kenney.nl/assets/topdown-shooter \n\n");
            aboutString.Append("Sounds:\nGun reload:\n https://opengameart.org/content/gun-reload-sounds \n");
            aboutString.Append("Hit sound:\n https://opengameart.org/content/break-pumpkin \n");
            aboutString.Append("Gun sounds:\n https://sounds.example/gun-sound-1/ \n" +
                " https://sounds.example/gun-sound-2/ \n");
            aboutString.Append("Background music:\n https://www.zapsplat.com/music/vancouver-lonsdale-quay-market-seagulls-boats-planes/ \n");
            aboutString.Append("\nEngine used: MonoGame\n https://www.monogame.net/ \n");
            aboutString.Append("\nShoutout to \n https://tutorials-one.example/ \n https://tutorials-two.example/ \n" +
                " https://dotnetcoretutorials.com/2020/07/25/a-search-pathfinding-algorithm-in-c/ "
                + "\nfor great MonoGame/C# tutorials!\n\n\n");
            // The control list matches the keys the player code is expected to read: WASD, R, left
            // click and left Ctrl.
            aboutString.Append("Controls:\nWASD - Movement\nR - Reload\nLeft Click - Shoot\nLeft CTRL - Activate slowmotion");

            // Click handling happens inside the button's Update, so the handler runs during
            // About.Update.
            buttonBack.Click += BackButton_Click;

            _components = new List<Component>() { buttonBack};
        }

        private void BackButton_Click(object sender, EventArgs e)
        {
            // Builds a fresh MenuState instead of reusing an old one; Game1 switches to it on the
            // next frame.
            _game.ChangeState(new MenuState(_game, _graphicsDevice, _content));
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            spriteBatch.Begin();
            //Background
            for (int i = 0; i < 20; i++)
            {
                for (int j = 0; j < 12; j++)
                {
                    // The checker index is 0 or 1 and is replaced by 2 when (int)(1.5i + j) is
                    // odd. For example, (0,0) stays 0, (1,0) gives int 1.5 = 1, which is odd, so
                    // 2, and (0,1) gives 1, which is odd, so 2.
                    int textureIndex = (i + j) % 2;
                    if (((int)(1.5f * i + j)) % 2 == 1)
                    {
                        textureIndex = 2;
                    }

                    spriteBatch.Draw(texBGGravel[textureIndex], new Vector2(texBGGravel[textureIndex].Width * i, texBGGravel[textureIndex].Height * j), Color.White);
                }
            }

            foreach (var component in _components)
            {
                component.Draw(gameTime, spriteBatch);
            }
            // Drawn last so the text sits above the background and button, at 0.6 scale from the
            // top-left corner in black.
            spriteBatch.DrawString(spriteFont, aboutString.ToString(), new Vector2(10, 10), Color.Black, 0, Vector2.Zero, 0.6f, SpriteEffects.None, 1f);
            spriteBatch.End();
        }

        public override void PostUpdate(GameTime gameTime)
        {
        }

        public override void Update(GameTime gameTime)
        {
            // Set again every frame because Game1.ChangeState hides the cursor when this screen is
            // requested.
            _game.IsMouseVisible = true;
            foreach (var component in _components)
                component.Update(gameTime);
        }
        #endregion
    }
}
