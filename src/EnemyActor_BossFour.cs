/*
 * A boss fight driven by a phase counter that runs from 0 to 6 once the player's bossBegun flag is
 * set. Phases 0, 2, 4 and 5 keep the boss invincible until three trigger hits are counted in the
 * static EnemyActor_BossFourTrigger.triggersHit, and phases 1 and 3 leave it vulnerable until
 * health falls to 75 or 50. From phase 2 on, a heavy crane is pinned above the boss by a revolute
 * joint and pushed sideways toward a randomly picked trigger, so the boss follows it, faster in
 * each phase. Phase 6 frees the boss from the crane, disposes the triggers and spins it. The boss
 * updates and draws its crane and triggers itself.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Badass
{
    class EnemyActor_BossFour : EnemyActorBase
    {
        int phase = 0;
        int triggersSpawned = 0;
        /// <summary>
        /// Index of the trigger chosen last; it starts at 0, so the first pick is never trigger 0.
        /// </summary>
        int lastPosition = 0;
        bool craneSpawned = false;
        /// <summary>
        /// Makes resetTriggers run once per phase; phases 3 and 4 clear it before advancing so the
        /// next phase resets the triggers again.
        /// </summary>
        bool haveResetTriggers = false;

        /// <summary>
        /// Seconds since the last target pick; it starts at 5 and carries over between phases, so
        /// the first check in phase 2 picks immediately.
        /// </summary>
        double pickTriggerTimer;
        Vector2 positionToMoveTo;

        AntiBulletGuard crane;
        List<EnemyActor_BossFourTrigger> triggers;

        FarseerGames.FarseerPhysics.Dynamics.Joints.RevoluteJoint pin;

        public EnemyActor_BossFour(Texture2D actorTexture, Vector2 actorPosition, Level currentLevel)
            : base(actorTexture, actorPosition, currentLevel, 5)
        {
            enemyColor = Color.LightSteelBlue;
            // triggersHit is static and shared, so it is zeroed here to stop hits from an earlier
            // fight counting toward this one.
            EnemyActor_BossFourTrigger.triggersHit = 0;
            triggers = new List<EnemyActor_BossFourTrigger>();

            hasGun = true;
            health = 100;
            isBoss = true;
            invincible = true;

            phase = 0;
            pickTriggerTimer = 5;
        }

        public override void EnemyAction(GameTime gameTime)
        {
            if (currentLevel.player.bossBegun)
            {

                // The phase blocks are separate ifs rather than else-ifs, so a phase that advances
                // hands over to the next block within the same frame.
                if (phase == 0)
                {
                    currentGun.bulletPower = 55;
                    invincible = true;
                    currentGun.maximumTime = 2000;
                    shootAtPlayer(currentGun);
                    // Adds one trigger per frame until three exist, so the three triggers are in
                    // place within the first three frames of phase 0.
                    spawnTriggers();
                    if (EnemyActor_BossFourTrigger.triggersHit == 3)
                    {
                        EnemyActor_BossFourTrigger.triggersHit = 0;
                        phase += 1;
                    }
                }
                if (phase == 1)
                {
                    invincible = false;
                    currentGun.maximumTime = 1000;
                    shootAtPlayer(currentGun);

                    if (health <= 75)
                    {
                        phase += 1;
                    }
                }
                if (phase == 2)
                {

                    invincible = true;
                    currentGun.maximumTime = 2000;
                    shootAtPlayer(currentGun);

                    spawnCrane();

                    // Until the boss has been lifted above Y 0 the crane only rises, at 30 units
                    // per second; trigger chasing starts once it is up.
                    if (enemyBody.Position.Y < 0)
                    {
                        if (!haveResetTriggers) resetTriggers();

                        pickTriggerTimer += gameTime.ElapsedGameTime.TotalSeconds;

                        if (pickTriggerTimer >= 1)
                        {
                            pickTrigger();
                            pickTriggerTimer = 0;
                        }

                        // Neither call runs when the X values are equal, so the crane keeps
                        // whatever velocity it last had; at intensity 10 a move is 500 units per
                        // second.
                        if (enemyBody.Position.X > positionToMoveTo.X) moveCrane(false, false, true, false, 10);
                        if (enemyBody.Position.X < positionToMoveTo.X) moveCrane(false, false, false, true, 10);
                    }
                    else
                    {
                        moveCrane(true, false, false, false, 1);
                    }

                    if (EnemyActor_BossFourTrigger.triggersHit == 3)
                    {
                        EnemyActor_BossFourTrigger.triggersHit = 0;
                        phase += 1;
                    }
                }
                if (phase == 3)
                {
                    invincible = false;

                    currentGun.maximumTime = 1000;
                    shootAtPlayer(currentGun);

                    pickTriggerTimer += gameTime.ElapsedGameTime.TotalSeconds;

                    if (pickTriggerTimer >= 3)
                    {
                        pickTrigger();
                        pickTriggerTimer = 0;
                    }

                    if (enemyBody.Position.X > positionToMoveTo.X) moveCrane(false, false, true, false, 3);
                    if (enemyBody.Position.X < positionToMoveTo.X) moveCrane(false, false, false, true, 3);

                    if (health <= 50)
                    {
                        // Clearing the flag lets phase 4 reset the triggers before the next three
                        // hits are counted.
                        haveResetTriggers = false;
                        phase += 1;
                    }
                }
                if (phase == 4)
                {
                    invincible = true;
                    currentGun.maximumTime = 2000;
                    shootAtPlayer(currentGun);

                    if (!haveResetTriggers) resetTriggers();

                    pickTriggerTimer += gameTime.ElapsedGameTime.TotalSeconds;

                    // The pick interval shrinks from 1 s (phase 2) through 3 s (phase 3) to 0.5 s
                    // here and 0.1 s in phase 5, and crane speed rises to 1000 and then 2500.
                    if (pickTriggerTimer >= .5)
                    {
                        pickTrigger();
                        pickTriggerTimer = 0;
                    }

                    if (enemyBody.Position.X > positionToMoveTo.X) moveCrane(false, false, true, false, 20);
                    if (enemyBody.Position.X < positionToMoveTo.X) moveCrane(false, false, false, true, 20);

                    if (EnemyActor_BossFourTrigger.triggersHit == 3)
                    {
                        EnemyActor_BossFourTrigger.triggersHit = 0;
                        haveResetTriggers = false;
                        phase += 1;
                    }
                }
                if (phase == 5)
                {
                    invincible = true;

                    currentGun.maximumTime = 2000;
                    shootAtPlayer(currentGun);

                    if (!haveResetTriggers) resetTriggers();

                    pickTriggerTimer += gameTime.ElapsedGameTime.TotalSeconds;

                    if (pickTriggerTimer >= .1)
                    {
                        pickTrigger();
                        pickTriggerTimer = 0;
                    }

                    if (enemyBody.Position.X > positionToMoveTo.X) moveCrane(false, false, true, false, 50);
                    if (enemyBody.Position.X < positionToMoveTo.X) moveCrane(false, false, false, true, 50);

                    if (EnemyActor_BossFourTrigger.triggersHit == 3)
                    {
                        EnemyActor_BossFourTrigger.triggersHit = 0;
                        phase += 1;
                    }
                }
                if (phase == 6)
                {

                    // pin doubles as the run-once guard: the teardown swaps gravity from the boss
                    // to the crane, removes the joint, disposes every trigger's body and geometry,
                    // and empties the list.
                    if (pin != null)
                    {
                        enemyBody.IgnoreGravity = true;
                        crane.objectBody.IgnoreGravity = false;
                        pin.Dispose();
                        pin = null;

                        foreach (EnemyActor_BossFourTrigger e in triggers)
                        {
                            e.enemyBody.Dispose();
                            e.enemyGeom.Dispose();
                        }

                        // spawnTriggers never adds more than three, so removing three entries
                        // empties the list.
                        triggers.RemoveRange(0, 3);
                    }

                    enemyBody.LinearVelocity = Vector2.Zero;

                    invincible = false;
                    currentGun.maximumTime = 1000;
                    shootAtPlayer(currentGun);

                    // Velocity is zeroed every frame, so the boss stays in place and turns 0.1
                    // radian per frame.
                    enemyBody.Rotation += .1f;
                }
            }
            else
            {
                // Before the fight starts the gun is held back and cannot fire at once when the
                // fight begins.
                currentGun.holdBack();
                currentGun.shootImmediately = false;
            }

        }

        private void resetTriggers()
        {
            foreach (EnemyActor_BossFourTrigger e in triggers)
            {
                e.reset = true;
            }

            haveResetTriggers = true;
        }

        public override void StartEnemy()
        {
            base.StartEnemy();

            enemyGeom.Tag = "boss";
        }

        /// <summary>
        /// Picks the position of trigger 0, 1 or 2 for the crane to head to and never repeats the
        /// previous index: a roll equal to the last one moves to the next index and wraps, so with
        /// last 2 a roll of 2 becomes 0.
        /// </summary>
        private void pickTrigger()
        {
            var randomnumber = new Random();
            int position = randomnumber.Next(3);

            if (position == lastPosition)
            {
                position += 1;

                if (position > 2) position = 0;
            }

            // Indexes the list directly, so at least three triggers must exist; only phases 2 to 5
            // call this.
            positionToMoveTo = triggers[position].actorBody.Position;
            lastPosition = position;
        }

        private void spawnCrane()
        {
            if (!craneSpawned)
            {
                // Created once, 100 units above the boss, and ignoring gravity so it holds the
                // boss up by the joint.
                crane = new AntiBulletGuard(new Vector2(enemyBody.Position.X, enemyBody.Position.Y - 100), currentLevel, 20, 20, 0f);
                crane.objectBody.IgnoreGravity = true;
                crane.objectBody.IsStatic = false;
                // The huge mass keeps the dangling boss from noticeably dragging the crane, so
                // velocities set by moveCrane stay in control.
                crane.objectBody.Mass = 1000000000;

                // The joint anchors at the crane's centre, so the boss hangs from it and swings
                // about that point.
                pin = FarseerGames.FarseerPhysics.Factories.JointFactory.Instance.CreateRevoluteJoint(this.enemyBody, crane.objectBody, crane.objectBody.Position);
                currentLevel.sim.Add(pin);

                craneSpawned = true;
            }
        }

        /// <summary>
        /// Only the crane's velocity is set, replacing any earlier value; if several flags were
        /// true, the last one checked (right) would win. Speeds are 30 per intensity unit
        /// vertically and 50 horizontally.
        /// </summary>
        private void moveCrane(bool goingUp, bool goingDown, bool goingLeft, bool goingRight, int intensity)
        {
            if (goingUp) crane.objectBody.LinearVelocity = new Vector2(0, -30 * intensity);
            if (goingDown) crane.objectBody.LinearVelocity = new Vector2(0, 30 * intensity);
            if (goingLeft) crane.objectBody.LinearVelocity = new Vector2(-50 * intensity, 0);
            if (goingRight) crane.objectBody.LinearVelocity = new Vector2(50 * intensity, 0);
        }

        public override void additionToUpdateLoop(GameTime gameTime)
        {
            // The crane is null until phase 2 spawns it; the triggers are updated here along with
            // it.
            if (crane != null) crane.Update(gameTime);

            foreach (EnemyActor_BossFourTrigger e in triggers)
            {
                e.Update(gameTime);
            }
            base.additionToUpdateLoop(gameTime);
        }

        private void spawnTriggers()
        {
            if (triggersSpawned < 3)
            {
                // Triggers sit 110 units above the boss and step 175 units further left each time:
                // offsets 0, -175 and -350.
                triggers.Add(new EnemyActor_BossFourTrigger(currentLevel.contentManager.Load<Texture2D>(@"Image/player/player"), new Vector2(enemyBody.Position.X - (triggersSpawned * 175), enemyBody.Position.Y - 110), currentLevel));
                triggersSpawned += 1;
            }
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            base.Draw(spriteBatch);

            if (crane != null) crane.Draw(spriteBatch);

            foreach (EnemyActor_BossFourTrigger e in triggers)
            {
                e.Draw(spriteBatch);
            }
        }
    }
}
