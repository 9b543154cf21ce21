/*
 * Plays the bosses of levels 4, 6 and 8 on Easy with the player in god mode, so only the boss's
 * own logic decides each outcome. Each test reaches the arena through StartBossFight and then
 * reads private boss state by reflection. Shooting means holding a right-stick axis for a number
 * of frames.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Badass.Tests
{
    [Collection("Game")]
    public class BossTests
    {
        readonly GameFixture game;

        public BossTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void BossTwoTakesNoHarmBeforeItsIntroThenDiesUnderFireAndTheLevelEnds()
        {
            game.Play(4, Difficulty.Easy);
            // Single fails unless the level holds exactly one such boss.
            EnemyActor_BossTwo boss = game.Level.enemyList.OfType<EnemyActor_BossTwo>().Single();
            Assert.True(boss.invincible);
            game.Player.godMode = true;
            game.StartBossFight();
            // Two frames after bossBegun give the boss time to drop its intro invincibility.
            game.Step(2);
            Assert.False(boss.invincible);

            // Holding the stick fully right keeps the player firing right every frame until the
            // axis goes back to 0.
            game.Pad.Axis(Pad.RightX, 1);
            Assert.True(game.StepUntil(() => boss.enemyDying, 1500));
            game.Pad.Axis(Pad.RightX, 0);
            // warpUp may already be set by the time dying is seen, so the short-circuit skips
            // waiting for a change that has already happened.
            Assert.True(game.Player.warpUp || game.StepUntil(() => game.Player.warpUp, 400));
            Assert.True(game.StepUntil(() => game.Game.levelHandler.levelCount == 5, 600));
        }

        [Fact]
        public void BossThreesRocksLeaveItsListOnceTheyFallOffTheScreen()
        {
            game.Play(6, Difficulty.Easy);
            game.Player.godMode = true;
            game.StartBossFight();
            EnemyActor_BossThree boss = game.Level.enemyList.OfType<EnemyActor_BossThree>().Single();
            // This is the boss's live list, so the loop sees each frame's contents through the
            // same reference.
            List<FallingRocks> rocks = (List<FallingRocks>)GameFixture.Get(boss, "spawnedObjects");
            HashSet<FallingRocks> spawned = new HashSet<FallingRocks>();
            // Merging every frame keeps each rock in spawned even after it has left the list.
            for (int i = 0; i < 600; i++, game.Step())
                spawned.UnionWith(rocks);
            // Seeing more rocks than now remain shows that some were removed.
            Assert.True(spawned.Count > rocks.Count);
            // Every rock still listed is above the bottom edge of the screen.
            Assert.All(rocks, rock => Assert.True(rock.objectBody.Position.Y < LevelHandler.screenHeight));
        }

        [Fact]
        public void BossFourCountsEachTriggerOnceUntilRearmedAndThreeHitsMoveItOn()
        {
            game.Play(8, Difficulty.Easy);
            game.Player.godMode = true;
            game.StartBossFight();
            EnemyActor_BossFour boss = game.Level.enemyList.OfType<EnemyActor_BossFour>().Single();
            game.Step(5);
            List<EnemyActor_BossFourTrigger> triggers = (List<EnemyActor_BossFourTrigger>)GameFixture.Get(boss, "triggers");
            Assert.Equal(3, triggers.Count);
            // triggersHit is static and is expected to start at zero.
            Assert.Equal(0, EnemyActor_BossFourTrigger.triggersHit);

            // Two rounds at the same trigger count once. After reset is set, a third round counts
            // a second hit.
            ShootUpAt(triggers[1], 1);
            ShootUpAt(triggers[1], 1);
            triggers[1].reset = true;
            ShootUpAt(triggers[1], 2);
            Assert.Equal(0, (int)GameFixture.Get(boss, "phase"));

            // The third distinct hit is expected to zero the count and move the boss to phase 1.
            ShootUpAt(triggers[2], 0);
            Assert.Equal(1, (int)GameFixture.Get(boss, "phase"));
            Assert.False(boss.invincible);
        }

        // Stands under the trigger and shoots straight up for a while.
        void ShootUpAt(EnemyActor_BossFourTrigger trigger, int hitsAfter)
        {
            float x = trigger.enemyBody.Position.X;
            // Picks the D-pad direction from which side of the trigger the player stands on.
            Buttons way = game.Player.playerBody.Position.X < x ? Buttons.DPadRight : Buttons.DPadLeft;
            game.Pad.Set(way, true);
            // The result is not checked, so a player who never arrives shows up as a wrong hit
            // count at the end.
            game.StepUntil(() => System.Math.Abs(game.Player.playerBody.Position.X - x) < 1, 500);
            game.Pad.Set(way, false);
            // The stick's Y grows downward, so -1 aims straight up.
            game.Pad.Axis(Pad.RightY, -1);
            game.Step(100);
            game.Pad.Axis(Pad.RightY, 0);
            // These idle frames let bullets still in flight land before the count is read.
            game.Step(50);
            Assert.Equal(hitsAfter, EnemyActor_BossFourTrigger.triggersHit);
        }
    }
}
