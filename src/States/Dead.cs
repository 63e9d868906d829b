/*
 * Shows a "You died" screen with two buttons: one returns to a state given by the caller, the
 * other opens a new menu. The constructor stops the music, shows the cursor and centres both
 * buttons horizontally. Draw clears the screen and centres the heading just above the first
 * button.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using PELVENOR.Controls;
using Microsoft.Xna.Framework.Media;
using System;
using System.Collections.Generic;

namespace PELVENOR.States
{
    class Dead : State
    {
        /// <summary>
        /// The state that "Try again" switches to. Level passes a newly built Level here, so
        /// retrying starts a fresh level.
        /// </summary>
        private State prevState;
        #region Fields and Properties

        private List<Component> _components;

        private SpriteFont spriteFont;

        #endregion

        #region Methods

        public Dead(Game1 game, GraphicsDevice graphicsDevice, ContentManager content, State prevState)
          : base(game, graphicsDevice, content)
        {
            // Stopping the music here lets Level.Update notice the stopped player and restart its
            // song when play resumes.
            MediaPlayer.Stop();
            game.IsMouseVisible = true;
            this.prevState = prevState;

            var buttonTexture = _content.Load<Texture2D>("sprites/menu/button/ButtonNew");
            spriteFont = _content.Load<SpriteFont>("fonts/PressStart");

            var buttonRespawn = new Button(buttonTexture, spriteFont)
            {
                Position = new Vector2(game.Window.ClientBounds.Width / 2 - buttonTexture.Width / 2, game.Window.ClientBounds.Height / 2),
                Text = "Try again",
            };
            var buttonMenu = new Button(buttonTexture, spriteFont)
            {
                Position = new Vector2(game.Window.ClientBounds.Width / 2 - buttonTexture.Width / 2, game.Window.ClientBounds.Height / 2 + 75),
                Text = "Menu",
            };

            buttonRespawn.Click += RespawnButton_Click;
            buttonMenu.Click += BackToMenu_Click;

            _components = new List<Component>() { buttonRespawn, buttonMenu};
        }

        private void BackToMenu_Click(object sender, EventArgs e)
        {
            _game.ChangeState(new MenuState(_game, _graphicsDevice, _content));
        }

        private void RespawnButton_Click(object sender, EventArgs e)
        {
            _game.ChangeState(prevState);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            _graphicsDevice.Clear(Color.Black);
            spriteBatch.Begin();

            // Centres the text horizontally and puts its bottom 20 pixels above the window's
            // middle, so it clears the "Try again" button whose top sits there.
            var center = new Vector2(_game.Window.ClientBounds.Width / 2 - spriteFont.MeasureString("You died").X / 2,
                _game.Window.ClientBounds.Height / 2 - spriteFont.MeasureString("You died").Y - 20);

            spriteBatch.DrawString(spriteFont, "You died", center, Color.White);

            foreach (var component in _components)
            {
                component.Draw(gameTime, spriteBatch);
            }

            spriteBatch.End();
        }

        public override void PostUpdate(GameTime gameTime)
        {
        }

        public override void Update(GameTime gameTime)
        {
            // Repeated every frame because ChangeState hides the cursor as this screen is being
            // switched in.
            _game.IsMouseVisible = true;
            foreach (var component in _components)
                component.Update(gameTime);
        }
        #endregion
    }
}
