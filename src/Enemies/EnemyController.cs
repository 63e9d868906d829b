/*
 * Creates enemies from parallel position and rotation arrays, each with a random texture and a
 * matching reloading texture. Each frame Move advances live enemies and removes those flagged
 * dead, EnemyShoot hands new enemy bullets to a BulletController, and IntersectEachOther pushes
 * overlapping enemies apart. Every enemy gets the same grid, level colliders and player reference.
 */
using PELVENOR.Core;
using PELVENOR.Player;
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using System.Xml.Linq;
using Microsoft.Xna.Framework.Content;
using PELVENOR.Bullets;

namespace PELVENOR.Enemies
{
    public class EnemyController
    {
        public List<Enemy> enemies;

        public EnemyController(
            Vector2[] positions,
            float[] rotations,
            Texture2D[] textures,
            ContentManager content,
            Rectangle[] colliders,
            PELVENOR.Player.Player player,
            int[,] grid=null)
        {
            enemies = new List<Enemy>();
            if (positions.Length != rotations.Length)
            {
                throw new Exception("Not same count of positions and rotations in enemy controller!");
            }

            // Random.Next excludes the upper bound, so every index of textures can be picked.
            Random random = new Random();
            for (int i = 0; i < positions.Length; i++)
            {
                float radianRotation = Helper.DegreeToRadian(rotations[i]);
                Texture2D selectedTex = textures[random.Next(0, textures.Length)];
                // The reloading texture is loaded by the chosen texture's asset name with
                // "Reloading" appended, so each enemy texture needs such a companion asset.
                Texture2D selectedReloadingTex = content.Load<Texture2D>(selectedTex.Name + "Reloading");
                this.enemies.Add(
                    new Enemy(
                        positions[i], 
                        selectedTex, 
                        selectedReloadingTex, 
                        content, 
                        grid,
                        colliders,
                        player,
                        radianRotation));
            }
        }

        public void Move(float gameTime, float gameTimeSpeed, Vector2 playerPosition)
        {
            List<Enemy> deadEnemies = new List<Enemy>();

            for (int i = 0; i < enemies.Count; i++)
            {
                if (!enemies[i].isDead)
                {
                    enemies[i].Move(gameTime, gameTimeSpeed, playerPosition);
                }
                else
                {
                    // Dead enemies are gathered and removed after the loop, so indexing stays
                    // valid while iterating.
                    deadEnemies.Add(enemies[i]);
                }
            }

            foreach(Enemy deadEnemy in deadEnemies)
            {
                enemies.Remove(deadEnemy);
            }
        }

        public void EnemyShoot(BulletController controller, float gameTime, float gameSpeed)
        {
            foreach(Enemy enemy in enemies)
            {
                // A null result means the enemy does not fire this frame.
                Bullet bullet = enemy.ShootPlayer(gameTime, gameSpeed);
                if (bullet != null)
                {
                    controller.NewBullet(bullet);
                }
            }
        }

        /// <summary>
        /// Checks ordered pairs, so each overlapping pair is handled twice per call, once from each
        /// side.
        /// </summary>
        public void IntersectEachOther(float gameTime, float gameTimeSpeed)
        {
            for(int i = 0; i < this.enemies.Count; i++)
            {
                for(int j = 0; j < this.enemies.Count; j++)
                {
                    if (i == j)
                        continue;

                    if (this.enemies[i].Collider.Intersects(this.enemies[j].Collider))
                    {
                        Console.WriteLine("enemies collision!");
                        // Vector2 is a struct, so these are copies; changing them does not move
                        // the enemies directly.
                        Vector2 i_position = this.enemies[i]._position;
                        Vector2 j_position = this.enemies[j]._position;

                        // Equal coordinates take the else branch. For example, i at (100,50) and j
                        // at (90,60) give i (105,45) and j (85,65), each pointing away from the
                        // other.
                        if(i_position.X > j_position.X)
                        {
                            i_position.X += 5;
                            j_position.X -= 5;
                        }
                        else
                        {
                            i_position.X -= 5;
                            j_position.X += 5;
                        }

                        if (i_position.Y > j_position.Y)
                        {
                            i_position.Y += 5;
                            j_position.Y -= 5;
                        }
                        else
                        {
                            i_position.Y -= 5;
                            j_position.Y += 5;
                        }

                        // The shifted point goes where Move normally takes the player position, so
                        // each enemy is steered toward its pushed-away point.
                        this.enemies[i].Move(gameTime, gameTimeSpeed, i_position);
                        this.enemies[j].Move(gameTime, gameTimeSpeed, j_position);
                    }
                }
            }
        }
    }
}
