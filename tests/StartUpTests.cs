/*
 * Covers start-up, the first-play screen setup, main-menu moves, the frames drawn behind the
 * menus, and the demo under the main menu. The first test only reads flags that the fixture
 * recorded while starting the game. The others drive the running game with pad presses and the
 * Tilt helper, and read menu fields by name. Screen settings changed here are put back with
 * ResetScreenDisplay at the end of the setup test.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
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
            // The fixture's start-up must have settled on PlayerIndex.Two as the controller.
            Assert.Equal(PlayerIndex.Two, game.ControllerPicked);
            Assert.True(game.FirstPlaySetupShown);
            Assert.True(game.MenuAfterSetup);
            Assert.True(game.DemoRan);
        }

        [Fact]
        public void TheScreenSetupMovesAndSizesTheScreenXResetsItAConfirmsAndEndsFirstPlayAndBRestores()
        {
            game.MainMenu();
            // Setting firstPlay brings up the screen setup within 2 steps and stops level updates.
            SaveHandler.saveData.firstPlay = true;
            game.Step(2);
            Assert.True(game.Game.menuHandler.changingDisplay);
            Assert.False(game.Game.levelHandler.Enabled);

            Tilt(-1);
            game.Press(Buttons.DPadRight);
            game.Press(Buttons.DPadDown);
            // From ratio 1 and a zero offset, a stick push up, then right and down, give 1.01 and
            // (10, 10).
            Assert.Equal(1.01f, SaveHandler.saveData.titleSafeRatio, 3);
            Assert.Equal(new Vector2(10, 10), SaveHandler.saveData.titleSafeVector2);
            game.Press(Buttons.X);
            // X puts both back to ratio 1 and a zero offset.
            Assert.Equal(1, SaveHandler.saveData.titleSafeRatio, 3);
            Assert.Equal(Vector2.Zero, SaveHandler.saveData.titleSafeVector2);

            Tilt(1);
            game.Press(Buttons.DPadLeft);
            game.Press(Buttons.A);
            // After the reset, a push down and a left press change the values, and A keeps them,
            // ending firstPlay and giving control back to the level.
            Assert.False(SaveHandler.saveData.firstPlay);
            Assert.False(game.Game.menuHandler.changingDisplay);
            Assert.True(game.Game.levelHandler.Enabled);

            // Options, Resize Screen: B leaves it as it was
            game.Options(0);
            Assert.True(game.Game.menuHandler.changingDisplay);
            game.Press(Buttons.DPadUp);
            Tilt(-1);
            game.Press(Buttons.B);
            // B throws away the up press and the stick push. The ratio 0.99 and offset (−10, 0)
            // left by the first-play setup remain.
            Assert.Equal(0.99f, SaveHandler.saveData.titleSafeRatio, 3);
            Assert.Equal(new Vector2(-10, 0), SaveHandler.saveData.titleSafeVector2);
            Assert.False(game.Game.menuHandler.changingDisplay);
            game.Press(Buttons.B);
            // Restores the default display so that later pixel reads see an unmoved screen.
            game.Game.saveHandler.ResetScreenDisplay();
        }

        // Pushes the left stick up (-1) or down (1) and lets go.
        void Tilt(float y)
        {
            game.Pad.Axis(Pad.LeftY, y);
            game.Step(2);
            game.Pad.Axis(Pad.LeftY, 0);
            game.Step(2);
        }

        [Fact]
        public void UpAndDownMoveTheMainMenuAOpensBGoesBackAndYBringsBackTheTitleUntilAPadPressesStart()
        {
            game.MainMenu();
            object mainMenu = GameFixture.Get(game.Game.menuHandler, "mainMenu");
            game.Press(Buttons.DPadUp);
            // Up from the top leaves the selection at 0.
            Assert.Equal(0, GameFixture.Get(mainMenu, "optionSelected"));
            for (int i = 0; i < 7; i++)
                game.Press(Buttons.DPadDown);
            // Seven down presses stop at option 5. The four up presses that follow reach 1, which
            // survives opening and leaving the lower menu.
            Assert.Equal(5, GameFixture.Get(mainMenu, "optionSelected"));
            for (int i = 0; i < 4; i++)
                game.Press(Buttons.DPadUp);
            game.Press(Buttons.A);
            Assert.True((bool)GameFixture.Get(mainMenu, "onLowerMenu"));
            game.Press(Buttons.B);
            Assert.False((bool)GameFixture.Get(mainMenu, "onLowerMenu"));
            Assert.Equal(1, GameFixture.Get(mainMenu, "optionSelected"));

            game.Press(Buttons.Y);
            Assert.True(LoadScreenHandler.titleScreen);
            Assert.False(game.Game.menuHandler.Enabled);

            // A on pad one does not leave the title; only Start does, and that pad becomes the
            // global controller.
            game.Press(game.Pad1, Buttons.A);
            Assert.True(LoadScreenHandler.titleScreen);

            game.Press(game.Pad1, Buttons.Start);
            Assert.False(LoadScreenHandler.titleScreen);
            Assert.Equal(PlayerIndex.One, Settings.globalController);
            Assert.True(game.Game.menuHandler.Enabled);
        }

        [Fact]
        public void TheMainMenuShowsTheDemoAndThePauseMenuThePausedLevelThroughTheWindowOfItsBackground()
        {
            game.MainMenu();
            // The assertion only needs the pixels at x 100 and x 1000 to differ.
            Assert.NotEqual(Pixel(100, 400), Pixel(1000, 400));

            game.Play(1, Difficulty.Easy);
            // Loading must finish first, so that Start opens the pause menu over a running level.
            Assert.True(game.StepUntil(() => !LoadScreenHandler.loading, 60));
            game.Press(Buttons.Start);
            Assert.True(game.Game.menuHandler.Enabled);
            Assert.NotEqual(Pixel(100, 400), Pixel(1000, 400));
        }

        // A pixel of the last frame drawn, before the screen setup moves and sizes it
        static Color Pixel(int x, int y)
        {
            Color[] pixel = new Color[1];
            ((RenderTarget2D)GameFixture.Get(typeof(FinalRenderHandler), "target")).GetData(0, new Rectangle(x, y, 1, 1), pixel, 0, 1);
            return pixel[0];
        }

        [Fact]
        public void TheDemoBehindTheMenuRunsRightWhateverThePadDoes()
        {
            game.MainMenu();
            float x = game.Player.playerBody.Position.X;
            // Both sticks point opposite ways and Start is held for 40 steps. Even so, the player
            // must gain more than 30 units, fire nothing, and leave both handlers enabled.
            game.Pad.Axis(Pad.LeftX, -1);
            game.Pad.Axis(Pad.RightX, 1);
            game.Pad.Set(Buttons.Start, true);
            game.Step(40);
            game.Pad.Set(Buttons.Start, false);
            game.Pad.Axis(Pad.LeftX, 0);
            game.Pad.Axis(Pad.RightX, 0);
            game.Step(2);
            Assert.True(game.Player.playerBody.Position.X > x + 30);
            Assert.Empty(game.Level.bulletList);
            Assert.True(game.Game.levelHandler.Enabled);
            Assert.True(game.Game.menuHandler.Enabled);
        }
    }
}
