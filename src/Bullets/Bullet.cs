/*
 * Bullets start at a given point with a direction and speed and are kept in a BulletController
 * list. Each frame the controller moves them, drops any that touch a level collider, and tests
 * them against enemies (player bullets) or the player (enemy bullets). Hits on enemies only set
 * the enemy's isDead flag, and EnemyController.Move later removes that enemy. Collision uses an
 * axis-aligned rectangle half the texture's width and height.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using PELVENOR.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELVENOR.Bullets
{
    public class Bullet:DefaultObject
    {
        private Rectangle collider;
        private int texWidth;
        private int texHeight;
        public bool isEnemy;
        public int speed;
        public Rectangle Collider
        {
            get
            {
                return this.collider;
            }
        }

        public Bullet(bool isEnemy, Vector2 start, Vector2 direction, float mouseX, float mouseY, Texture2D texture, int speed = 500)
        {
            this._position = start;
            this._movement = direction;
            this.speed = speed;
            this.isEnemy = isEnemy;
            // Rotation faces the given mouse point from the start position, but travel follows the
            // direction argument, so the two can differ.
            this._rotation = (float)Math.Atan2(mouseY - this._position.Y, mouseX - this._position.X);
            this.texHeight = texture.Height/2;
            this.texWidth = texture.Width/2;
            // The collider starts at the position; the half-size offset is applied from the first
            // Move on.
            this.collider = new Rectangle
                ((int)this._position.X, (int)this._position.Y, 
                this.texWidth, this.texHeight);
        }

        /// <summary>
        /// Scales the direction by frame time, time scale and speed: direction (1,0), 0.016 s,
        /// scale 1, speed 500 gives 8 pixels this frame.
        /// </summary>
        public void Move(float gameTime, float gameTimeSpeed)
        {
            this._position += this._movement * gameTime * gameTimeSpeed * this.speed;
            // Shifting up-left by half the collider's own size centres the half-size rectangle on
            // the position.
            this.collider.X = (int)this._position.X - this.texWidth;
            this.collider.Y = (int)this._position.Y - this.texHeight;
        }
        public override void Update(GameTime gameTime)
        {
        }

        public override void Draw(GameTime gameTime, SpriteBatch spriteBatch)
        {
        }
    }
    public class BulletController
    {
        public List<Bullet> bullets;
        private Rectangle[] levelColliders;

        private SoundEffect hitSound;
        public BulletController(
            Rectangle[] levelColliders,
            ContentManager content)
        {
            this.bullets = new List<Bullet>();
            this.levelColliders = levelColliders;

            this.hitSound = content.Load<SoundEffect>("sounds/hitSound");
        }
        public void NewBullet(Bullet bullet)
        {
            this.bullets.Add(bullet);
        }
        /// <summary>
        /// A bullet touching two colliders is collected twice, but Except yields distinct items, so
        /// it is still removed once.
        /// </summary>
        public void Move(float gameTime,float gameTimeSpeed)
        {
            List<Bullet> bulletsWhichOutOfRange = new List<Bullet>();
            for(int i = 0; i < this.bullets.Count; i++)
            {
                this.bullets[i].Move(gameTime, gameTimeSpeed);
                for(int j = 0; j < this.levelColliders.Length; j++)
                {
                    if (this.bullets[i].Collider.Intersects(this.levelColliders[j]))
                    {
                        bulletsWhichOutOfRange.Add(this.bullets[i]);
                    }
                }
            }
            this.bullets = this.bullets.Except(bulletsWhichOutOfRange).ToList();
        }

        /// <summary>
        /// Only player bullets are tested; enemy bullets pass through enemies.
        /// </summary>
        public void EnemyIntersection(Enemies.EnemyController enemyController)
        {
            List<Bullet> trashList = new List<Bullet>();
            for(int i = 0; i < this.bullets.Count; i++)
            {
                if (!this.bullets[i].isEnemy)
                {
                    for(int j = 0; j < enemyController.enemies.Count; j++)
                    {
                        if (this.bullets[i].Collider.Intersects(enemyController.enemies[j].Collider))
                        {
                            // A bullet overlapping two enemies kills both and plays the sound
                            // twice; its duplicate entry in trashList makes the second Remove find
                            // nothing.
                            enemyController.enemies[j].isDead = true;
                            trashList.Add(this.bullets[i]);

                            hitSound.Play();
                        }
                    }
                }
            }

            foreach(Bullet b in trashList)
            {
                this.bullets.Remove(b);
            }
        }

        /// <summary>
        /// Stops at the first enemy bullet that overlaps and leaves it in the list, so it keeps
        /// reporting hits while the overlap lasts.
        /// </summary>
        public bool PlayerIntersection(Rectangle collider)
        {
            for(int i = 0; i < bullets.Count; i++)
            {
                if (this.bullets[i].isEnemy)
                {
                    if (this.bullets[i].Collider.Intersects(collider))
                    {
                        hitSound.Play();
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
