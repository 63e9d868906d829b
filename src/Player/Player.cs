/*
 * Moves, aims and arms the player from one frame of keyboard and mouse input. InputCheck does the
 * work in order: a W A S D step tried one axis at a time through TryStep against the wall
 * colliders, aim from the cursor, a shot handed to the BulletController, the reload timer, and
 * slow motion. It reports slow motion by writing gameTimeSpeed for the caller. _position and
 * collider change together only in TryStep. The UI is built with this player, told whether a
 * reload runs, and updated and drawn through Update and Draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using PELVENOR.Bullets;
using PELVENOR.Core;

namespace PELVENOR.Player
{
    /// <summary>
    /// The player: moves with W A S D, aims at the cursor, shoots, reloads and uses slow motion.
    /// _position is the top-left corner of the collider.
    /// </summary>
    public class Player : DefaultObject
    {
        #region Fields and Properties

        private const float Speed = 200f;
        private const int MagazineSize = 12;
        private const float ReloadTime = 1.5f;
        /// <summary>
        /// The world speed written while slow motion runs: it scales a speed of 120 pixels a second
        /// to 36.
        /// </summary>
        private const float SlowMotionFactor = 0.3f;

        private BulletController bulletController;
        private Rectangle[] colliders;
        private Rectangle collider;
        private Texture2D bulletTexture;
        private SoundEffect gunSound;
        private SoundEffect reloadSound;
        private UI ui;

        /// <summary>
        /// Last call's mouse state; a shot needs the left button pressed now and released here.
        /// </summary>
        private MouseState previousMouse;
        /// <summary>
        /// Seconds of reload left; above zero it blocks both shooting and starting another reload.
        /// </summary>
        private float reloadTimeLeft;

        public int Ammunition { get; private set; }
        public int Mags { get; private set; }
        public float SlowMotionLeft { get; private set; }

        public Rectangle Collider
        {
            get
            {
                return this.collider;
            }
        }

        #endregion

        #region Methods

        public Player(Vector2 position, GraphicsDevice graphicsDevice, ContentManager content, Game1 game, BulletController bulletController, Rectangle[] colliders, int[,] levelStructure)
        {
            this._position = position;
            this._texture = content.Load<Texture2D>("sprites/player/player_gun");
            this.bulletTexture = content.Load<Texture2D>("sprites/other/bullet");
            this.gunSound = content.Load<SoundEffect>("sounds/gunShot");
            this.reloadSound = content.Load<SoundEffect>("sounds/reload");
            this.bulletController = bulletController;
            this.colliders = colliders;
            this.collider = new Rectangle((int)position.X, (int)position.Y, this._texture.Width, this._texture.Height);

            // A start of 12 rounds and 3 spare magazines gives 48 shots in all.
            this.Ammunition = MagazineSize;
            this.Mags = 3;
            this.SlowMotionLeft = 3;

            this.ui = new UI(content, this, game, graphicsDevice);
        }

        public void InputCheck(float gameTime, ref float gameTimeSpeed)
        {
            InputCheck(Keyboard.GetState(), Mouse.GetState(), gameTime, ref gameTimeSpeed);
        }

        /// <summary>
        /// gameTime is the elapsed seconds. The player's own movement and reload are not slowed by
        /// slow motion.
        /// </summary>
        public void InputCheck(KeyboardState keyboard, MouseState mouse, float gameTime, ref float gameTimeSpeed)
        {
            // Movement, one axis at a time so the player slides along a wall it walks into.
            Vector2 step = Vector2.Zero;
            if (keyboard.IsKeyDown(Keys.W))
                step.Y -= 1;
            if (keyboard.IsKeyDown(Keys.S))
                step.Y += 1;
            if (keyboard.IsKeyDown(Keys.A))
                step.X -= 1;
            if (keyboard.IsKeyDown(Keys.D))
                step.X += 1;
            if (step != Vector2.Zero)
            {
                // Normalising keeps diagonal speed at Speed: W and D for 0.1 s give (0.71, -0.71)
                // × 200 × 0.1, about 14.1 pixels on each axis and 20 pixels in all.
                step = Vector2.Normalize(step) * Speed * gameTime;
                TryStep(new Vector2(step.X, 0));
                TryStep(new Vector2(0, step.Y));
            }

            // The camera centres the player, so the cursor's offset from the screen centre is its
            // offset from the player's centre.
            Vector2 center = this.collider.Center.ToVector2();
            // A cursor 100 pixels right of the screen centre gives aim (100, 0) and a rotation of
            // 0.
            Vector2 aim = new Vector2(mouse.X - Game1.ScreenWidth / 2, mouse.Y - Game1.ScreenHeight / 2);
            Vector2 target = center + aim;
            this._rotation = (float)Math.Atan2(aim.Y, aim.X);

            // Shooting, one shot a press.
            if (mouse.LeftButton == ButtonState.Pressed && this.previousMouse.LeftButton == ButtonState.Released
                && this.Ammunition > 0 && this.reloadTimeLeft <= 0 && aim != Vector2.Zero)
            {
                this.bulletController.NewBullet(new Bullet(false, center, Vector2.Normalize(aim), target.X, target.Y, this.bulletTexture));
                this.Ammunition--;
                this.gunSound.Play();
            }
            // Saved after the shot check, so a held button fires only on the call where it goes
            // down.
            this.previousMouse = mouse;

            // Reloading
            if (this.reloadTimeLeft > 0)
            {
                this.reloadTimeLeft -= gameTime;
                if (this.reloadTimeLeft <= 0)
                {
                    // The magazine is filled to 12 whatever was left in it: reloading with 5
                    // rounds gives 12 and one spare magazine fewer.
                    this.Ammunition = MagazineSize;
                    this.Mags--;
                }
            }
            else if (keyboard.IsKeyDown(Keys.R) && this.Mags > 0 && this.Ammunition < MagazineSize)
            {
                this.reloadTimeLeft = ReloadTime;
                this.reloadSound.Play();
            }
            this.ui.reloading = this.reloadTimeLeft > 0;

            // Slow motion
            if (keyboard.IsKeyDown(Keys.LeftControl) && this.SlowMotionLeft > 0)
            {
                gameTimeSpeed = SlowMotionFactor;
                // Drained by unscaled seconds and held at 0: 3 seconds with a 0.5 s frame leave
                // 2.5; once at 0, the next call takes the else branch.
                this.SlowMotionLeft = Math.Max(0, this.SlowMotionLeft - gameTime);
            }
            else
            {
                gameTimeSpeed = 1;
            }
        }

        /// <summary>
        /// A step that would make the collider touch a wall is not taken.
        /// </summary>
        private void TryStep(Vector2 step)
        {
            Vector2 next = this._position + step;
            // Only the collider is cut to whole pixels; _position keeps its fraction, so small
            // steps still add up.
            Rectangle nextCollider = new Rectangle((int)next.X, (int)next.Y, this.collider.Width, this.collider.Height);
            foreach (Rectangle wall in this.colliders)
            {
                if (nextCollider.Intersects(wall))
                    return;
            }
            this._position = next;
            this.collider = nextCollider;
        }

        public override void Update(GameTime gameTime)
        {
            this.ui.Update(gameTime);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Drawn at the collider's centre with the origin at the texture's centre, so the
            // sprite turns about the player's middle.
            spriteBatch.Draw(this._texture, this.collider.Center.ToVector2(), null, Color.White, this._rotation, new Vector2(this._texture.Width / 2, this._texture.Height / 2), 1f, SpriteEffects.None, 1f);
            this.ui.Draw(gameTime, spriteBatch);
        }

        #endregion
    }
}
