/*
 * Builds and runs the main menu screen. The constructor loads textures and a font, places four
 * buttons, two decorative doors and a group of enemies, and wires each button's Click to a
 * handler. Update only forwards to the buttons, so the doors and enemies are drawn but never
 * moved. Draw paints a tiled gravel background, the building, the buttons, the doors, the enemies
 * and the title and controls text in that order, each layer over the one before. New Game and
 * About replace this state through _game.ChangeState, Quit exits the game, and the mute button
 * flips the shared _game.muted flag.
 */
using PELVENOR.Controls;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System;
using System.Collections.Generic;
using PELVENOR.LevelComponents.Door;
using PELVENOR.LevelComponents;
using PELVENOR.Enemies;

namespace PELVENOR.States
{
    public class MenuState : State
    {
        /// <summary>
        /// Holds only the buttons; this is the one list Update forwards to, so anything added here
        /// is both updated and drawn.
        /// </summary>
        private List<Component> _components;

        // NOTE: Background textures
        private Texture2D buildingTex;
        private Texture2D[] texBGGravel;
        private SpriteFont buttonFont;
        private Texture2D doorTex;
        private Texture2D[] texEnemy;
        private Texture2D texBullet;

        // Buttons
        private MuteButton muteButton;

        // Door (for artistic purpose)
        private List<PELVENOR.LevelComponents.LevelComponents> levelComponents;

        private Door door1;
        // Creates a second door.
        private Door door2;

        private EnemyController enemyController;


        public MenuState(Game1 game, GraphicsDevice graphicsDevice, ContentManager content) : base(game, graphicsDevice, content)
        {
            var buttonTexture = _content.Load<Texture2D>("sprites/menu/button/ButtonNew");
            var muteButtonTextures = _content.Load<Texture2D>("sprites/menu/button/btnSoundMuted");
            var unmuteButtonTextures = _content.Load<Texture2D>("sprites/menu/button/btnSound");
            buttonFont = _content.Load<SpriteFont>("fonts/PressStart");

            // Background textures
            texBGGravel = new Texture2D[] {
                _content.Load<Texture2D>("sprites/ground/gravel0"),
                _content.Load<Texture2D>("sprites/ground/gravel1"),
                _content.Load<Texture2D>("sprites/ground/gravel2"),
            };

            // Decorations textures
            buildingTex = _content.Load<Texture2D>("sprites/buildings/Level1");

            doorTex = _content.Load<Texture2D>("sprites/levelDesign/door/door_1");

            texEnemy = new Texture2D[] {
                _content.Load<Texture2D>("sprites/enemy/man_0_gun"),
                _content.Load<Texture2D>("sprites/enemy/man_1_gun"),
                _content.Load<Texture2D>("sprites/enemy/woman_0_gun")
            };

            texBullet = _content.Load<Texture2D>("sprites/other/bullet");

            // List of enemy positions
            Vector2[] enemyPositions = new Vector2[] {
                new Vector2(750, 430),
                new Vector2(790, 500),
                new Vector2(1000, 200),
                new Vector2(960, 260),
            };

            // List of enemy rotations
            float[] enemyRotations = new float[] {
                80,
                230,
                160,
                280,
            };

            // Positions and rotations are paired by index, four of each, and handed over together
            // with the three enemy textures.
            enemyController = new EnemyController(enemyPositions, enemyRotations, texEnemy, content, null, null, null);

            System.Console.WriteLine("Screen height: " + _graphicsDevice.Viewport.Height);

            // Initialize buttons

            var newGameButton = new Button(buttonTexture, buttonFont)
            {
                Position = new Vector2(20, (_graphicsDevice.Viewport.Height / 2) - 112 - 64),
                Text = "New Game",
            };

            newGameButton.Click += NewGameButton_Click;

            // The three menu buttons sit 112 pixels apart, with the middle one 64 above the
            // vertical centre; for a 720-pixel viewport they land at y = 184, 296 and 408.
            var aboutGameButton = new Button(buttonTexture, buttonFont)
            {
                Position = new Vector2(20, (_graphicsDevice.Viewport.Height / 2) - 64),
                Text = "About",

            };

            aboutGameButton.Click += AboutGameButton_Click;

            var quitGameButton = new Button(buttonTexture, buttonFont)
            {
                Position = new Vector2(20, (_graphicsDevice.Viewport.Height / 2) + 112 - 64),
                Text = "Quit",
            };

            quitGameButton.Click += QuitGameButton_Click;

            // The unmuted texture is passed first and the muted one second, which MuteButton_Click
            // relies on when it sets usingTex1.
            muteButton = new MuteButton(unmuteButtonTextures, muteButtonTextures, buttonFont)
            {
                Position = new Vector2(1196, 20)
            };

            muteButton.Click += this.MuteButton_Click;

            _components = new List<Component>()
            {

                newGameButton,
                aboutGameButton,
                quitGameButton,
                muteButton,
            };

            // NOTE: Level Components
            door1 = new Door(new Vector2(575, 268), doorTex, true, false);

            // Creates a second door.
            door2 = new Door(new Vector2(575, 333), doorTex, true, false);

            // Adds the door (for artistic purpose) to the list of level components.
            levelComponents = new List<PELVENOR.LevelComponents.LevelComponents>() {
                door1, door2
            };

        }

        private void MuteButton_Click(object sender, EventArgs e)
    {
        _game.muted = !_game.muted;
        // usingTex1 is kept as the opposite of muted, so it is true while sound is on and the
        // first, unmuted texture belongs to that state.
        muteButton.usingTex1 = !_game.muted;
    }

    private void QuitGameButton_Click(object sender, EventArgs e)
    {
        _game.Exit();
    }

    private void AboutGameButton_Click(object sender, EventArgs e)
    {
        // Each click builds a fresh About state from the same game, device and content manager.
        _game.ChangeState(new About(_game, _graphicsDevice, _content));
    }

    private void NewGameButton_Click(Object sender, EventArgs e)
    {
        _game.ChangeState(new Level(_game, _graphicsDevice, _content));
    }

    public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
    {
        // Begin batch
        spriteBatch.Begin(
            
        );

        // Draw background - NOTE: uses textures
        var i = 0;
        // Fills a 20 by 12 grid of gravel tiles. The tile index starts as a checkerboard of 0 and
        // 1, then becomes 2 wherever the truncated 1.5x + y is odd; for example, (0,0) gives 0,
        // while (1,0) and (2,0) both give 2.
        for (var x = 0; x < 20 ; x++) {

            for (var y = 0; y < 12; y++)
            {
                i = (x + y) % 2;
                if ((int)(1.5 * x + y) % 2 == 1) {
                    i = 2;
                }
                // Each tile's position is scaled by the width and height of the texture chosen for
                // that cell.
                spriteBatch.Draw(
                    texBGGravel[i],
                    new Vector2(texBGGravel[i].Width * x, texBGGravel[i].Height * y),
                    Color.White
                );
            }
        }

        // Draw buildings
        spriteBatch.Draw(
            buildingTex,
                new Vector2(0, 0),
                Color.White
            );

        // Loop through each component & draw
        foreach (var component in _components)
            component.Draw(gameTime, spriteBatch);

        // The doors are drawn after the buttons, so with the default batch settings, where later
        // draws land on top, they cover anything they overlap.
        foreach (var levelComponent in levelComponents)
            levelComponent.Draw(gameTime, spriteBatch);

        // The origin is the centre of the texture, so each enemy rotates about its middle and
        // _position marks that centre.
        for (int j = 0; j < enemyController.enemies.Count; j++)
        {
            // Draws sprites
            spriteBatch.Draw(enemyController.enemies[j].Texture, enemyController.enemies[j]._position, null, Color.White,
                        enemyController.enemies[j]._rotation, new Vector2(enemyController.enemies[j].Texture.Width / 2, enemyController.enemies[j].Texture.Height / 2), 1f, SpriteEffects.None, 1f);
        }
        
        // Draw title and controls

        spriteBatch.DrawString(buttonFont, "Teddy Thief", new Vector2(20, 50),
                Color.Black, 0f, Vector2.Zero, 1.5f, SpriteEffects.None, 1f);

        // The newline characters split the controls text into separate lines, drawn at 0.6 scale
        // below the buttons.
        spriteBatch.DrawString(buttonFont, "Controls:\nWASD - Movement\nR - Reload weapon\nLeft click - Shoot\nLeft CTRL - Activate slowmotion", new Vector2(20, 550),
                Color.Black, 0f, Vector2.Zero, 0.6f, SpriteEffects.None, 1f);
        
                // Close batch
        spriteBatch.End();
    }

    public override void PostUpdate(GameTime gameTime)
    {
    }

    public override void Update(GameTime gameTime)
    {
        // Set on every update so the cursor stays visible for as long as this state is active.
        _game.IsMouseVisible = true;
        foreach (var component in _components)
        {
                component.Update(gameTime);
        }
    }
}
}
