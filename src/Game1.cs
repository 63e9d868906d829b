/*
 * Runs the game loop and keeps one active State at a time. Initialize fixes a 1280x720 back
 * buffer, and LoadContent then starts on the menu. States request a switch through ChangeState,
 * and Update applies it at the start of the next frame before calling the current state's Update
 * and PostUpdate. Draw clears to black and passes the shared SpriteBatch to the current state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using PELVENOR.States;
using PELVENOR.Controls;

namespace PELVENOR
{
    public class Game1 : Game
    {
        private GraphicsDeviceManager _graphics;
        private SpriteBatch _spriteBatch;
        private Vector2 vecScale;
        private float gameScale;
        /// <summary>
        /// Copied from the preferred back-buffer size in Initialize, so they read zero before that
        /// runs.
        /// </summary>
        public static int ScreenWidth;
        public static int ScreenHeight;
        /// <summary>
        /// Null until LoadContent runs, so Update and Draw depend on LoadContent having run first.
        /// </summary>
        private State _currentState;
        private State _nextState;
        /// <summary>
        /// Level's constructor reads this to set music and sound-effect volume to zero.
        /// </summary>
        public bool muted;

        public Game1()
        {
            _graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            IsMouseVisible = true;
        }

        protected override void Initialize()
        {
            gameScale = 0.05f;
            vecScale = new Vector2(gameScale, gameScale);
            _graphics.PreferredBackBufferWidth = 1280;
            _graphics.PreferredBackBufferHeight = 720;

            ScreenWidth = _graphics.PreferredBackBufferWidth;
            ScreenHeight = _graphics.PreferredBackBufferHeight;

            // Applies the new back-buffer size before base.Initialize, which goes on to call
            // LoadContent, so the first state sees the final window size.
            _graphics.ApplyChanges();

            base.Initialize();
        }

        /// <summary>
        /// Only records the request, so the calling state finishes its current Update safely. Each
        /// state sets the cursor visibility again in its own constructor or Update.
        /// </summary>
        public void ChangeState(State state)
        {
            IsMouseVisible = false;
            _nextState = state;
        }

        protected override void LoadContent()
        {
            _spriteBatch = new SpriteBatch(GraphicsDevice);

            _currentState = new MenuState(this, GraphicsDevice, Content);
        }

        protected override void Update(GameTime gameTime)
        {
            // Swapping here, before any state code runs this frame, means a state never sees
            // itself replaced partway through its own Update.
            if (_nextState != null)
            {
                _currentState = _nextState;
                _nextState = null;
            }

            _currentState.Update(gameTime);

            _currentState.PostUpdate(gameTime);

            // Escape or the pad's Back button quits from any state, after that state has already
            // updated this frame.
            if (GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed || Keyboard.GetState().IsKeyDown(Keys.Escape))
            {
                Exit();
            }

            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            _currentState.Draw(gameTime, _spriteBatch);

            base.Draw(gameTime);
        }

    }
}
