/*
 * A toggle image button. Update polls the mouse, greys the image on hover, and raises Click when
 * the left button is released over it after being pressed on the previous frame. The caller picks
 * the image through usingTex1, which is read at the end of each Update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace PELVENOR.Controls
{
    public class MuteButton : Component
    {
        #region Fields

        private MouseState _currentMouse;

        private SpriteFont _font;

        private bool _isHovering;

        private MouseState _previousMouse;

        private Texture2D _texture;
        private Texture2D _texture1;
        public bool usingTex1 = true;
        private Texture2D _texture2;
        #endregion

        #region Properties

        public event EventHandler Click;

        public bool Clicked { get; private set; }

        public Color PenColour { get; set; }

        public Vector2 Position { get; set; }

        public Rectangle Rectangle
        {
            get
            {
                // Sized from the current texture, so the hit area follows whichever image is
                // showing.
                return new Rectangle((int)Position.X, (int)Position.Y, _texture.Width, _texture.Height);
            }
        }

        #endregion

        #region Methods

        public MuteButton(Texture2D texture, Texture2D texture2, SpriteFont font)
        {
            _texture = texture;
            _texture1 = texture;
            _texture2 = texture2;
            _font = font;

            PenColour = Color.Black;
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            var color = Color.White;

            if (_isHovering)
                color = Color.Gray;

            spriteBatch.Draw(_texture, Rectangle, color);
        }

        public override void Update(GameTime gameTime)
        {
            _previousMouse = _currentMouse;
            _currentMouse = Mouse.GetState();

            var mouseRectangle = new Rectangle(_currentMouse.X, _currentMouse.Y, 1, 1);

            _isHovering = false;

            if (mouseRectangle.Intersects(Rectangle))
            {
                _isHovering = true;

                // The check runs on the release edge, and only the release must be over the
                // button.
                if (_currentMouse.LeftButton == ButtonState.Released && _previousMouse.LeftButton == ButtonState.Pressed)
                {
                    Click?.Invoke(this, new EventArgs());
                }
            }
            // This runs after Click, so a handler that flips usingTex1 sees the new image drawn on
            // the same frame.
            if (usingTex1)
            {
                _texture = _texture1;
            }
            else
            {
                _texture = _texture2;
            }
        }

        #endregion
    }
}
