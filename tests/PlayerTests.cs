/*
 * Checks the player's movement, shooting, reload and slow motion by calling InputCheck with
 * made-up keyboard and mouse states and chosen elapsed seconds; the ref speed receives the world
 * speed it writes. NewPlayer sets the player on the level file with its wall colliders and a
 * BulletController whose list shows fired bullets. One test instead renders a whole Level to an
 * off-screen target to find where a bullet is drawn.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using PELVENOR.Bullets;
using PELVENOR.LevelComponents;
using PELVENOR.States;
using Xunit;

namespace PELVENOR.Tests
{
    [Collection("Game")]
    public class PlayerTests
    {
        private readonly GameFixture fixture;

        public PlayerTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        private static readonly KeyboardState NoKeys = new KeyboardState();

        /// <summary>
        /// Only the left button changes between calls, so a Released call followed by a Pressed one
        /// makes one new press.
        /// </summary>
        private static MouseState Mouse(ButtonState left)
        {
            // Right of the screen centre, so the player aims along +X.
            return new MouseState(Game1.ScreenWidth / 2 + 100, Game1.ScreenHeight / 2, 0, left, ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released);
        }

        /// <summary>
        /// A player on the shipped level, joined as Level joins it.
        /// </summary>
        private static (Player.Player, BulletController) NewPlayer(Game1 game, Vector2 position)
        {
            var reader = new LevelReader();
            int[,] grid = reader.ReadLevel("./LevelFiles/DefaultLevel.level");
            Rectangle[] colliders = reader.GenerateRectangles(grid);
            var bulletController = new BulletController(colliders, game.Content);
            return (new Player.Player(position, game.GraphicsDevice, game.Content, game, bulletController, colliders, grid), bulletController);
        }

        [Fact]
        public void MovesButTakesNoStepIntoAWall()
        {
            fixture.Run(game =>
            {
                var (player, _) = NewPlayer(game, new Vector2(70, 600));
                float speed = 0;
                // A is a 20-pixel step left (200 × 0.1); the test needs it to meet a wall, so the
                // position stays.
                player.InputCheck(new KeyboardState(Keys.A), Mouse(ButtonState.Released), 0.1f, ref speed);
                Assert.Equal(new Vector2(70, 600), player._position);

                // D and S together give about 14.1 pixels on each axis, and both steps are free
                // here.
                player.InputCheck(new KeyboardState(Keys.D, Keys.S), Mouse(ButtonState.Released), 0.1f, ref speed);
                Assert.True(player._position.X > 70 && player._position.Y > 600);
                // The collider's corner is _position cut to whole pixels.
                Assert.Equal(player._position.ToPoint(), player.Collider.Location);
            });
        }

        [Fact]
        public void ShootsOncePerPressUntilTheMagazineIsEmpty()
        {
            fixture.Run(game =>
            {
                var (player, bullets) = NewPlayer(game, new Vector2(100, 600));
                float speed = 0;
                int ammunition = player.Ammunition;

                // The first call sees a released previous state and fires; the second sees the
                // button still held and doesn't.
                player.InputCheck(NoKeys, Mouse(ButtonState.Pressed), 0.01f, ref speed);
                player.InputCheck(NoKeys, Mouse(ButtonState.Pressed), 0.01f, ref speed);
                Bullet bullet = Assert.Single(bullets.bullets);
                Assert.False(bullet.isEnemy);
                Assert.Equal(player.Collider.Center.ToVector2(), bullet._position);
                Assert.Equal(ammunition - 1, player.Ammunition);

                // Fourteen more presses for the 11 rounds left: the last three find the magazine
                // empty, so 12 bullets are fired in all.
                for (int i = 1; i < ammunition + 3; i++)
                {
                    player.InputCheck(NoKeys, Mouse(ButtonState.Released), 0.01f, ref speed);
                    player.InputCheck(NoKeys, Mouse(ButtonState.Pressed), 0.01f, ref speed);
                }
                Assert.Equal(0, player.Ammunition);
                Assert.Equal(ammunition, bullets.bullets.Count);

                // The bullet flies toward the cursor, along +X.
                bullets.Move(0.1f, 1);
                // The cursor lies straight right of centre, so the aim is (100, 0) and Y stays on
                // the player's centre line.
                Assert.True(bullet._position.X > player.Collider.Center.X && bullet._position.Y == player.Collider.Center.Y);
            });
        }

        [Fact]
        public void LevelDrawsAFlyingBulletCentredOnItsPosition()
        {
            fixture.Run(game =>
            {
                var level = new Level(game, game.GraphicsDevice, game.Content);
                level.Update(new GameTime());
                Color[] Render()
                {
                    using (var target = new RenderTarget2D(game.GraphicsDevice, Game1.ScreenWidth, Game1.ScreenHeight))
                    using (var spriteBatch = new SpriteBatch(game.GraphicsDevice))
                    {
                        game.GraphicsDevice.SetRenderTarget(target);
                        level.Draw(new GameTime(), spriteBatch);
                        game.GraphicsDevice.SetRenderTarget(null);
                        var pixels = new Color[Game1.ScreenWidth * Game1.ScreenHeight];
                        target.GetData(pixels);
                        return pixels;
                    }
                }
                // Rendered once without and once with the bullet, so only pixels the bullet
                // changes differ.
                Color[] without = Render();
                // 200 pixels right of the player's centre, which the camera puts at the screen
                // centre; aimed down, so the sprite is drawn turned a quarter.
                Vector2 position = GameFixture.Field<Player.Player>(level, "player").Collider.Center.ToVector2() + new Vector2(200, 0);
                GameFixture.Field<BulletController>(level, "bulletController").NewBullet(new Bullet(false, position, Vector2.Zero, position.X, position.Y + 100, game.Content.Load<Texture2D>("sprites/other/bullet")));
                Color[] with = Render();

                Vector2 sum = Vector2.Zero;
                int count = 0;
                for (int i = 0; i < with.Length; i++)
                    if (with[i] != without[i])
                    {
                        // Pixel i sits at column i % width and row i / width; the 0.5 takes the
                        // pixel's centre, so the mean of changed pixels is the drawn sprite's
                        // centre.
                        sum += new Vector2(i % Game1.ScreenWidth + 0.5f, i / Game1.ScreenWidth + 0.5f);
                        count++;
                    }
                Assert.True(count > 0);
                // The changed pixels' mean must be within one pixel of the point 200 right of the
                // screen centre.
                Assert.True(Vector2.Distance(new Vector2(Game1.ScreenWidth / 2 + 200, Game1.ScreenHeight / 2), sum / count) < 1, $"bullet drawn centred at {sum / count}");
                // Clears any next state left in the shared game so the next test starts without
                // one.
                GameFixture.TakeNextState(game);
            });
        }

        [Fact]
        public void ReloadRefillsFromAMagazineAfterAWhile()
        {
            fixture.Run(game =>
            {
                var (player, bullets) = NewPlayer(game, new Vector2(100, 600));
                float speed = 0;
                int ammunition = player.Ammunition;
                int mags = player.Mags;
                // One shot leaves 11 rounds, so R may reload.
                player.InputCheck(NoKeys, Mouse(ButtonState.Pressed), 0.01f, ref speed);

                // R starts the 1.5-second reload.
                player.InputCheck(new KeyboardState(Keys.R), Mouse(ButtonState.Released), 0.01f, ref speed);
                Assert.True(GameFixture.Field<Core.UI>(player, "ui").reloading);
                // A press mid-reload fires nothing; this call also spends 0.01 s of the reload.
                player.InputCheck(NoKeys, Mouse(ButtonState.Pressed), 0.01f, ref speed);
                Assert.Single(bullets.bullets);

                // Five seconds end the reload in this one call: the magazine is full again, one
                // spare magazine is used and the UI flag clears.
                player.InputCheck(NoKeys, Mouse(ButtonState.Released), 5f, ref speed);
                Assert.Equal(ammunition, player.Ammunition);
                Assert.Equal(mags - 1, player.Mags);
                Assert.False(GameFixture.Field<Core.UI>(player, "ui").reloading);
            });
        }

        [Fact]
        public void SlowMotionSlowsTheWorldWhileTheBarLasts()
        {
            fixture.Run(game =>
            {
                var (player, _) = NewPlayer(game, new Vector2(100, 600));
                float speed = 0;
                float left = player.SlowMotionLeft;

                // Ctrl for 0.5 s writes 0.3 and leaves 3 - 0.5 = 2.5 seconds.
                player.InputCheck(new KeyboardState(Keys.LeftControl), Mouse(ButtonState.Released), 0.5f, ref speed);
                Assert.True(speed > 0 && speed < 1);
                Assert.Equal(left - 0.5f, player.SlowMotionLeft, 3);

                // Without Ctrl the speed goes back to 1, and the bar keeps its 2.5.
                player.InputCheck(NoKeys, Mouse(ButtonState.Released), 0.5f, ref speed);
                Assert.Equal(1, speed);

                // Spending the first 3 seconds from 2.5 would go below zero, so the bar is held at
                // 0.
                player.InputCheck(new KeyboardState(Keys.LeftControl), Mouse(ButtonState.Released), left, ref speed);
                Assert.Equal(0, player.SlowMotionLeft);
                // With the bar empty, Ctrl no longer slows the world.
                player.InputCheck(new KeyboardState(Keys.LeftControl), Mouse(ButtonState.Released), 0.5f, ref speed);
                Assert.Equal(1, speed);
            });
        }
    }
}
