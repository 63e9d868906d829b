using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using PELVENOR.Bullets;
using PELVENOR.LevelComponents;

namespace PELVENOR.Enemies
{
    /// <summary>
    /// An enemy that walks toward its target round walls, found by A* search on the level grid, and
    /// shoots at the player. _position is the centre of the sprite.
    /// </summary>
    public class Enemy : DefaultObject
    {
        #region Fields and Properties

        private const float Speed = 120f;
        private const float SightRange = 400f;
        private const float ShootDelay = 1f;
        private const int MagazineSize = 5;
        private const float ReloadTime = 2f;

        private Texture2D reloadingTexture;
        private Texture2D bulletTexture;
        private SoundEffect gunSound;
        private int[,] grid;
        private Player.Player player;

        private float shootDelayLeft;
        private int shotsLeft;
        private float reloadTimeLeft;

        public bool isDead;

        public Texture2D Texture
        {
            get
            {
                return this.reloadTimeLeft > 0 ? this.reloadingTexture : this._texture;
            }
        }

        public Rectangle Collider
        {
            get
            {
                return new Rectangle((int)this._position.X - this._texture.Width / 2, (int)this._position.Y - this._texture.Height / 2, this._texture.Width, this._texture.Height);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// grid, colliders and player may be null for an enemy that is only drawn.
        /// </summary>
        public Enemy(Vector2 position, Texture2D texture, Texture2D reloadingTexture, ContentManager content, int[,] grid, Rectangle[] colliders, Player.Player player, float rotation)
        {
            this._position = position;
            this._texture = texture;
            this.reloadingTexture = reloadingTexture;
            this.bulletTexture = content.Load<Texture2D>("sprites/other/bullet");
            this.gunSound = content.Load<SoundEffect>("sounds/gunShot");
            this.grid = grid;
            this.player = player;
            this._rotation = rotation;
            this.shotsLeft = MagazineSize;
            this.shootDelayLeft = ShootDelay;
        }

        /// <summary>
        /// Walks toward target along the A* path when target is in sight.
        /// </summary>
        public void Move(float gameTime, float gameTimeSpeed, Vector2 target)
        {
            Vector2 toTarget = target - this._position;
            if (toTarget.Length() > SightRange)
                return;

            this._rotation = (float)Math.Atan2(toTarget.Y, toTarget.X);

            List<Point> path = FindPath(ToCell(this._position), ToCell(target));
            if (path == null)
                return;

            // The next cell's centre, or the target itself once it is in the same cell. Path cells
            // are side by side, so the way between two centres stays off wall cells.
            Vector2 waypoint = target;
            if (path.Count > 1)
                waypoint = new Vector2(path[1].X * LevelReader.CellSize + LevelReader.CellSize / 2, path[1].Y * LevelReader.CellSize + LevelReader.CellSize / 2);

            Vector2 way = waypoint - this._position;
            float step = Speed * gameTime * gameTimeSpeed;
            if (way.Length() <= step)
                this._position = waypoint;
            else
                this._position += Vector2.Normalize(way) * step;
        }

        private static Point ToCell(Vector2 position)
        {
            return new Point((int)Math.Floor(position.X / LevelReader.CellSize), (int)Math.Floor(position.Y / LevelReader.CellSize));
        }

        private bool IsFree(Point cell)
        {
            return cell.X >= 0 && cell.Y >= 0 && cell.X < this.grid.GetLength(0) && cell.Y < this.grid.GetLength(1)
                && this.grid[cell.X, cell.Y] == 0;
        }

        /// <summary>
        /// A* search over the grid's free cells, stepping to the four side neighbours; the cells
        /// from start to goal, or null when goal can't be reached.
        /// </summary>
        private List<Point> FindPath(Point start, Point goal)
        {
            if (!IsFree(goal))
                return null;

            var cameFrom = new Dictionary<Point, Point>();
            var cost = new Dictionary<Point, int> { [start] = 0 };
            var open = new PriorityQueue<Point, int>();
            open.Enqueue(start, 0);
            Point[] sides = { new Point(1, 0), new Point(-1, 0), new Point(0, 1), new Point(0, -1) };

            while (open.Count > 0)
            {
                Point current = open.Dequeue();
                if (current == goal)
                {
                    var path = new List<Point> { current };
                    while (cameFrom.TryGetValue(current, out current))
                        path.Insert(0, current);
                    return path;
                }

                foreach (Point side in sides)
                {
                    Point next = current + side;
                    int nextCost = cost[current] + 1;
                    if (IsFree(next) && (!cost.TryGetValue(next, out int known) || nextCost < known))
                    {
                        cost[next] = nextCost;
                        cameFrom[next] = current;
                        // The distance along the grid never overestimates, so the path is shortest.
                        open.Enqueue(next, nextCost + Math.Abs(goal.X - next.X) + Math.Abs(goal.Y - next.Y));
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A bullet toward the player when it is in sight and the delay between shots has run out,
        /// else null. A magazine's worth of shots is followed by a reload.
        /// </summary>
        public Bullet ShootPlayer(float gameTime, float gameSpeed)
        {
            float elapsed = gameTime * gameSpeed;
            if (this.reloadTimeLeft > 0)
            {
                this.reloadTimeLeft -= elapsed;
                if (this.reloadTimeLeft <= 0)
                    this.shotsLeft = MagazineSize;
                return null;
            }

            // The delay runs while the player is in sight, so a shot comes a delay after it is seen.
            Vector2 target = this.player.Collider.Center.ToVector2();
            Vector2 toTarget = target - this._position;
            if (toTarget.Length() > SightRange || toTarget == Vector2.Zero)
                return null;

            this.shootDelayLeft -= elapsed;
            if (this.shootDelayLeft > 0)
                return null;

            this.shootDelayLeft = ShootDelay;
            this.shotsLeft--;
            if (this.shotsLeft == 0)
                this.reloadTimeLeft = ReloadTime;

            this.gunSound.Play();
            return new Bullet(true, this._position, Vector2.Normalize(toTarget), target.X, target.Y, this.bulletTexture);
        }

        public override void Update(GameTime gameTime)
        {
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
        }

        #endregion
    }
}
