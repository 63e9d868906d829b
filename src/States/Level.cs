/*
 * Runs one playable level. The constructor loads textures, music and a grid layout file, derives
 * wall rectangles from it and builds the player, enemies, bullets, camera and goal so that they
 * share those colliders. Each Update moves the player first, reads a speed value from the player's
 * input, uses it to advance bullets and enemies, checks bullet hits and moves the camera onto the
 * player. Draw renders in world space through the camera transform, in back-to-front call order.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using PELVENOR.Player;
using PELVENOR.Enemies;
using PELVENOR.Core;
using PELVENOR.Bullets;
using PELVENOR.LevelComponents;
using PELVENOR.LevelComponents.Objects;
using Microsoft.Xna.Framework.Media;

namespace PELVENOR.States
{
    class Level : State
    {
        #region Fields and Properties

        /// <summary>
        /// Index v − 1 holds the texture for cell value v, so values 1–11 select Wall1–Wall11 and
        /// 12 selects the wood floor.
        /// </summary>
        private Texture2D[] texWalls;
        private Texture2D[] texBGGravel;
        private Texture2D texBullet;
        private SpriteFont font;

        private Player.Player player;
        private Camera camera;
        private EnemyController enemyController;
        private Goal goal;
        private BulletController bulletController;
        private Song bgMusic;

        /// <summary>
        /// Level grid read from the level file and indexed [x, y]; 0 means the cell is empty.
        /// </summary>
        private int[,] levelStructure;
        /// <summary>
        /// Starts at 0, is written by player.InputCheck through ref each frame, and is then passed
        /// to the bullet and enemy updates.
        /// </summary>
        private float gameTimeSpeed;
        /// <summary>
        /// Shared with the bullet controller, player and enemies, so all of them collide against
        /// the same walls.
        /// </summary>
        private Rectangle[] colliders;

        #endregion

        #region Methods

        public Level(Game1 game, GraphicsDevice graphicsDevice, ContentManager content)
            : base(game, graphicsDevice, content)
        {
            game.IsMouseVisible = false;

            Texture2D[] texEnemy = {
                _content.Load<Texture2D>("sprites/enemy/man_0_gun"),
                _content.Load<Texture2D>("sprites/enemy/man_1_gun"),
                _content.Load<Texture2D>("sprites/enemy/woman_0_gun")
            };
            texWalls = new Texture2D[]{
                _content.Load<Texture2D>("sprites/buildings/Wall1"),
                _content.Load<Texture2D>("sprites/buildings/Wall2"),
                _content.Load<Texture2D>("sprites/buildings/Wall3"),
                _content.Load<Texture2D>("sprites/buildings/Wall4"),
                _content.Load<Texture2D>("sprites/buildings/Wall5"),
                _content.Load<Texture2D>("sprites/buildings/Wall6"),
                _content.Load<Texture2D>("sprites/buildings/Wall7"),
                _content.Load<Texture2D>("sprites/buildings/Wall8"),
                _content.Load<Texture2D>("sprites/buildings/Wall9"),
                _content.Load<Texture2D>("sprites/buildings/Wall10"),
                _content.Load<Texture2D>("sprites/buildings/Wall11"),

                _content.Load<Texture2D>("sprites/ground/wood0"),
            };
            texBGGravel = new Texture2D[]
            {
                _content.Load<Texture2D>("sprites/ground/gravel0"),
                _content.Load<Texture2D>("sprites/ground/gravel1"),
                _content.Load<Texture2D>("sprites/ground/gravel2"),
            };
            texBullet = _content.Load<Texture2D>("sprites/other/bullet");

            font = _content.Load<SpriteFont>("fonts/PressStart");

            bgMusic = _content.Load<Song>("sounds/bgMusic");

            var levelReader = new LevelReader();
            // The path is relative to the working directory, so the game has to be started from
            // the folder that contains LevelFiles.
            levelStructure = levelReader.ReadLevel("./LevelFiles/DefaultLevel.level");
            colliders = levelReader.GenerateRectangles(levelStructure);

            // Paired by index with enemyDirections, so both arrays need the same length, 13 here.
            Vector2[] enemyPositions = {
                new Vector2(300, 200),
                new Vector2(600, 800),
                new Vector2(650, 850),
                new Vector2(700, 800),
                new Vector2(900, 600),
                new Vector2(1400, 300),
                new Vector2(1500, 250),
                new Vector2(1600, 350),
                new Vector2(1200, 650),
                new Vector2(1800, 800),
                new Vector2(1850, 900),
                new Vector2(1800, 1000),
                new Vector2(2400, 650)
            };
            float[] enemyDirections = { 70, 70, 80, 90, 280, 0, 90, 200, 0, 270, 0, 90, 120 };

            bulletController = new BulletController(colliders, content);
            player = new Player.Player(new Vector2(100, 600), graphicsDevice, content, game, bulletController, colliders, levelStructure);
            enemyController = new EnemyController(enemyPositions, enemyDirections, texEnemy, content, colliders, player, levelStructure);
            camera = new Camera();
            // The goal's rotation is 100 degrees converted to radians through Helper.
            goal = new Goal(new Vector2(2100, 450), game, _graphicsDevice, _content, player, enemyController, Helper.DegreeToRadian(100));

            // Applies the game-wide mute flag to both the song player and all sound effects
            // whenever a level is built.
            if (game.muted)
            {
                MediaPlayer.Volume = 0;
                SoundEffect.MasterVolume = 0;
            }
            else
            {
                MediaPlayer.Volume = 0.5f;
                SoundEffect.MasterVolume = 1f;
            }
            // Repeating play plus the stopped check in Update keeps the music going, including
            // after Dead stops it.
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Play(bgMusic);
        }

        public override void PostUpdate(GameTime gameTime)
        {
        }

        public override void Update(GameTime gameTime)
        {
            // Restarts the song when another screen has stopped it, such as Dead before "Try
            // again".
            if (MediaPlayer.State == MediaState.Stopped)
            {
                MediaPlayer.Play(bgMusic);
            }

            // The player moves before InputCheck, and InputCheck sets gameTimeSpeed before
            // anything else reads it this frame.
            player.Update(gameTime);
            player.InputCheck((float)gameTime.ElapsedGameTime.TotalSeconds, ref gameTimeSpeed);

            bulletController.Move((float)gameTime.ElapsedGameTime.TotalSeconds, gameTimeSpeed);
            enemyController.Move((float)gameTime.ElapsedGameTime.TotalSeconds, gameTimeSpeed, player._position);
            enemyController.IntersectEachOther((float)gameTime.ElapsedGameTime.TotalSeconds, gameTimeSpeed);
            enemyController.EnemyShoot(bulletController, (float)gameTime.ElapsedGameTime.TotalSeconds, gameTimeSpeed);

            // Enemy hits are resolved before the player check, in the same frame the bullets
            // moved.
            bulletController.EnemyIntersection(enemyController);
            if (bulletController.PlayerIntersection(player.Collider))
            {
                // The switch only takes effect next frame, so the goal and camera below still
                // update this frame. The new Level passed in becomes the retry target.
                _game.ChangeState(new Dead(_game, _graphicsDevice, _content, new Level(_game, _graphicsDevice, _content)));
            }

            goal.Update(gameTime);

            // Runs after every move so the transform used in Draw matches this frame's positions.
            camera.Follow(player);
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // Create Matrix with transformation
            spriteBatch.Begin(SpriteSortMode.Deferred, null, null, null, null, null, camera.Transform);

            // Draw Background
            for (int i = 0; i < levelStructure.GetLength(0) / 2; i++)
            {
                // Covers half the grid in each direction, one gravel tile per 2x2 block of cells.
                for (int j = 0; j < levelStructure.GetLength(1) / 2; j++)
                {
                    // Length − 1 is 2, so this alternates indices 0 and 1; for example, (1, 2)
                    // gives 3 % 2 = 1.
                    int textureIndex = (i + j) % (texBGGravel.Length - 1);
                    spriteBatch.Draw(texBGGravel[textureIndex], new Vector2(texBGGravel[textureIndex].Width * i, texBGGravel[textureIndex].Height * j), Color.White);
                }
            }

            // Create level
            for (int i = 0; i < levelStructure.GetLength(0) / 2; i++)
            {
                for (int j = 0; j < levelStructure.GetLength(1) / 2; j++)
                {
                    // Only the top-left cell of each 2x2 block is read, and its texture is drawn
                    // at that cell's pixel position.
                    int x = i * 2; // because 2x2 size 
                    int y = j * 2;
                    if (levelStructure[x, y] != 0)
                    {
                        // A cell value of v picks texWalls[v − 1], so a value above 12 would fall
                        // outside the array.
                        spriteBatch.Draw(texWalls[levelStructure[x, y] - 1], new Vector2(x * LevelReader.CellSize, y * LevelReader.CellSize), Color.White);
                    }
                }
            }

            // Draw enemies
            for (int i = 0; i < enemyController.enemies.Count; i++)
            {
                // Dead enemies stay in the list but are no longer drawn.
                if (!enemyController.enemies[i].isDead)
                {
                    // The origin at the texture's centre makes each enemy rotate around its
                    // middle, with _position marking that centre.
                    spriteBatch.Draw(enemyController.enemies[i].Texture, enemyController.enemies[i]._position, null, Color.White, enemyController.enemies[i]._rotation, new Vector2(enemyController.enemies[i].Texture.Width / 2, enemyController.enemies[i].Texture.Height / 2), 1f, SpriteEffects.None, 1);
                }
            }
            // Draw bullets
            for (int i = 0; i < bulletController.bullets.Count; i++)
            {
                // Origin is in unscaled texture pixels, so half the texture is the middle of the
                // sprite drawn at 0.5 scale, and the rotation centre.
                spriteBatch.Draw(texBullet, bulletController.bullets[i]._position, null, Color.White, bulletController.bullets[i]._rotation, new Vector2(texBullet.Width / 2, texBullet.Height / 2), 0.5f, SpriteEffects.None, 1);
            }

            // In Deferred mode, later draws appear on top, so the goal and then the player cover
            // bullets, enemies, walls and ground.
            goal.Draw(gameTime, spriteBatch);
            player.Draw(gameTime, spriteBatch);


            spriteBatch.End();
        }
    }
    #endregion
}
