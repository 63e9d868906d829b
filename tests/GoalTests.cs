/*
 * Checks that touching the goal wins only once no enemy is left, using the level file, a player
 * whose collider starts at (2090, 440) over the goal, and an EnemyController. A win shows as a
 * MenuState in Game1's next-state field, which TakeNextState reads and clears.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using PELVENOR.Bullets;
using PELVENOR.Enemies;
using PELVENOR.LevelComponents;
using PELVENOR.LevelComponents.Objects;
using PELVENOR.States;
using Xunit;

namespace PELVENOR.Tests
{
    [Collection("Game")]
    public class GoalTests
    {
        private readonly GameFixture fixture;

        public GoalTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// A goal at (2100, 450) with a player standing on it and the given enemies, joined as
        /// Level joins them.
        /// </summary>
        private static Goal NewGoal(Game1 game, params Vector2[] enemyPositions)
        {
            var reader = new LevelReader();
            int[,] grid = reader.ReadLevel("./LevelFiles/DefaultLevel.level");
            Rectangle[] colliders = reader.GenerateRectangles(grid);
            var player = new Player.Player(new Vector2(2090, 440), game.GraphicsDevice, game.Content, game, new BulletController(colliders, game.Content), colliders, grid);
            Texture2D[] textures = { game.Content.Load<Texture2D>("sprites/enemy/man_0_gun") };
            var enemyController = new EnemyController(enemyPositions, new float[enemyPositions.Length], textures, game.Content, colliders, player, grid);
            return new Goal(new Vector2(2100, 450), game, game.GraphicsDevice, game.Content, player, enemyController, 0);
        }

        [Fact]
        public void TouchingTheGoalWinsOnlyWithNoEnemyLeft()
        {
            fixture.Run(game =>
            {
                // Clears any next state left by earlier tests on the shared game.
                GameFixture.TakeNextState(game);
                // One enemy, far from the goal, keeps the level from being won.
                NewGoal(game, new Vector2(300, 200)).Update(new GameTime());
                Assert.Null(GameFixture.TakeNextState(game));

                // With no enemies, the same touch queues the menu.
                NewGoal(game).Update(new GameTime());
                Assert.IsType<MenuState>(GameFixture.TakeNextState(game));
            });
        }
    }
}
