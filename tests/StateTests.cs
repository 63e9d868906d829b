/*
 * These tests drive the game's screens through a shared GameFixture. Each Run callback gets the
 * game, builds or reads a state, fires button clicks through the fixture and checks the state
 * handed over next with TakeNextState. Private fields are read by their string names through
 * GameFixture.Field, so renaming such a field in the game breaks these tests. The last test reads
 * the level file directly and never uses the game.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using PELVENOR.Controls;
using PELVENOR.Enemies;
using PELVENOR.LevelComponents;
using PELVENOR.States;
using Xunit;

namespace PELVENOR.Tests
{
    /// <summary>
    /// Every test class in the "Game" collection shares one GameFixture instance, and xUnit does
    /// not run those tests in parallel with each other.
    /// </summary>
    [Collection("Game")]
    public class StateTests
    {
        private readonly GameFixture fixture;

        public StateTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void GameOpensOnTheMenuAndDrawsIt()
        {
            fixture.Run(game =>
            {
                var menu = Assert.IsType<MenuState>(GameFixture.Field<State>(game, "_currentState"));
                // The counts pin the menu layout: four components, two level components and four
                // enemies, so any change to the menu means updating these numbers.
                Assert.Equal(4, GameFixture.Field<List<Component>>(menu, "_components").Count);
                Assert.Equal(2, GameFixture.Field<List<LevelComponents.LevelComponents>>(menu, "levelComponents").Count);
                Assert.Equal(4, GameFixture.Field<EnemyController>(menu, "enemyController").enemies.Count);
                game.RunOneFrame();
            });
        }

        [Fact]
        public void SoundButtonMutesTheNextLevel()
        {
            fixture.Run(game =>
            {
                var menu = new MenuState(game, game.GraphicsDevice, game.Content);
                var muteButton = GameFixture.Field<MuteButton>(menu, "muteButton");
                // The Click handler is read as a field and invoked directly, skipping mouse input;
                // this first invocation turns muting on.
                GameFixture.Field<System.EventHandler>(muteButton, "Click").Invoke(muteButton, System.EventArgs.Empty);
                Assert.True(game.muted);
                Assert.False(muteButton.usingTex1);

                // Volumes are checked only after a Level is built, because the test expects the
                // Level constructor to apply game.muted.
                new Level(game, game.GraphicsDevice, game.Content);
                Assert.Equal(0, SoundEffect.MasterVolume);
                Assert.Equal(0, MediaPlayer.Volume);

                GameFixture.Field<System.EventHandler>(muteButton, "Click").Invoke(muteButton, System.EventArgs.Empty);
                Assert.False(game.muted);
                Assert.True(muteButton.usingTex1);
                new Level(game, game.GraphicsDevice, game.Content);
                Assert.Equal(1, SoundEffect.MasterVolume);
                // Takes the pending next state so it does not carry over past this callback.
                GameFixture.TakeNextState(game);
            });
        }

        [Fact]
        public void AboutAndBackReturnToTheMenu()
        {
            fixture.Run(game =>
            {
                GameFixture.Click(new MenuState(game, game.GraphicsDevice, game.Content), "About");
                var about = Assert.IsType<About>(GameFixture.TakeNextState(game));
                GameFixture.Click(about, "Back");
                Assert.IsType<MenuState>(GameFixture.TakeNextState(game));
            });
        }

        [Fact]
        public void NewGameOpensTheLevelAndItRuns()
        {
            fixture.Run(game =>
            {
                GameFixture.Click(new MenuState(game, game.GraphicsDevice, game.Content), "New Game");
                var level = Assert.IsType<Level>(GameFixture.TakeNextState(game));
                // A single 16 ms update, about one frame at 60 Hz, with zero total time is enough
                // for music to be playing.
                level.Update(new GameTime(System.TimeSpan.Zero, System.TimeSpan.FromSeconds(0.016)));
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Assert.NotEmpty(GameFixture.Field<Rectangle[]>(level, "colliders"));
                GameFixture.TakeNextState(game);
            });
        }

        [Fact]
        public void QuitEndsTheGame()
        {
            fixture.Run(game =>
            {
                bool exiting = false;
                game.Exiting += (sender, e) => exiting = true;
                GameFixture.Click(new MenuState(game, game.GraphicsDevice, game.Content), "Quit");
                // Quitting is only observed after a frame runs, so the Exiting flag is checked
                // after RunOneFrame.
                game.RunOneFrame();
                Assert.True(exiting);
            });
        }

        [Fact]
        public void DeadScreenRetriesTheGivenLevelOrGoesToTheMenu()
        {
            fixture.Run(game =>
            {
                var fresh = new Level(game, game.GraphicsDevice, game.Content);
                var dead = new Dead(game, game.GraphicsDevice, game.Content, fresh);
                GameFixture.Click(dead, "Try again");
                // "Try again" must hand back the very Level instance given to Dead, not a fresh
                // one.
                Assert.Same(fresh, GameFixture.TakeNextState(game));
                GameFixture.Click(dead, "Menu");
                Assert.IsType<MenuState>(GameFixture.TakeNextState(game));
            });
        }

        [Fact]
        public void LevelReaderReadsTheShippedLevel()
        {
            var reader = new LevelReader();
            int[,] grid = reader.ReadLevel("./LevelFiles/DefaultLevel.level");
            Rectangle[] walls = reader.GenerateRectangles(grid);

            // The grid is indexed [x, y] and holds 80 by 36 cells; each cell maps to a 32 by 32
            // pixel square, so cell (0, 0) becomes the rectangle at the origin.
            Assert.Equal(80, grid.GetLength(0));
            Assert.Equal(36, grid.GetLength(1));
            Assert.Equal(1, grid[0, 0]);
            Assert.Equal(0, grid[3, 18]);
            Assert.Contains(new Rectangle(0, 0, 32, 32), walls);
            // The two points are pixel positions that must fall on open floor.
            Assert.DoesNotContain(walls, wall => wall.Contains(116, 616) || wall.Contains(2100, 450));
            // Counting non-zero cells and comparing the total to the rectangle count means
            // GenerateRectangles makes one rectangle per wall cell, without merging neighbours.
            int cells = 0;
            foreach (int cell in grid)
                cells += cell != 0 ? 1 : 0;
            Assert.Equal(cells, walls.Length);
        }
    }
}
