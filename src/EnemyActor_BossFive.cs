/*
 * A five-phase boss that spins, chases the player and shoots, with four guard bars pinned to it by
 * revolute joints. StartEnemy builds the guards and joints, so it must run before EnemyAction,
 * which does nothing until the player's bossBegun flag is set. Each phase ends when health falls
 * to a threshold (150, 135, 90, then 40 out of 300), which removes one guard and advances the
 * phase. Enemies spawned during a phase live in spawnedEnemies, which the boss updates and draws
 * from its own update and draw.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Dynamics.Joints;
using FarseerGames.FarseerPhysics.Factories;


namespace Badass
{
    class EnemyActor_BossFive : EnemyActorBase
    {

        //These are orbs that orbit around boss
        AntiBulletGuard guard1;
        AntiBulletGuard guard2;
        AntiBulletGuard guard3;
        AntiBulletGuard guard4;

        //Current boss phase
        int phase;

        //Check if phase stuff has been spawned
        bool pZeroSpawned;
        bool pOneSpawned;
        bool pTwoSpawned;

        //List of enemies boss spawned
        List<EnemyActorBase> spawnedEnemies;

        /// <summary>
        /// Seconds spent in phase three; until it reaches 5 the boss stays invincible and heads for
        /// the screen centre.
        /// </summary>
        double timer;
        /// <summary>
        /// Seconds spent in phase one; after 1 the invincibility set at the end of phase zero is
        /// lifted.
        /// </summary>
        double invincibleTimer;

        public EnemyActor_BossFive(Texture2D actorTexture, Vector2 actorPosition, Level currentLevel)
            : base(actorTexture, actorPosition, currentLevel)
        {
            enemyColor = Color.LightSteelBlue;
            spawnedEnemies = new List<EnemyActorBase>();
            hasGun = true;
            // The phase thresholds in EnemyAction are fixed numbers, so changing this value
            // changes how much damage phase zero takes (150 of 300 now).
            health = 300;
            isBoss = true;
            phase = 0;
        }


        /// <summary>
        /// Sets up the boss body and gun, then places four guards 30 units above, below, right and
        /// left of its centre and pins each one to it. applySpin, moveToPlayer and moveToCenter all
        /// use the four guard fields, so this must run first.
        /// </summary>
        public override void StartEnemy()
        {
            base.StartEnemy();


            //Basic init stuff
            enemyBody.IgnoreGravity = true;
            // A higher moment of inertia means contact impulses change the spin less between the
            // applySpin calls that reset it.
            enemyBody.MomentOfInertia = 1000f;
            currentGun.bulletScale = 2f;
            currentGun.bulletPower = 20;
            currentGun.penetrates = true;
            // These are starting values; phases three and four overwrite maximumTime and
            // bulletPower.
            currentGun.maximumTime = 3000;
            enemyGeom.OnCollision += new CollisionEventHandler(OnCollision);


            //Intialize guard orb num 1
            guard1 = new AntiBulletGuard(new Vector2(enemyBody.Position.X, (enemyBody.Position.Y - 30)), currentLevel, 50, 10, 0f);
            // Guards become dynamic so the joints can carry them. They move to Cat3, which both
            // the boss's OnCollision and the guards' own OnCollision accept.
            guard1.objectBody.IsStatic = false;
            guard1.objectBody.IgnoreGravity = true;
            guard1.objectGeom.CollisionCategories = CollisionCategory.Cat3;
            currentLevel.objectList.Add(guard1);

            //Intialize guard orb num 2
            guard2 = new AntiBulletGuard(new Vector2(enemyBody.Position.X, (enemyBody.Position.Y + 30)), currentLevel, 50, 10, 0f);
            guard2.objectBody.IsStatic = false;
            guard2.objectBody.IgnoreGravity = true;
            guard2.objectGeom.CollisionCategories = CollisionCategory.Cat3;
            currentLevel.objectList.Add(guard2);

            //Intialize guard orb num 3
            guard3 = new AntiBulletGuard(new Vector2((enemyBody.Position.X + 30), enemyBody.Position.Y), currentLevel, 50, 10, MathHelper.ToRadians(90));
            // Guards three and four were created turned 90 degrees, so the four 50 by 10 bars
            // close in the boss on all four sides.
            guard3.objectBody.IsStatic = false;
            guard3.objectBody.IgnoreGravity = true;
            guard3.objectGeom.CollisionCategories = CollisionCategory.Cat3;
            currentLevel.objectList.Add(guard3);

            //Intialize guard orb num 4
            guard4 = new AntiBulletGuard(new Vector2((enemyBody.Position.X - 30), enemyBody.Position.Y), currentLevel, 50, 10, MathHelper.ToRadians(90));
            guard4.objectBody.IsStatic = false;
            guard4.objectBody.IgnoreGravity = true;
            guard4.objectGeom.CollisionCategories = CollisionCategory.Cat3;
            currentLevel.objectList.Add(guard4);

            //Attatch the orbs to the boss
            RevoluteJoint joint1 = JointFactory.Instance.CreateRevoluteJoint(enemyBody, guard1.objectBody, enemyBody.Position);
            currentLevel.sim.Add(joint1);

            RevoluteJoint joint2 = JointFactory.Instance.CreateRevoluteJoint(enemyBody, guard2.objectBody, enemyBody.Position);
            currentLevel.sim.Add(joint2);

            RevoluteJoint joint3 = JointFactory.Instance.CreateRevoluteJoint(enemyBody, guard3.objectBody, enemyBody.Position);
            currentLevel.sim.Add(joint3);

            RevoluteJoint joint4 = JointFactory.Instance.CreateRevoluteJoint(enemyBody, guard4.objectBody, enemyBody.Position);
            currentLevel.sim.Add(joint4);



            currentGun.penetrates = true;


        }

        /// <summary>
        /// The phase checks are separate ifs, not else-ifs, so the update that crosses a threshold
        /// also runs the next phase's block. For example, phase one's spawn and its invincibility
        /// timer start in the same update that ends phase zero.
        /// </summary>
        public override void EnemyAction(GameTime gameTime)
        {

            //Phase zero: Boss spins slowly and approaches player, first orb is destroyed after certain amount of boss health is gone
            if (currentLevel.player.bossBegun)
            {

                if (phase == 0)
                {
                    applySpin(10);
                    moveToPlayer(3);

                    if(!pZeroSpawned)
                        phaseZeroSpawn();

                    // Half of the starting 300; the invincibility set here is lifted by phase one
                    // after one second. Replacing spawnedEnemies drops the phase-zero enemy from
                    // the boss's update and draw loops.
                    if (health <= 150)
                    {
                        invincible = true;
                        phase++;
                        guard1.objectBody.Dispose();
                        guard1.objectGeom.Dispose();
                        currentLevel.objectList.Remove(guard1);
                        spawnedEnemies = new List<EnemyActorBase>();
                    }
                }

                //Phase one: Boss is invulnerable for a short time, spawns two enemies, slowly approaches player, destroys second orb
                //after certain amount of boss health is gone
                if (phase == 1)
                {
                    // Accumulates only while in phase one and is never reset; phase one is entered
                    // once.
                    invincibleTimer += gameTime.ElapsedGameTime.TotalSeconds;
                    if (invincibleTimer >= 1)
                        invincible = false;

                    applySpin(5);
                    moveToPlayer(3);

                    if (!pOneSpawned)
                        phaseOneSpawn();

                    // Only 15 health below phase zero's threshold, and this transition grants no
                    // invincibility.
                    if (health <= 135)
                    {
                        phase++;
                        guard2.objectBody.Dispose();
                        guard2.objectGeom.Dispose();
                        currentLevel.objectList.Remove(guard2);
                        spawnedEnemies = new List<EnemyActorBase>();
                    }
                }

                //Phase two: Boss spawns 8 enemies, slowly approaches player, destroys
                //third orb after a certain amount of boss health is gone
                if (phase == 2)
                {
                    applySpin(10);
                    moveToPlayer(3);

                    if (!pTwoSpawned)
                        phaseTwoSpawn();

                    // spawnedEnemies is not replaced here, so the eight phase-two grunts are still
                    // updated and drawn throughout phase three.
                    if (health <= 90)
                    {
                        invincible = true;
                        phase++;
                        guard3.objectBody.Dispose();
                        guard3.objectGeom.Dispose();
                        currentLevel.objectList.Remove(guard3);
                    }
                }

                //Phase three: Boss invulnerable while it moves to the center, then stops and shoots, destroys fourth orb
                //after a certain amount of boss health is gone
                if (phase == 3)
                {
                    // Starts from zero, because nothing before this phase touches timer.
                    timer += gameTime.ElapsedGameTime.TotalSeconds;
                    if (timer >= 5)
                    {
                        // Cleared on each update once the 5 seconds have passed, so the boss holds
                        // still while it fires.
                        enemyBody.LinearVelocity = Vector2.Zero;
                        invincible = false;
                        shootAtPlayer(currentGun);
                    }
                    else
                    {
                        moveToCenter();
                    }

                    // Written on every update of this phase, so the gun's maximumTime drops from
                    // 3000 to 200.
                    currentGun.maximumTime = 200;
                    currentGun.bulletPower = 30;

                    applySpin(20);
                    if (health <= 40)
                    {
                        // At 40 health the boss stops, clears the timer and drops the last guard
                        // along with the phase-two grunts.
                        enemyBody.LinearVelocity = Vector2.Zero;
                        timer = 0;
                        phase++;
                        guard4.objectBody.Dispose();
                        guard4.objectGeom.Dispose();
                        currentLevel.objectList.Remove(guard4);
                        spawnedEnemies = new List<EnemyActorBase>();
                    }
                }


                //Phase four: Boss spins very fast, approaches player faster, and shoots stronger bullets
                if (phase == 4)
                {
                    // No threshold follows, so phase four lasts for the rest of the fight.
                    currentGun.maximumTime = 1000;
                    currentGun.bulletPower = 40;
                    shootAtPlayer(currentGun);
                    applySpin(500);
                    // A divisor of 2 instead of 3 makes each step 0.5 units per update rather than
                    // about 0.33.
                    moveToPlayer(2);
                }
            }

        }

        //Set of enemies for phase zero
        void phaseZeroSpawn()
        {
            // One BigGun at the right edge of the camera view, at height 96. Math.Abs turns
            // cameraX into a positive offset; with cameraX -640 and a cameraWidth of 1280 it
            // appears at x 1920.
            EnemyActor_BigGun enemy = new EnemyActor_BigGun(currentLevel.contentManager.Load<Texture2D>("Image/player/player"),
                new Vector2(Math.Abs(currentLevel.cameraX) + Level.cameraWidth, 96), currentLevel);
            enemy.StartEnemy();
            // With collision off and invincible set, it cannot be hit, and it leaves the fight
            // when the next phase replaces spawnedEnemies.
            enemy.enemyGeom.CollisionEnabled = false;
            enemy.currentGun.penetrates = true;
            enemy.invincible = true;
            // BulletType.All, unlike the Enemy type used by the phase-one pair.
            enemy.currentGun.bulletType = Gun.BulletType.All;
            enemy.enemyBody.IgnoreGravity = true;

            spawnedEnemies.Add(enemy);

            // The flag makes this run once, even though phase zero checks it on every update.
            pZeroSpawned = true;
        }

        //Phase one spawn, just two enemies that shoot powerful bullets
        void phaseOneSpawn()
        {
            // Two BigGuns at the right camera edge, at heights 0 and 192, which is 96 above and 96
            // below the phase-zero spawn.
            EnemyActor_BigGun enemy = new EnemyActor_BigGun(currentLevel.contentManager.Load<Texture2D>("Image/player/player"),
                new Vector2(Math.Abs(currentLevel.cameraX) + Level.cameraWidth, 0), currentLevel);
            phaseOneHelper(enemy);

            EnemyActor_BigGun enemy2 = new EnemyActor_BigGun(currentLevel.contentManager.Load<Texture2D>("Image/player/player"),
               new Vector2(Math.Abs(currentLevel.cameraX) + Level.cameraWidth, 192), currentLevel);
            phaseOneHelper(enemy2);

            pOneSpawned = true;
        }

        /// <summary>
        /// Same set-up as the phase-zero enemy, but with maximumTime 5000, bulletPower 40 and
        /// BulletType.Enemy.
        /// </summary>
        void phaseOneHelper(EnemyActor_BigGun bigGun)
        {
            bigGun.StartEnemy();
            bigGun.enemyGeom.CollisionEnabled = false;
            bigGun.currentGun.penetrates = true;
            bigGun.enemyBody.IgnoreGravity = true;
            bigGun.invincible = true;
            bigGun.currentGun.maximumTime = 5000;
            bigGun.currentGun.bulletPower = 40;
            bigGun.currentGun.bulletType = Gun.BulletType.Enemy;
            spawnedEnemies.Add(bigGun);
        }

        //Spawn a ton of enemies for phase two
        void phaseTwoSpawn()
        {

            // Eight grunts in two rows of four, spaced 32 units apart. One row is at y -24, from
            // 32 to 128 units right of the camera's left edge; the other is at y 240, from 352 to
            // 448. The rows pass different final constructor arguments, -270 and -90.
            EnemyActor_Grunt enemy = new EnemyActor_Grunt(currentLevel.contentManager.Load<Texture2D>("Image/player/player"),
                new Vector2(Math.Abs(currentLevel.cameraX) + 32, -24), currentLevel, -270);
            phaseTwoHelper(enemy);


            EnemyActor_Grunt enemy2 = new EnemyActor_Grunt(currentLevel.contentManager.Load<Texture2D>("Image/player/player"),
                new Vector2(Math.Abs(currentLevel.cameraX) + 64, -24), currentLevel, -270);
            phaseTwoHelper(enemy2);

            EnemyActor_Grunt enemy3 = new EnemyActor_Grunt(currentLevel.contentManager.Load<Texture2D>("Image/player/player"),
                new Vector2(Math.Abs(currentLevel.cameraX) + 96, -24), currentLevel, -270);
            phaseTwoHelper(enemy3);

            EnemyActor_Grunt enemy4 = new EnemyActor_Grunt(currentLevel.contentManager.Load<Texture2D>("Image/player/player"),
                new Vector2(Math.Abs(currentLevel.cameraX) + 128, -24), currentLevel, -270);
            phaseTwoHelper(enemy4);


            EnemyActor_Grunt enemy5 = new EnemyActor_Grunt(currentLevel.contentManager.Load<Texture2D>("Image/player/player"),
                new Vector2(Math.Abs(currentLevel.cameraX) + 352, 240), currentLevel, -90);
            phaseTwoHelper(enemy5);

            EnemyActor_Grunt enemy6 = new EnemyActor_Grunt(currentLevel.contentManager.Load<Texture2D>("Image/player/player"),
                new Vector2(Math.Abs(currentLevel.cameraX) + 384, 240), currentLevel, -90);
            phaseTwoHelper(enemy6);

            EnemyActor_Grunt enemy7 = new EnemyActor_Grunt(currentLevel.contentManager.Load<Texture2D>("Image/player/player"),
                new Vector2(Math.Abs(currentLevel.cameraX) + 416, 240), currentLevel, -90);
            phaseTwoHelper(enemy7);

            EnemyActor_Grunt enemy8 = new EnemyActor_Grunt(currentLevel.contentManager.Load<Texture2D>("Image/player/player"),
                new Vector2(Math.Abs(currentLevel.cameraX) + 448, 240), currentLevel, -90);
            phaseTwoHelper(enemy8);


            pTwoSpawned = true;
        }

        void phaseTwoHelper(EnemyActor_Grunt grunt)
        {
            // Here invincible is set before StartEnemy, while the BigGun spawns set it afterwards.
            grunt.invincible = true;
            grunt.StartEnemy();
            grunt.enemyGeom.CollisionEnabled = false;
            grunt.currentGun.penetrates = true;
            grunt.currentGun.maximumTime = 5000;
            grunt.enemyBody.IgnoreGravity = true;

            spawnedEnemies.Add(grunt);
        }


        //Apply specific rotation speed to boss and guard orbs
        void applySpin(int speed)
        {
            // The guards copy the boss's angular velocity, so each bar turns in step with the
            // whole set as it spins.
            enemyBody.AngularVelocity = speed;
            guard1.objectBody.AngularVelocity = enemyBody.AngularVelocity;

            guard2.objectBody.AngularVelocity = enemyBody.AngularVelocity;
            guard3.objectBody.AngularVelocity = enemyBody.AngularVelocity;
            guard4.objectBody.AngularVelocity = enemyBody.AngularVelocity;
        }

        //Move towards player
        void moveToPlayer(int speed)
        {
            // Steps a fixed 1/speed units straight toward the player, whatever the distance. The
            // vector from player to boss is normalised, negated and divided, so speed 3 moves
            // about 0.33 units per call.
            Vector2 playerLocation = currentLevel.player.playerBody.Position;
            Vector2 enemyLocation = enemyBody.Position;
            Vector2 subtracted = new Vector2(enemyLocation.X - playerLocation.X, enemyLocation.Y - playerLocation.Y);
            subtracted.Normalize();
            enemyBody.Position += -subtracted / speed;
            // Guards get the same offset; moving the boss alone by a direct position write would
            // break their offsets from it.
            guard1.objectBody.Position += -subtracted / speed;

            guard2.objectBody.Position += -subtracted / speed;
            guard3.objectBody.Position += -subtracted / speed;
            guard4.objectBody.Position += -subtracted / speed;

        }

        //Move towards center
        void moveToCenter()
        {
            // The target is the middle of the camera view, with X offset by the absolute cameraX
            // as in the spawns and Y at half the camera height measured from 0.
            Vector2 centerLocation = new Vector2((Math.Abs(currentLevel.cameraX) + Level.cameraWidth / 2), Level.cameraHeight / 2);
            Vector2 enemyLocation = enemyBody.Position;
            Vector2 subtracted = new Vector2(enemyLocation.X - centerLocation.X, enemyLocation.Y - centerLocation.Y);
            subtracted.Normalize();
            // One unit per call, three times the usual chase step; the guards move by the same
            // amount.
            enemyBody.Position += -subtracted;
            guard1.objectBody.Position += -subtracted;

            guard2.objectBody.Position += -subtracted;
            guard3.objectBody.Position += -subtracted;
            guard4.objectBody.Position += -subtracted;

        }

        //Collide only with the player and category three geoms
        new bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            // Contacts with any other category are skipped, so the boss passes through Cat4 geoms
            // such as tiles and checkpoints.
            if (geom2.CollisionCategories == CollisionCategory.Cat1 || geom2.CollisionCategories == CollisionCategory.Cat3)
            {
                return true;
            }

            return false;
        }

        //Draw enemies that this guy has spawned
        public override void Draw(SpriteBatch spriteBatch)
        {
            // Once a phase replaces the list, the old list's enemies are no longer drawn here.
            foreach (EnemyActorBase enemy in spawnedEnemies)
            {
                enemy.Draw(spriteBatch);
            }

            base.Draw(spriteBatch);
        }

        //Update enemies that were spawned
        public override void additionToUpdateLoop(GameTime gameTime)
        {
            // Each spawned enemy's full Update runs here, once per boss update, before the base
            // update.
            foreach (EnemyActorBase enemy in spawnedEnemies)
            {
                enemy.Update(gameTime);
            }


            base.additionToUpdateLoop(gameTime);


        }
    }
}
