/*
 * An enemy that fires one heavy, penetrating shot every three seconds, timed by seconds
 * accumulated in EnemyAction.
 */
#region Using Statements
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
    class EnemyActor_BigGun : EnemyActorBase
    {
        private double shootTimer;
        private bool shooting;

        public EnemyActor_BigGun(Texture2D actorTexture, Vector2 actorPosition, Level currentLevel)
            : base(actorTexture, actorPosition, currentLevel)
        {
            enemyColor = Color.Green;
            shootTimer = 0;
            shooting = false;
            hasGun = true;
            health = 10;
        }

        public override void StartEnemy()
        {
            base.StartEnemy();
            currentGun.penetrates = true;
        }

        public override void EnemyAction(GameTime gameTime)
        {
            if (!shooting)
            {
                // These gun settings are written again on every waiting frame, so other changes to
                // currentGun are overwritten before the next shot.
                currentGun.bulletPower = 50;
                currentGun.bulletScale = 15;
                currentGun.gunScale = 3;

                // At 60 updates per second the 3-second threshold is reached after about 180
                // frames.
                shootTimer += gameTime.ElapsedGameTime.TotalSeconds;
                if (shootTimer >= 3)
                    shooting = true;
            }

            // The flag is set and consumed in the same call, so the shot fires on the frame the
            // timer reaches 3, and the timer restarts from zero, dropping any overshoot.
            if (shooting)
            {
                currentGun.Shoot(MathHelper.ToRadians(-180));
                shootTimer = 0;
                shooting = false;
            }
        }
    }
}
