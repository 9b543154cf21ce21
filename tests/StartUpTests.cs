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
        public void StartOnTheSecondPadPicksItAndTheFirstPlaySetupLeadsToTheMenuWithTheDemoRunning()
        {
            Assert.True(game.StartedOnTitle);
            Assert.True(game.MenuWaitedOnTitle);
            Assert.Equal("map99", game.StartLevelName);
            Assert.Equal(PlayerIndex.Two, game.ControllerPicked);
            Assert.True(game.FirstPlaySetupShown);
            Assert.True(game.MenuAfterSetup);
            Assert.True(game.DemoRan);
        }

        [Fact]
        public void YOnTheMainMenuBringsBackTheTitleWhereTheMenuWaitsUntilAPadPressesStart()
        {
            game.MainMenu();
            game.Press(Buttons.Y);
            Assert.True(LoadScreenHandler.titleScreen);
            Assert.False(game.Game.menuHandler.Enabled);

            game.Press(game.Pad1, Buttons.A);
            Assert.True(LoadScreenHandler.titleScreen);

            game.Press(game.Pad1, Buttons.Start);
            Assert.False(LoadScreenHandler.titleScreen);
            Assert.Equal(PlayerIndex.One, Settings.globalController);
            Assert.True(game.Game.menuHandler.Enabled);
        }
    }
}
