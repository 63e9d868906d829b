using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using PELVENOR.Bullets;
using PELVENOR.LevelComponents;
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
                player.InputCheck(new KeyboardState(Keys.A), Mouse(ButtonState.Released), 0.1f, ref speed);
                Assert.Equal(new Vector2(70, 600), player._position);

                player.InputCheck(new KeyboardState(Keys.D, Keys.S), Mouse(ButtonState.Released), 0.1f, ref speed);
                Assert.True(player._position.X > 70 && player._position.Y > 600);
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

                player.InputCheck(NoKeys, Mouse(ButtonState.Pressed), 0.01f, ref speed);
                player.InputCheck(NoKeys, Mouse(ButtonState.Pressed), 0.01f, ref speed);
                Bullet bullet = Assert.Single(bullets.bullets);
                Assert.False(bullet.isEnemy);
                Assert.Equal(player.Collider.Center.ToVector2(), bullet._position);
                Assert.Equal(ammunition - 1, player.Ammunition);

                for (int i = 1; i < ammunition + 3; i++)
                {
                    player.InputCheck(NoKeys, Mouse(ButtonState.Released), 0.01f, ref speed);
                    player.InputCheck(NoKeys, Mouse(ButtonState.Pressed), 0.01f, ref speed);
                }
                Assert.Equal(0, player.Ammunition);
                Assert.Equal(ammunition, bullets.bullets.Count);

                // The bullet flies toward the cursor, along +X.
                bullets.Move(0.1f, 1);
                Assert.True(bullet._position.X > player.Collider.Center.X && bullet._position.Y == player.Collider.Center.Y);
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
                player.InputCheck(NoKeys, Mouse(ButtonState.Pressed), 0.01f, ref speed);

                player.InputCheck(new KeyboardState(Keys.R), Mouse(ButtonState.Released), 0.01f, ref speed);
                Assert.True(GameFixture.Field<Core.UI>(player, "ui").reloading);
                player.InputCheck(NoKeys, Mouse(ButtonState.Pressed), 0.01f, ref speed);
                Assert.Single(bullets.bullets);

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

                player.InputCheck(new KeyboardState(Keys.LeftControl), Mouse(ButtonState.Released), 0.5f, ref speed);
                Assert.True(speed > 0 && speed < 1);
                Assert.Equal(left - 0.5f, player.SlowMotionLeft, 3);

                player.InputCheck(NoKeys, Mouse(ButtonState.Released), 0.5f, ref speed);
                Assert.Equal(1, speed);

                player.InputCheck(new KeyboardState(Keys.LeftControl), Mouse(ButtonState.Released), left, ref speed);
                Assert.Equal(0, player.SlowMotionLeft);
                player.InputCheck(new KeyboardState(Keys.LeftControl), Mouse(ButtonState.Released), 0.5f, ref speed);
                Assert.Equal(1, speed);
            });
        }
    }
}
