/*
 * Runs a multi-phase boss fight in which a spinning body, boxed in by four jointed guard bars,
 * slides sideways toward the player, fires a penetrating gun and drops rocks whose rate and fall
 * delay depend on the phase. The phase goes up by one when a Cat1 or Cat3 geometry touches the
 * boss while it is not invincible, and after ten seconds in phases 1, 3 and 5. EnemyAction runs
 * the phase logic, additionToUpdateLoop updates and removes rocks and drives the minion created in
 * phase 4, and Draw renders both after the boss. StartEnemy must run before EnemyAction, because
 * the guards it creates are used every frame.
 */
using System;
using System.Collections.Generic;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Factories;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using FarseerGames.FarseerPhysics.Dynamics.Joints;
using FarseerGames.FarseerPhysics.Collisions;

namespace Badass
{
    class EnemyActor_BossThree : EnemyActorBase
    {
        /// <summary>
        /// Rocks held by this boss, which updates, removes and draws them itself.
        /// </summary>
        List<FallingRocks> spawnedObjects;
        /// <summary>
        /// Stage of the fight. It is increased only by OnCollision and by the ten-second timers in
        /// EnemyAction, and it is never decreased.
        /// </summary>
        int phase;
        int direction;

        AntiBulletGuard guard1;
        AntiBulletGuard guard2;
        AntiBulletGuard guard3;
        AntiBulletGuard guard4;
        /// <summary>
        /// Seconds since the last rock spawn, shared by all phases and reset to zero on each spawn.
        /// </summary>
        double rockTimer;
        /// <summary>
        /// Column offset, in tiles from the camera's left edge, for the next rock. It cycles
        /// through 0 to 15.
        /// </summary>
        int spawnCount;
        /// <summary>
        /// Seconds spent in the current timed phase (1, 3 or 5), reset when that phase advances.
        /// </summary>
        double phaseTimer;
        /// <summary>
        /// Counts invulnerable time in phases 2, 4 and 6, where invincible is cleared after 2, 2
        /// and 4 seconds.
        /// </summary>
        double invulnTimer;

        int speed;

        double tileTimer;
        /// <summary>
        /// Number of floor tiles already turned to ice. EnemyAction stops calling turnTiles at 7.
        /// </summary>
        int tileCount;

        bool sureShotSpawned;

        /// <summary>
        /// Created once in phase 4. additionToUpdateLoop and Draw drive it whenever it is non-null.
        /// </summary>
        InvulnSureShot sureShotMinion;

        /// <summary>
        /// Its Y pins the boss's height every frame. At the end of phase 5 the whole vector is
        /// overwritten with the spot where the boss stops.
        /// </summary>
        Vector2 initialPosition;

        public EnemyActor_BossThree(Texture2D actorTexture, Vector2 actorPosition, Level currentLevel)
            : base(actorTexture, actorPosition, currentLevel)
        {
            enemyColor = Color.LightSteelBlue;

            spawnedObjects = new List<FallingRocks>();

            hasGun = true;
            health = 4;
            isBoss = true;
            // Horizontal speed that moveToPlayer applies in either direction.
            speed = 150;
            initialPosition = actorPosition;
        }

        public override void StartEnemy()
        {
            base.StartEnemy();

            // With gravity off the boss hovers, and EnemyAction also resets its Y each frame.
            enemyBody.IgnoreGravity = true;
            enemyBody.MomentOfInertia = 1000;
            currentGun.bulletScale = 2;
            currentGun.bulletPower = 20;
            currentGun.penetrates = true;
            currentGun.maximumTime = 3000;
            // Contacts reported here are what advance the phase on a hit.
            enemyGeom.OnCollision += new CollisionEventHandler(OnCollision);
            // The guards sit 30 units above, below, right and left of the center. The side pair is
            // rotated 90 degrees so the four bars box the boss. Each guard is dynamic and in Cat3,
            // which is also one of the two categories OnCollision treats as a hit.
            guard1 = new AntiBulletGuard(new Vector2(enemyBody.Position.X, enemyBody.Position.Y - 30), currentLevel, 50, 10, 0);
            guard1.objectBody.IsStatic = false;
            guard1.objectGeom.CollisionCategories = CollisionCategory.Cat3;
            currentLevel.objectList.Add(guard1);

            guard2 = new AntiBulletGuard(new Vector2(enemyBody.Position.X, enemyBody.Position.Y + 30), currentLevel, 50, 10, 0);
            guard2.objectBody.IsStatic = false;
            guard2.objectGeom.CollisionCategories = CollisionCategory.Cat3;
            currentLevel.objectList.Add(guard2);
            
            guard3 = new AntiBulletGuard(new Vector2(enemyBody.Position.X + 30, enemyBody.Position.Y), currentLevel, 50, 10, MathHelper.ToRadians(90));
            guard3.objectBody.IsStatic = false;
            guard3.objectGeom.CollisionCategories = CollisionCategory.Cat3;
            currentLevel.objectList.Add(guard3);

            guard4 = new AntiBulletGuard(new Vector2(enemyBody.Position.X - 30, enemyBody.Position.Y), currentLevel, 50, 10, MathHelper.ToRadians(90));
            guard4.objectBody.IsStatic = false;
            guard4.objectGeom.CollisionCategories = CollisionCategory.Cat3;
            currentLevel.objectList.Add(guard4);

            // Each guard is joined to the boss by a revolute joint at the boss's center, and each
            // joint is added to the level's simulation.
            RevoluteJoint revoluteJoint1 = JointFactory.Instance.CreateRevoluteJoint(enemyBody, guard1.objectBody, enemyBody.Position);
            currentLevel.sim.Add(revoluteJoint1);

            RevoluteJoint revoluteJoint2 = JointFactory.Instance.CreateRevoluteJoint(enemyBody, guard2.objectBody, enemyBody.Position);
            currentLevel.sim.Add(revoluteJoint2);

            RevoluteJoint revoluteJoint3 = JointFactory.Instance.CreateRevoluteJoint(enemyBody, guard3.objectBody, enemyBody.Position);
            currentLevel.sim.Add(revoluteJoint3);

            RevoluteJoint revoluteJoint4 = JointFactory.Instance.CreateRevoluteJoint(enemyBody, guard4.objectBody, enemyBody.Position);
            currentLevel.sim.Add(revoluteJoint4);

            currentGun.penetrates = true;
        }

        public override void EnemyAction(GameTime gameTime)
        {
            // Until the player's bossBegun flag is set, EnemyAction does nothing.
            if (currentLevel.player.bossBegun)
            {
                // Resets the height every frame so only horizontal motion from moveToPlayer takes
                // effect.
                enemyBody.Position = new Vector2(enemyBody.Position.X, initialPosition.Y);

                // Phase 0 drops one rock per second and ends on the first hit.
                if (phase == 0)
                {
                    applySpin();

                    shootAtPlayer(currentGun);
                    rockTimer += gameTime.ElapsedGameTime.TotalSeconds;
                    if (rockTimer >= 1)
                    {
                        spawnRocks();
                        rockTimer = 0;
                    }

                    moveToPlayer();
                }
                // Phase 1 is entered with invincible still true from the hit that ended phase 0,
                // and nothing in this branch clears it, so hits here cannot advance the phase. It
                // ends after 10 seconds, dropping a rock every 0.1 seconds.
                if (phase == 1)
                {
                    applySpin();

                    moveToPlayer();

                    rockTimer += gameTime.ElapsedGameTime.TotalSeconds;
                    if (rockTimer >= .1)
                    {
                        spawnRocks();
                        rockTimer = 0;
                    }

                    shootAtPlayer(currentGun);
                    phaseTimer += gameTime.ElapsedGameTime.TotalSeconds;
                    if (phaseTimer >= 10)
                    {
                        phaseTimer = 0;
                        phase++;
                    }
                }
                // From phase 2 on, one floor tile per second becomes ice until seven are
                // converted, and this carries on through later phases.
                if (phase >= 2)
                    if (tileCount < 7)
                        turnTiles(gameTime);

                if (phase == 2)
                {
                    // The gun's maximumTime drops from 3000 to 2000 for the rest of the fight.
                    currentGun.maximumTime = 2000;
                    rockTimer += gameTime.ElapsedGameTime.TotalSeconds;
                    if (rockTimer >= 1)
                    {
                        spawnRocks();
                        rockTimer = 0;
                    }

                    // Clears the invulnerability left over from phase 0 two seconds into this
                    // phase. After that, a hit moves the fight to phase 3.
                    if (invincible)
                    {
                        invulnTimer += gameTime.ElapsedGameTime.TotalSeconds;
                        if (invulnTimer >= 2)
                        {
                            invulnTimer = 0;
                            invincible = false;
                        }
                    }

                    applySpin();
                    moveToPlayer();
                    shootAtPlayer(currentGun);
                }

                // Same as phase 1, except that spawnRocks gives these rocks a 0.1-second fall
                // delay instead of 0.5.
                if (phase == 3)
                {
                    applySpin();

                    moveToPlayer();

                    rockTimer += gameTime.ElapsedGameTime.TotalSeconds;
                    if (rockTimer >= .1)
                    {
                        spawnRocks();
                        rockTimer = 0;
                    }

                    shootAtPlayer(currentGun);
                    phaseTimer += gameTime.ElapsedGameTime.TotalSeconds;
                    if (phaseTimer >= 10)
                    {
                        phaseTimer = 0;
                        phase++;
                    }
                }

                if (phase == 4)
                {
                    rockTimer += gameTime.ElapsedGameTime.TotalSeconds;
                    if (rockTimer >= 1)
                    {
                        spawnRocks();
                        rockTimer = 0;
                    }

                    // sureShotSpawned makes sure the minion is built only once, at the boss's
                    // current position.
                    if (!sureShotSpawned)
                    {
                        sureShotMinion = new InvulnSureShot(currentLevel.contentManager.Load<Texture2D>("Image/player/player"), enemyBody.Position, currentLevel, false);
                        sureShotSpawned = true;
                    }

                    if (invincible)
                    {
                        invulnTimer += gameTime.ElapsedGameTime.TotalSeconds;
                        if (invulnTimer >= 2)
                        {
                            invulnTimer = 0;
                            invincible = false;
                        }
                    }

                    shootAtPlayer(currentGun);
                    applySpin();
                    moveToPlayer();
                }

                // Same as phase 3. When the ten seconds end, the boss's current position is saved
                // as the place where it stays in phase 6.
                if (phase == 5)
                {
                    applySpin();

                    moveToPlayer();

                    rockTimer += gameTime.ElapsedGameTime.TotalSeconds;
                    if (rockTimer >= .1)
                    {
                        spawnRocks();
                        rockTimer = 0;
                    }

                    shootAtPlayer(currentGun);
                    phaseTimer += gameTime.ElapsedGameTime.TotalSeconds;
                    if (phaseTimer >= 10)
                    {
                        phaseTimer = 0;
                        phase++;
                        initialPosition = enemyBody.Position;
                    }
                }
                // The boss is frozen, rocks fall straight above it once a second, invulnerability
                // lasts 4 seconds, and the minion is marked as dying. A hit after that raises the
                // phase to 7, which only the tile-turning check above handles.
                if (phase == 6)
                {
                    enemyBody.Position = initialPosition;

                    rockTimer += gameTime.ElapsedGameTime.TotalSeconds;
                    if (rockTimer >= 1)
                    {
                        spawnRocks();
                        rockTimer = 0;
                    }

                    if (invincible)
                    {
                        invulnTimer += gameTime.ElapsedGameTime.TotalSeconds;
                        if (invulnTimer >= 4)
                        {
                            invulnTimer = 0;
                            invincible = false;
                        }
                    }

                    // Sets enemyDying only while it is still false.
                    if (sureShotMinion != null)
                        if (!sureShotMinion.enemyDying)
                        {
                            sureShotMinion.enemyDying = true;
                        }

                    // Stops the spin of the boss and all four guards, replacing the 200 that
                    // applySpin set in earlier phases.
                    enemyBody.AngularVelocity = 0;
                    guard1.objectBody.AngularVelocity = enemyBody.AngularVelocity;
                    guard2.objectBody.AngularVelocity = enemyBody.AngularVelocity;
                    guard3.objectBody.AngularVelocity = enemyBody.AngularVelocity;
                    guard4.objectBody.AngularVelocity = enemyBody.AngularVelocity;

                    enemyBody.Position = initialPosition;
                    
                }
            }
        }

        public override void additionToUpdateLoop(GameTime gameTime)
        {
            base.additionToUpdateLoop(gameTime);
            foreach (ObjectBase item in spawnedObjects)
                item.Update(gameTime);
            // An index loop with i-- is used because RemoveAt inside a foreach over the same list
            // would throw, and without the decrement the element after each removed one would be
            // skipped.
            for (int i = 0; i < spawnedObjects.Count; i++)
            {
                FallingRocks item = spawnedObjects[i];
                // A rock is removed once it reaches the bottom of the screen or rises more than
                // 1.5 tiles above the top (with a tile size of 32, Y <= -48). Its body and geom
                // are disposed before it is dropped from the list.
                if (item.objectBody.Position.Y >= LevelHandler.screenHeight || item.objectBody.Position.Y <= -LevelHandler.tileSize*1.5f)
                {
                    item.objectBody.Dispose();
                    item.objectGeom.Dispose();
                    spawnedObjects.RemoveAt(i);
                    i--;
                }
            }
            // The minion's gun settings and reverse flag are reapplied after each of its updates,
            // so these values hold every frame.
            if (sureShotMinion != null)
            {
                sureShotMinion.Update(gameTime);
                sureShotMinion.currentGun.bulletPower = 25;
                sureShotMinion.currentGun.maximumTime = 2000;
                sureShotMinion.currentGun.penetrates = true;
                sureShotMinion.reverse = true;
            }
        }
        /// <summary>
        /// Once a second, replaces the tile at row 9, column width - 16 + tileCount with an IceTile
        /// built from the old tile. In a grid 100 columns wide, this converts columns 84 through
        /// 90.
        /// </summary>
        private void turnTiles(GameTime gameTime)
        {
            tileTimer += gameTime.ElapsedGameTime.TotalSeconds;
            if (tileTimer >= 1)
            {
                currentLevel.tileGrid[currentLevel.tileGrid.GetLength(0) - 16 + tileCount, 9] = new IceTile(currentLevel.contentManager.Load<Texture2D>("Image/tiles/generic/iceTile"), currentLevel.tileGrid[currentLevel.tileGrid.GetLength(0) - 16 + tileCount, 9]);
                tileCount++;
                tileTimer = 0;
            }
        }

        /// <summary>
        /// Sets the boss spinning at 200 and copies that rate to the guards so they turn together
        /// with it.
        /// </summary>
        private void applySpin()
        {
            enemyBody.AngularVelocity = 200;
            guard1.objectBody.AngularVelocity = enemyBody.AngularVelocity;
            guard2.objectBody.AngularVelocity = enemyBody.AngularVelocity;
            guard3.objectBody.AngularVelocity = enemyBody.AngularVelocity;
            guard4.objectBody.AngularVelocity = enemyBody.AngularVelocity;
        }

        /// <summary>
        /// Direction is +1 only when the player is strictly to the right, so an equal X moves the
        /// boss left. The velocity is ±150 horizontally and 0 vertically, and the guards get the
        /// same velocity so they stay in formation.
        /// </summary>
        private void moveToPlayer()
        {
            if (currentLevel.player.playerBody.Position.X > enemyBody.Position.X)
                direction = 1;
            else
                direction = -1;
            enemyBody.LinearVelocity = new Vector2(speed * direction, 0);
            guard1.objectBody.LinearVelocity = enemyBody.LinearVelocity;
            guard2.objectBody.LinearVelocity = enemyBody.LinearVelocity;
            guard3.objectBody.LinearVelocity = enemyBody.LinearVelocity;
            guard4.objectBody.LinearVelocity = enemyBody.LinearVelocity;

        }

        /// <summary>
        /// Places each rock at Y 0 and X = |cameraX| + tileSize * spawnCount. For example, with
        /// cameraX -640, tileSize 32 and spawnCount 3, X is 736. spawnCount wraps from 15 back to
        /// 0, which gives 16 columns. Phase 1 sets a fall delay of 0.5, phases 3 and 5 set 0.1, and
        /// phase 6 moves the rock to the boss's X.
        /// </summary>
        private void spawnRocks()
        {
            spawnedObjects.Add(new FallingRocks(currentLevel.contentManager.Load<Texture2D>("Image/objects/fallingspike"), new Vector2(Math.Abs(currentLevel.cameraX) + (LevelHandler.tileSize * spawnCount), 0), currentLevel, true));
            if (phase == 1)
                spawnedObjects[spawnedObjects.Count - 1].timeToFall = .5;
            if (phase == 3 || phase == 5)
                spawnedObjects[spawnedObjects.Count - 1].timeToFall = .1;
            if (phase == 6)
            {
                spawnedObjects[spawnedObjects.Count - 1].objectBody.Position = new Vector2(enemyBody.Position.X, 0);
            }
            spawnCount++;
            if (spawnCount > 15)
                spawnCount = 0;
        }

        /// <summary>
        /// A Cat1 or Cat3 contact counts as a hit. If the boss is not invincible, it becomes
        /// invincible and the phase goes up by one. True is returned for those categories so the
        /// contact is resolved, and false for all others so Farseer ignores them.
        /// </summary>
        private bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            if (geom2.CollisionCategories == CollisionCategory.Cat1 || geom2.CollisionCategories == CollisionCategory.Cat3)
            {
                if (!invincible)
                {
                    invincible = true;
                    phase++;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Draws the base enemy, then every held rock, then the minion once it exists.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);
            foreach (ObjectBase item in spawnedObjects)
                item.Draw(spriteBatch);
            if (sureShotMinion != null)
                sureShotMinion.Draw(spriteBatch);
        }
    }
}
