/*
 * Checks saving through SaveHandler and the EasyStorage shared save device, by watching for the
 * save file that SaveFile builds under the fixture's SaveFolder. Guide.SimulateTrialMode and
 * SaveHandler.saveData are global and shared across tests on the one game. The bought-game test
 * therefore restores trial mode in finally, and the tests that change jumpButton set it back to A
 * so later tests jump with A.
 */
using System.IO;
using System.Linq;
using EasyStorage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Badass.Tests
{
    [Collection("Game")]
    public class SaveTests
    {
        readonly GameFixture game;

        public SaveTests(GameFixture game)
        {
            this.game = game;
        }

        string SaveFile
        {
            get { return Path.Combine(game.SaveFolder, "EasyStorage", "Run Rectangle! Jump! Shoot!", "RRJS.XML"); }
        }

        [Fact]
        public void XOffersToBuyButNoProfileCanSignInSoTheTrialSavesNothing()
        {
            game.MainMenu();
            game.Press(Buttons.X);
            object mainMenu = GameFixture.Get(game.Game.menuHandler, "mainMenu");
            // X on the main menu opens a lower menu, whose nextMenu is tagged "MessageMenu".
            Assert.True((bool)mainMenu.GetType().GetField("onLowerMenu").GetValue(mainMenu));
            Assert.Equal("MessageMenu", GameFixture.Get(mainMenu.GetType().GetField("nextMenu").GetValue(mainMenu), "Tag"));
            game.Press(Buttons.B);
            Assert.False((bool)mainMenu.GetType().GetField("onLowerMenu").GetValue(mainMenu));

            SaveHandler.Save();
            Assert.True(Guide.IsTrialMode);
            // In trial mode, Save writes no file.
            Assert.False(File.Exists(SaveFile));
        }

        [Fact]
        public void ABoughtGameSavesAtOnceAndItsSettingsComeBackFromTheDisk()
        {
            game.MainMenu();
            try
            {
                Guide.SimulateTrialMode = false;
                game.Step(2);
                // Leaving trial mode writes the file within 2 steps.
                Assert.True(File.Exists(SaveFile));

                SaveHandler.saveData.jumpButton = Buttons.LeftShoulder;
                SaveHandler.Save();
                // The in-memory value is changed to A after saving LeftShoulder. LeftShoulder can
                // then only come back by reading the file.
                SaveHandler.saveData.jumpButton = Buttons.A;
                // Prompting for the device again, then stepping twice, leads the game to read the
                // saved data back over saveData.
                game.Game.Components.OfType<SharedSaveDevice>().Single().PromptForDevice();
                game.Step(2);
                Assert.Equal(Buttons.LeftShoulder, SaveHandler.saveData.jumpButton);
            }
            finally
            {
                Guide.SimulateTrialMode = true;
                SaveHandler.saveData.jumpButton = Buttons.A;
            }
        }

        [Fact]
        public void TheJumpButtonOptionGoesFromAToTheLeftShoulderToTheLeftTriggerAndBackAndThePlayerJumpsWithIt()
        {
            game.Options(1);
            foreach (Buttons next in new[] { Buttons.LeftShoulder, Buttons.LeftTrigger, Buttons.A })
            {
                // Options(1) has already advanced the button once. The loop then expects
                // LeftShoulder, LeftTrigger and A before each press, and the fourth press wraps
                // round to LeftShoulder.
                Assert.Equal(next, SaveHandler.saveData.jumpButton);
                game.Press(Buttons.A);
            }
            Assert.Equal(Buttons.LeftShoulder, SaveHandler.saveData.jumpButton);
            game.Press(Buttons.B);

            game.Play(1, Difficulty.Easy);
            float y = game.Player.playerBody.Position.Y;
            game.Press(Buttons.A);
            game.Step(20);
            // With LeftShoulder set, A no longer jumps, and Y is unchanged after 20 steps.
            Assert.Equal(y, game.Player.playerBody.Position.Y, 0);
            game.Press(Buttons.LeftShoulder);
            game.Step(20);
            Assert.True(game.Player.playerBody.Position.Y < y - 20);
            SaveHandler.saveData.jumpButton = Buttons.A;
        }
    }
}
