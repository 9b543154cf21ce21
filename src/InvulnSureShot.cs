/*
 * An invincible SureShot that ignores gravity and is positioned directly on each update instead of
 * by physics. Normally it sits on the right edge of the camera view, or the left edge when reverse
 * is set, at the player's height. In levelDestroyer mode it jumps from side to side of the player
 * and fires DestroyWorld bullets. Touching a Cat8 or Cat9 geom marks it as dying.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Factories;
#endregion

namespace Badass
{
    class InvulnSureShot : EnemyActor_SureShot
    {
        public bool reverse;
        private bool levelDestroyer;

        int direction;
        double frontBackTimer;

        public InvulnSureShot(Texture2D actorTexture, Vector2 actorPosition, Level currentLevel, bool levelDestroyer)
            : base(actorTexture, actorPosition, currentLevel)
        {
            invincible = true;
            this.levelDestroyer = levelDestroyer;
        }

        public override void StartEnemy()
        {
            base.StartEnemy();

            // Cat11 is the only category that KillEnemyTrigger collides with.
            enemyGeom.CollisionCategories = CollisionCategory.Cat11;
            enemyGeom.OnCollision += new CollisionEventHandler(OnCollision);
            enemyBody.IgnoreGravity = true;

            if (levelDestroyer)
            {
                direction = 1;
                currentGun.bulletType = Gun.BulletType.DestroyWorld;
                currentGun.bulletsPerShot = 10;
                currentGun.maximumTime = 1510;
                currentGun.timeBetweenShots = 40;
                currentGun.penetrates = true;
                currentGun.shootImmediately = false;
            }
        }

        public override void additionToUpdateLoop(GameTime gameTime)
        {
            if (levelDestroyer)
            {
                frontBackTimer += gameTime.ElapsedGameTime.TotalSeconds;
                // Every 1.5 seconds it jumps 100 units ahead of or behind the player, alternating:
                // with the player at X = 500 it goes to 600, then to 400 on the next switch.
                if (frontBackTimer >= 1.5)
                {
                    enemyBody.Position = new Vector2(currentLevel.player.playerBody.Position.X + (100 * direction), -12);
                    direction = -direction;
                    frontBackTimer = 0;
                }
            }
            else if (!reverse)
                enemyBody.Position = new Vector2(Math.Abs(currentLevel.cameraX) + Level.cameraWidth, currentLevel.player.actorBody.Position.Y);
            else enemyBody.Position = new Vector2(Math.Abs(currentLevel.cameraX), currentLevel.player.actorBody.Position.Y);

            base.additionToUpdateLoop(gameTime);
        }

        public override void EnemyAction(GameTime gameTime)
        {
            if (!levelDestroyer)
                base.EnemyAction(gameTime);
            else currentGun.Shoot(MathHelper.ToRadians(-270));
        }

        private bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            if (geom2.CollisionCategories == CollisionCategory.Cat8 ||
                geom2.CollisionCategories == CollisionCategory.Cat9)
            {
                enemyDying = true;
            }

            // Returning false means these contacts never push the enemy.
            return false;
        }
    }
}
