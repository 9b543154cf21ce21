/*
 * A boss inside a square frame of four guards pinned at its centre, which patrols between the
 * camera edges until something hits it. A Cat1 or Cat3 contact while vulnerable raises intensity
 * and makes it invincible, which starts a spin phase: it chases the player sideways, dives to the
 * bottom of the screen every 5 seconds, and returns to patrol once more than 15 seconds of
 * spinning have passed. Intensity shortens the gun's maximumTime and scales the chase and dive
 * speeds. Each frame the guards copy the boss body's velocities so the assembly moves as one.
 */
using System;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Badass
{
    class EnemyActor_BossOne : EnemyActorBase
    {
        AntiBulletGuard guard1;
        AntiBulletGuard guard2;
        AntiBulletGuard guard3;
        AntiBulletGuard guard4;

        /// <summary>
        /// Sign used for movement: -1 or 1 on X while patrolling or chasing, and on Y during a dive
        /// (1 down, -1 back up).
        /// </summary>
        int direction;
        int speed;
        /// <summary>
        /// Counts hits taken while vulnerable, starting at 0; chase speed is 30 times this value
        /// and dive speed 60 times.
        /// </summary>
        int intensity;

        double timeSinceLastDrop;
        /// <summary>
        /// Seconds spent invincible since the last hit; zero means patrolling, above zero means the
        /// spin phase runs.
        /// </summary>
        double spinTimer;

        bool goingDown;
        bool goingUp;
        bool turnOffInvincible;

        Vector2 originalPosition;

        public EnemyActor_BossOne(Texture2D actorTexture, Vector2 actorPosition, Level currentLevel)
            : base(actorTexture, actorPosition, currentLevel)
        {
            enemyColor = Color.LightSteelBlue;
            originalPosition = actorPosition;

            direction = -1;
            speed = 100;

            hasGun = true;

            health = 4;
            intensity = 0;

            isBoss = true;
        }

        public override void StartEnemy()
        {
            base.StartEnemy();

            // Stays invincible until the fight begins, so contacts before then cannot raise
            // intensity.
            invincible = true;
            enemyBody.IgnoreGravity = true;
            enemyBody.MomentOfInertia = 1000;

            currentGun.bulletScale = 2;
            currentGun.bulletPower = 20;
            currentGun.penetrates = true;
            currentGun.maximumTime = 3000;

            enemyGeom.OnCollision += OnCollision;

            // Guards sit 37 units above, below, right and left of the centre, the side ones turned
            // 90 degrees, and are all jointed at the boss's own position.
            guard1 = new AntiBulletGuard(new Vector2(enemyBody.Position.X, enemyBody.Position.Y - 37), currentLevel, 45, 10, 0f);
            guard1.objectBody.IsStatic = false;
            guard1.objectGeom.CollisionCategories = CollisionCategory.Cat3;
            currentLevel.objectList.Add(guard1);

            guard2 = new AntiBulletGuard(new Vector2(enemyBody.Position.X, enemyBody.Position.Y + 37), currentLevel, 45, 10, 0f);
            guard2.objectBody.IsStatic = false;
            guard2.objectGeom.CollisionCategories = CollisionCategory.Cat3;
            currentLevel.objectList.Add(guard2);

            guard3 = new AntiBulletGuard(new Vector2(enemyBody.Position.X + 37, enemyBody.Position.Y), currentLevel, 45, 10, MathHelper.ToRadians(90));
            guard3.objectBody.IsStatic = false;
            guard3.objectGeom.CollisionCategories = CollisionCategory.Cat3;
            currentLevel.objectList.Add(guard3);

            guard4 = new AntiBulletGuard(new Vector2(enemyBody.Position.X - 37, enemyBody.Position.Y), currentLevel, 45, 10, MathHelper.ToRadians(90));
            guard4.objectBody.IsStatic = false;
            guard4.objectGeom.CollisionCategories = CollisionCategory.Cat3;
            currentLevel.objectList.Add(guard4);

            FarseerGames.FarseerPhysics.Dynamics.Joints.RevoluteJoint pin = FarseerGames.FarseerPhysics.Factories.JointFactory.Instance.CreateRevoluteJoint(enemyBody, guard1.objectBody, enemyBody.Position);
            currentLevel.sim.Add(pin);

            FarseerGames.FarseerPhysics.Dynamics.Joints.RevoluteJoint pin2 = FarseerGames.FarseerPhysics.Factories.JointFactory.Instance.CreateRevoluteJoint(enemyBody, guard2.objectBody, enemyBody.Position);
            currentLevel.sim.Add(pin2);

            FarseerGames.FarseerPhysics.Dynamics.Joints.RevoluteJoint pin3 = FarseerGames.FarseerPhysics.Factories.JointFactory.Instance.CreateRevoluteJoint(enemyBody, guard3.objectBody, enemyBody.Position);
            currentLevel.sim.Add(pin3);

            FarseerGames.FarseerPhysics.Dynamics.Joints.RevoluteJoint pin4 = FarseerGames.FarseerPhysics.Factories.JointFactory.Instance.CreateRevoluteJoint(enemyBody, guard4.objectBody, enemyBody.Position);
            currentLevel.sim.Add(pin4);

        }

        public override void EnemyAction(GameTime gameTime)
        {
            if (currentLevel.player.bossBegun)
            {
                // Turns vulnerability on once, on the first frame of the fight; later changes come
                // only from collisions and the spin timer.
                if (!turnOffInvincible)
                {
                    invincible = false;
                    turnOffInvincible = true;
                }

                // At intensity 0 the gun keeps the 3000 set in StartEnemy, and levels above 3 keep
                // 800.
                if (intensity == 1) currentGun.maximumTime = 2000;
                else if (intensity == 2) currentGun.maximumTime = 1000;
                else if (intensity == 3) currentGun.maximumTime = 800;

                shootAtPlayer(currentGun);

                if (spinTimer == 0)
                {
                    // Edges follow the camera: with cameraX -500 the boss turns right at X 542 or
                    // less and left within 42 units of the right camera edge.
                    if (enemyBody.Position.X <= (Math.Abs(currentLevel.cameraX)) + 32 + 10)
                    {
                        direction = 1;
                    }

                    if (enemyBody.Position.X >= (Math.Abs(currentLevel.cameraX)) + (Level.cameraWidth - (32 + 10)))
                    {
                        direction = -1;
                    }
                }

                if (!goingDown)
                {
                    // Patrol speed is restored to 100 only while the spin timer is zero; during a
                    // spin the chase speed set below is used.
                    if (spinTimer == 0) speed = 100;
                    enemyBody.LinearVelocity = new Vector2(speed * direction, 0);

                    guard1.objectBody.LinearVelocity = enemyBody.LinearVelocity;
                    guard2.objectBody.LinearVelocity = enemyBody.LinearVelocity;
                    guard3.objectBody.LinearVelocity = enemyBody.LinearVelocity;
                    guard4.objectBody.LinearVelocity = enemyBody.LinearVelocity;
                }

                if (!invincible)
                {
                    // Spin decays by 10 percent per frame once vulnerable, such as 10, then 9,
                    // then 8.1.
                    float angularVelocity = enemyBody.AngularVelocity * .9f;
                    enemyBody.AngularVelocity = angularVelocity;

                    guard1.objectBody.AngularVelocity = angularVelocity;
                    guard2.objectBody.AngularVelocity = angularVelocity;
                    guard3.objectBody.AngularVelocity = angularVelocity;
                    guard4.objectBody.AngularVelocity = angularVelocity;
                }
                else
                {
                    spinTimer += (gameTime.ElapsedGameTime.TotalSeconds);
                }

                if (spinTimer > 0)
                {
                    if (!goingDown)
                    {
                        // At intensity 2 the boss chases the player at 60 units per second.
                        speed = 30 * intensity;

                        if (currentLevel.player.playerBody.Position.X > enemyBody.Position.X) direction = 1;
                        else direction = -1;
                    }

                    if (!goingDown)
                    {
                        // The drop timer runs only while not diving, so dives begin 5 seconds
                        // apart, counting from the spin's start and from each return to the
                        // starting height.
                        timeSinceLastDrop += (gameTime.ElapsedGameTime.TotalSeconds);

                        if (timeSinceLastDrop >= 5)
                        {
                            timeSinceLastDrop = 0;
                            goingDown = true;
                            direction = 1;
                        }
                    }

                    // The impulse is applied every frame of the spin, and the guards copy the
                    // result so they turn with the boss.
                    enemyBody.ApplyAngularImpulse(100);

                    guard1.objectBody.AngularVelocity = enemyBody.AngularVelocity;
                    guard2.objectBody.AngularVelocity = enemyBody.AngularVelocity;
                    guard3.objectBody.AngularVelocity = enemyBody.AngularVelocity;
                    guard4.objectBody.AngularVelocity = enemyBody.AngularVelocity;

                    // Reaching the screen's bottom reverses to rising; the dive ends once the boss
                    // is back at or above its starting Y.
                    if (enemyBody.Position.Y >= Level.cameraHeight)
                    {
                        direction = -1;

                        goingUp = true;
                    }

                    if (enemyBody.Position.Y <= originalPosition.Y && goingUp)
                    {
                        goingUp = false;
                        goingDown = false;
                    }

                    if (goingDown)
                    {
                        // Horizontal motion is replaced by a vertical one at 60 per intensity
                        // unit, so intensity 2 dives and climbs at 120.
                        enemyBody.LinearVelocity = new Vector2(0, 60 * intensity * direction);

                        guard1.objectBody.LinearVelocity = enemyBody.LinearVelocity;
                        guard2.objectBody.LinearVelocity = enemyBody.LinearVelocity;
                        guard3.objectBody.LinearVelocity = enemyBody.LinearVelocity;
                        guard4.objectBody.LinearVelocity = enemyBody.LinearVelocity;
                    }

                    // The spin ends only when the boss is not diving, so a dive still running past
                    // 15 seconds finishes first.
                    if (spinTimer > 15 & !goingDown)
                    {
                        invincible = false;
                        spinTimer = 0;
                    }
                }

            }
        }

        private bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            if (geom2.CollisionCategories == CollisionCategory.Cat1 || geom2.CollisionCategories == CollisionCategory.Cat3)
            {
                // Raising intensity only when vulnerable means one hit per spin phase counts; true
                // keeps the contact solid.
                if (!invincible) intensity += 1;
                invincible = true;
                return true;
            }

            return false;
        }
    }
}
