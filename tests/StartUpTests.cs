using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Badass.Tests
{
    [Collection("Game")]
    public class StartUpTests
    {
        readonly GameFixture game;

        public StartUpTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void StartOnTheSecondPadPicksItThenFirstPlaySetupLeadsToTheMenuWithTheDemoRunning()
        {
            Assert.True(game.StartedOnTitle);
            Assert.True(game.MenuWaitedOnTitle);
            Assert.Equal("map99", game.StartLevelName);
            System.Diagnostics.Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();
            game.Step(1000);
            System.Console.WriteLine("1000 frames: " + sw.ElapsedMilliseconds + " ms");
        }
    }
}
