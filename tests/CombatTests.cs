using System.Linq;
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
            int killed = SaveHandler.saveData.numberOfEnemiesKilled;

            game.Pad.Axis(Pad.RightX, 1);
            Assert.True(game.StepUntil(() => runner.enemyDying, 100));
            game.Pad.Axis(Pad.RightX, 0);
            Assert.True(game.StepUntil(() => !game.Level.enemyList.Contains(runner), 200));
            Assert.Equal(killed + 1, SaveHandler.saveData.numberOfEnemiesKilled);
            Assert.Equal(5, game.Player.health);
        }

        [Fact]
        public void GruntsFireTheirOwnWayAndTheirBulletsHurtThePlayerOnceInAWhile()
        {
            game.Play(3, Difficulty.Easy);
            EnemyActor_Grunt down = game.Level.enemyList.OfType<EnemyActor_Grunt>().First();
            game.Warp(down.enemyLastPosition.X - 100, 188);
            Assert.True(game.StepUntil(() => down.enemyStarted && game.Level.bulletList.Any(b => b.bulletBody.LinearVelocity.Y > 0), 300));
            Bullet shot = game.Level.bulletList.First(b => b.bulletBody.LinearVelocity.Y > 0);
            Assert.Equal(0, shot.bulletBody.LinearVelocity.X, 2);

            game.Play(1, Difficulty.Easy);
            EnemyActor_Grunt left = game.Level.enemyList.OfType<EnemyActor_Grunt>().First();
            game.Warp(left.enemyLastPosition.X - 150, 188);
            Assert.True(game.StepUntil(() => game.Player.health < 5, 400));
            Assert.True(game.Level.bulletList.All(b => b.bulletBody.LinearVelocity.X <= 0));
            Assert.Equal(4, game.Player.health);
            Assert.True(game.Player.invulnerability);
        }
    }
}
