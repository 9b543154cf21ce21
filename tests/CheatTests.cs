/*
 * Checks how cheats unlock and switch on, both from the Options entry and from a button code
 * entered in play. Both tests clear cheats and cheatsUnlocked in finally, because the save data is
 * static and every later test in the collection shares it.
 */
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Badass.Tests
{
    [Collection("Game")]
    public class CheatTests
    {
        readonly GameFixture game;

        public CheatTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void TheCheatsOptionIsLockedUntilBonusLevelSixIsBeatenOnHard()
        {
            try
            {
                // Forces the locked state, so the toggle below has to do nothing.
                SaveHandler.saveData.cheatsUnlocked = false;
                ToggleCheats();
                Assert.False(SaveHandler.saveData.cheats);

                // Level 55 on Hard is the run that should set cheatsUnlocked.
                game.Play(55, Difficulty.Hard);
                game.Level.levelComplete = true;
                // Finishing a bonus level returns to the main menu, which is level count 99.
                Assert.True(game.StepUntil(() => game.Game.levelHandler.levelCount == 99, 20));
                Assert.True(SaveHandler.saveData.cheatsUnlocked);
                ToggleCheats();
                Assert.True(SaveHandler.saveData.cheats);
            }
            finally
            {
                SaveHandler.saveData.cheats = SaveHandler.saveData.cheatsUnlocked = false;
            }
        }

        [Fact]
        public void TheCodeTurnsCheatsOnForGodModeOnLavaFlyingAndHoldingRightTriggerToSkipTheLevel()
        {
            try
            {
                game.Play(1, Difficulty.Easy);
                // Eight presses in this order form the code. The check inside the loop proves
                // cheats stay off until the last press.
                foreach (Buttons button in new[] { Buttons.LeftShoulder, Buttons.RightShoulder, Buttons.Y, Buttons.X,
                    Buttons.B, Buttons.A, Buttons.LeftTrigger, Buttons.RightTrigger })
                {
                    Assert.False(SaveHandler.saveData.cheats);
                    game.Press(button);
                }
                Assert.True(SaveHandler.saveData.cheats && SaveHandler.saveData.cheatsUnlocked);

                // With cheats on, a press of the right stick toggles god mode.
                game.Press(Buttons.RightStick);
                Assert.True(game.Player.godMode);
                NegativeTile lava = game.FindTile<NegativeTile>();
                // Places the player 40 units above the lava tile to drop onto it. Sixty frames
                // there without dying show that god mode holds.
                game.Warp(lava.position.X, lava.position.Y - 40);
                game.Step(60);
                Assert.False(game.Player.playerDying);
                // The second press turns god mode off, so the lava should kill within ten frames.
                game.Press(Buttons.RightStick);
                Assert.True(game.StepUntil(() => game.Player.playerDying, 10));

                game.Play(1, Difficulty.Easy);
                float x = game.Player.playerBody.Position.X;
                // Twenty frames of right shoulder should move the player exactly 100 units right,
                // checked to the nearest whole unit.
                game.Hold(Buttons.RightShoulder, 20);
                Assert.Equal(x + 100, game.Player.playerBody.Position.X, 0);

                // Holding the right trigger 210 frames should skip to level 2.
                game.Hold(Buttons.RightTrigger, 210);
                Assert.True(game.StepUntil(() => game.Game.levelHandler.levelCount == 2, 20));
            }
            finally
            {
                SaveHandler.saveData.cheats = SaveHandler.saveData.cheatsUnlocked = false;
            }
        }

        // Options, Toggle Cheats
        void ToggleCheats()
        {
            // Option 4 is the toggle; B then leaves the Options menu.
            game.Options(4);
            game.Press(Buttons.B);
        }
    }
}
