/*
 * Checks shooting and being shot, using the right stick to fire and reflection to reach private
 * Level and PlayerActor state. One test kills a runner and then forces a cleanup tick in which
 * dead enemies and spent or off-screen bullets all have to leave their lists. The other test
 * checks a grunt's firing direction and the player's single hit, invulnerability and knock-back
 * shake.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Badass.Tests
{
    [Collection("Game")]
    public class CombatTests
    {
        readonly GameFixture game;

        public CombatTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void TheRightStickShootsARunnerDeadWithoutTheShotsHurtingThePlayer()
        {
            game.Play(1, Difficulty.Easy);
            EnemyActorBase runner = game.Level.enemyList.OfType<EnemyActor_Runner>().First();
            // Remembers the saved kill count, so exactly one more kill can be checked.
            int killed = SaveHandler.saveData.numberOfEnemiesKilled;

            game.Pad.Axis(Pad.RightX, 1);
            Assert.True(game.StepUntil(() => runner.enemyDying, 100));
            game.Pad.Axis(Pad.RightX, 0);
            Assert.True(game.StepUntil(() => !game.Level.enemyList.Contains(runner), 200));
            Assert.Equal(killed + 1, SaveHandler.saveData.numberOfEnemiesKilled);
            // Easy starts at 5 health, so 5 means no shot of the player's own hurt it.
            Assert.Equal(5, game.Player.health);

            // Enemies dead, two bullets spent and two more off screen at the sweep all go in that one tick
            game.Pad.Axis(Pad.RightX, 1);
            // Fires until at least six bullets exist, enough for the four that are tampered with
            // below.
            Assert.True(game.StepUntil(() => game.Level.bulletList.Count >= 6, 100));
            game.Pad.Axis(Pad.RightX, 0);
            // The snapshot is taken before any change, so the check below sees exactly what should
            // vanish.
            List<object> gone = new List<object>(game.Level.enemyList.Concat<object>(game.Level.bulletList.Take(4)));
            foreach (EnemyActorBase enemy in game.Level.enemyList)
            {
                // Each enemy is started and then marked dead, so the sweep has to drop all of
                // them.
                enemy.StartEnemy();
                enemy.enemyDead = true;
            }
            game.Level.bulletList[0].disposeBullet = game.Level.bulletList[1].disposeBullet = true;
            // (0, 400) is the off-screen place the comment above refers to.
            game.Level.bulletList[2].bulletBody.Position = game.Level.bulletList[3].bulletBody.Position = new Vector2(0, 400);
            // Presets the private timer so that the single Step below is expected to be the
            // cleanup tick.
            game.Level.GetType().GetField("tidyUpTimer", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game.Level, 119);
            game.Step();
            Assert.DoesNotContain(gone, o => game.Level.enemyList.Contains(o) || game.Level.bulletList.Contains(o));
        }

        [Fact]
        public void GruntsFireTheirOwnWayAndTheirBulletsHurtThePlayerOnceInAWhile()
        {
            game.Play(3, Difficulty.Easy);
            EnemyActor_Grunt down = game.Level.enemyList.OfType<EnemyActor_Grunt>().First();
            game.Warp(down.enemyLastPosition.X - 100, 188);
            // Positive Y velocity means a bullet is moving down the screen.
            Assert.True(game.StepUntil(() => down.enemyStarted && game.Level.bulletList.Any(b => b.bulletBody.LinearVelocity.Y > 0), 300));
            Bullet shot = game.Level.bulletList.First(b => b.bulletBody.LinearVelocity.Y > 0);
            // Zero X velocity, to two decimals, means the grunt fired straight down.
            Assert.Equal(0, shot.bulletBody.LinearVelocity.X, 2);

            game.Play(1, Difficulty.Easy);
            EnemyActor_Grunt left = game.Level.enemyList.OfType<EnemyActor_Grunt>().First();
            game.Warp(left.enemyLastPosition.X - 150, 188);
            // Waits for the first hit from the grunt to the player's right.
            Assert.True(game.StepUntil(() => game.Player.health < 5, 400));
            // All bullets move left or not at all, so the grunt fired toward the player.
            Assert.True(game.Level.bulletList.All(b => b.bulletBody.LinearVelocity.X <= 0));
            // Health going from 5 to 4 shows that only one bullet landed, since invulnerability
            // follows the hit.
            Assert.Equal(4, game.Player.health);
            Assert.True(game.Player.invulnerability);

            // The knock-back shakes the player once each 100 ms of its 500
            int flips = 0, jitter = (int)GameFixture.Get(game.Player, "knockBackJitter");
            // Counts each sign change of the jitter over 60 frames, flipping the expected value
            // after each one.
            for (int i = 0; i < 60; i++, game.Step())
                if ((int)GameFixture.Get(game.Player, "knockBackJitter") != jitter)
                {
                    flips++;
                    jitter = -jitter;
                }
            // Five 100 ms slices of the 500 ms knock-back give four changes between them.
            Assert.Equal(4, flips);
        }
    }
}
