/*
 * Checks Enemy's pathing and shooting on a small hand-made grid, each test running on the game's
 * thread through GameFixture. NewEnemy wires the enemy through an EnemyController with colliders
 * and a player, and the tests call Move and ShootPlayer with chosen elapsed seconds.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PELVENOR.Bullets;
using PELVENOR.Enemies;
using PELVENOR.LevelComponents;
using Xunit;

namespace PELVENOR.Tests
{
    [Collection("Game")]
    public class EnemyTests
    {
        private readonly GameFixture fixture;

        public EnemyTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// 30 x 12 cells: a wall down column 10 from the top to row 8, and a closed room of
        /// walls round cell (20, 5).
        /// </summary>
        private static int[,] Grid()
        {
            var grid = new int[30, 12];
            for (int y = 0; y <= 8; y++)
                grid[10, y] = 1;
            for (int x = 19; x <= 21; x++)
                for (int y = 4; y <= 6; y++)
                    grid[x, y] = x == 20 && y == 5 ? 0 : 2;
            return grid;
        }

        /// <summary>
        /// The pixel centre of a 32-pixel cell: (7, 2) gives (240, 80).
        /// </summary>
        private static Vector2 Centre(int x, int y)
        {
            return new Vector2(x * 32 + 16, y * 32 + 16);
        }

        /// <summary>
        /// An enemy joined as EnemyController joins it, with a player at playerPosition.
        /// </summary>
        private static Enemy NewEnemy(Game1 game, Vector2 position, Vector2 playerPosition)
        {
            int[,] grid = Grid();
            Rectangle[] colliders = new LevelReader().GenerateRectangles(grid);
            var player = new Player.Player(playerPosition, game.GraphicsDevice, game.Content, game, new BulletController(colliders, game.Content), colliders, grid);
            Texture2D[] textures = { game.Content.Load<Texture2D>("sprites/enemy/man_0_gun") };
            return new EnemyController(new[] { position }, new[] { 0f }, textures, game.Content, colliders, player, grid).enemies[0];
        }

        [Fact]
        public void WalksRoundAWallToATargetInSight()
        {
            fixture.Run(game =>
            {
                Vector2 target = Centre(13, 2);
                // The target is 192 pixels away, inside sight range, but the wall in column 10
                // reaches row 8, so the shortest path runs down to row 9 and back up: 20 cells or
                // 640 pixels, about 107 frames at 6 pixels a frame.
                Enemy enemy = NewEnemy(game, Centre(7, 2), target);
                int[,] grid = Grid();
                for (int frame = 0; frame < 300 && enemy._position != target; frame++)
                {
                    enemy.Move(0.05f, 1, target);
                    Assert.Equal(0, grid[(int)enemy._position.X / 32, (int)enemy._position.Y / 32]);
                }
                Assert.Equal(target, enemy._position);
            });
        }

        [Fact]
        public void StaysWhenTheTargetIsOutOfSightOrOutOfReach()
        {
            fixture.Run(game =>
            {
                Enemy enemy = NewEnemy(game, Centre(1, 10), Centre(1, 1));

                // 27 cells, 864 pixels, is past the 400-pixel sight range, so nothing moves.
                enemy.Move(0.1f, 1, Centre(28, 10));
                Assert.Equal(Centre(1, 10), enemy._position);

                // 11 cells, 352 pixels, is in sight and open along row 10.
                enemy.Move(0.1f, 1, Centre(12, 10));
                Assert.True(enemy._position.X > Centre(1, 10).X);

                enemy = NewEnemy(game, Centre(17, 5), Centre(1, 1));
                // (20, 5) is free but walled in, so the search finds no path and the enemy stays,
                // though the target is only 96 pixels off.
                enemy.Move(0.1f, 1, Centre(20, 5));
                Assert.Equal(Centre(17, 5), enemy._position);
            });
        }

        [Fact]
        public void ShootsAfterTheDelayAndNotWhileReloading()
        {
            fixture.Run(game =>
            {
                Enemy enemy = NewEnemy(game, Centre(2, 10), new Vector2(200, 320));
                Texture2D normal = enemy.Texture;

                // With the one-second delay: 0.1 leaves 0.9, then 1 × 0.1 leaves 0.8, then a full
                // second fires.
                Assert.Null(enemy.ShootPlayer(0.1f, 1));
                // Slow motion stretches the delay.
                Assert.Null(enemy.ShootPlayer(1f, 0.1f));
                Bullet bullet = enemy.ShootPlayer(1f, 1);
                Assert.NotNull(bullet);
                Assert.True(bullet.isEnemy);
                // The direction is normalised: a second at gameSpeed 1 carries it its full speed.
                Vector2 start = bullet._position;
                bullet.Move(1f, 1);
                Assert.Equal(bullet.speed, (bullet._position - start).Length(), 2);

                int shots = 1;
                // The loop fires shots two to five; the fifth starts the two-second reload, and
                // the next call spends one second of it and returns null, ending the loop.
                while (enemy.ShootPlayer(1f, 1) != null)
                    shots++;
                Assert.True(shots > 1);
                Assert.NotSame(normal, enemy.Texture);
                // Two calls of 0.5 s use up the reload's last second and refill the magazine,
                // bringing back the normal texture.
                for (int i = 0; i < 10 && enemy.Texture != normal; i++)
                    Assert.Null(enemy.ShootPlayer(0.5f, 1));
                Assert.Same(normal, enemy.Texture);
                // The last shot reset the delay to one second, so one second fires again.
                Assert.NotNull(enemy.ShootPlayer(1f, 1));
            });
        }
    }
}
