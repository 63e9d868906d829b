/*
 * Checks each frame whether the level is won, and draws the goal sprite. Update builds a collider
 * the size of the texture, centred on _position. When the EnemyController's list is empty and the
 * player's collider overlaps it, Update stops the music and hands the game a new MenuState. The
 * game, graphics device and content are kept only to build that state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using PELVENOR.Enemies;
using PELVENOR.States;

namespace PELVENOR.LevelComponents.Objects
{
    /// <summary>
    /// The teddy bear: once every enemy is dead, the player touching it wins the level.
    /// _position is the centre of the sprite.
    /// </summary>
    public class Goal : LevelComponents
    {
        private Game1 game;
        private GraphicsDevice graphicsDevice;
        private ContentManager content;
        private Player.Player player;
        private EnemyController enemyController;

        public Goal(Vector2 position, Game1 game, GraphicsDevice graphicsDevice, ContentManager content, Player.Player player, EnemyController enemyController, float rotation)
        {
            this._position = position;
            this._rotation = rotation;
            this._texture = content.Load<Texture2D>("sprites/other/teddy");
            this.game = game;
            this.graphicsDevice = graphicsDevice;
            this.content = content;
            this.player = player;
            this.enemyController = enemyController;
        }

        public override void Update(GameTime gameTime)
        {
            Rectangle collider = new Rectangle((int)this._position.X - this._texture.Width / 2, (int)this._position.Y - this._texture.Height / 2, this._texture.Width, this._texture.Height);
            // Only the list's count is checked, so a win needs dead enemies to be taken out of it;
            // with one enemy left, touching does nothing.
            if (this.enemyController.enemies.Count == 0 && this.player.Collider.Intersects(collider))
            {
                // Stops the level music, as the death screen does.
                MediaPlayer.Stop();
                this.game.ChangeState(new MenuState(this.game, this.graphicsDevice, this.content));
            }
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
            // The origin at the texture's centre puts the sprite's centre on _position and turns
            // it about that point, matching the collider.
            spriteBatch.Draw(this._texture, this._position, null, Color.White, this._rotation, new Vector2(this._texture.Width / 2, this._texture.Height / 2), 1f, SpriteEffects.None, 1f);
        }
    }
}
