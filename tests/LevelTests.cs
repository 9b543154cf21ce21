/*
 * Checks how a game flows through levels from the menu: starting play, pausing, losing lives and
 * continues, finishing every level, and level select with bonus levels. Tests move through the
 * menus by pressing buttons on the fixture's pads, and some set save-data flags directly so that a
 * test does not depend on what earlier tests unlocked. Level count 99 is the main menu throughout,
 * so a return to the menu is read from that count.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Badass.Tests
{
    [Collection("Game")]
    public class LevelTests
    {
        readonly GameFixture game;

        public LevelTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void PlayOnEasyLoadsLevelOneBehindALoadingScreenAndReachingItsEndLoadsLevelTwo()
        {
            game.MainMenu();
            // Clears level 1's record, so the Easy record checked at the end can only come from
            // this run.
            SaveHandler.saveData.levelCompletedOn[1] = Difficulty.Incomplete;
            // A, then Up and A, picks Play on Easy, which the difficulty check below confirms.
            game.Press(Buttons.A);
            game.Press(Buttons.DPadUp);
            game.Press(Buttons.A);
            Assert.True(LoadScreenHandler.loading);
            Assert.True(game.StepUntil(() => !LoadScreenHandler.loading, 200));

            Assert.Equal(1, game.Game.levelHandler.levelCount);
            Assert.Equal(Difficulty.Easy, Settings.currentDifficulty);
            // Easy begins with 5 health, 3 lives and 99 continues.
            Assert.Equal(5, game.Player.health);
            Assert.Equal(3, game.Game.levelHandler.lives);
            Assert.Equal(99, game.Game.levelHandler.continues);

            Vector2 end = game.Level.objectList.OfType<EndPointObject>().Single().position;
            // Places the player 40 units left of the end point and walks right into it.
            game.Warp(end.X - 40, 150);
            game.Pad.Set(Buttons.DPadRight, true);
            Assert.True(game.StepUntil(() => game.Level.levelComplete, 200));
            // The single Step below both loads level 2 and adds one frame's time, in minutes, to
            // the time played, checked to nine decimals.
            double played = SaveHandler.saveData.timePlayed;
            game.Step();
            Assert.Equal(2, game.Game.levelHandler.levelCount);
            Assert.Equal(played + game.Game.TargetElapsedTime.TotalMinutes, SaveHandler.saveData.timePlayed, 9);
            game.Pad.Set(Buttons.DPadRight, false);
            game.Step(5);
            Assert.Equal("map02", GameFixture.Get(game.Game.levelHandler, "currentLevelName"));
            Assert.True(SaveHandler.saveData.mapsUnlocked >= 2);
            // Index 1 holds level 1's record.
            Assert.Equal(Difficulty.Easy, SaveHandler.saveData.levelCompletedOn[1]);
        }

        [Fact]
        public void StartPausesAndReturnGoesOnWhileMainMenuEndsTheGame()
        {
            game.Play(1, Difficulty.Normal);
            // Pausing disables the level and enables the menu.
            game.Press(Buttons.Start);
            Assert.False(game.Game.levelHandler.Enabled);
            Assert.True(game.Game.menuHandler.Enabled);

            // A on the first pause entry resumes play. The two extra frames let the switch back
            // take effect.
            game.Press(Buttons.A);
            game.Step(2);
            Assert.True(game.Game.levelHandler.Enabled);
            Assert.False(game.Game.menuHandler.Enabled);

            // Three presses of Down reach the fourth pause entry, and the two A presses lead back
            // to the menu at level 99.
            game.Press(Buttons.Start);
            for (int i = 0; i < 3; i++)
                game.Press(Buttons.DPadDown);
            game.Press(Buttons.A);
            game.Press(Buttons.A);
            Assert.True(game.StepUntil(() => game.Game.levelHandler.levelCount == 99, 20));
            Assert.False(game.Game.menuHandler.gameInProgress);
        }

        [Fact]
        public void LosingEveryLifeSpendsAContinueOnNormalAndWithNoneLeftOnHardShowsGameOverUntilAPressThenTheMenu()
        {
            game.Play(1, Difficulty.Normal);
            // Normal begins with 3 health and 5 continues.
            Assert.Equal(3, game.Player.health);
            Assert.Equal(5, game.Game.levelHandler.continues);
            // With 3 lives, the fourth loss spends a continue: play restarts on level 1 with lives
            // back at 3 and continues down from 5 to 4.
            LoseLives(4);
            Assert.False(LoadScreenHandler.gameOver);
            Assert.Equal(1, game.Game.levelHandler.levelCount);
            Assert.Equal(3, game.Game.levelHandler.lives);
            Assert.Equal(4, game.Game.levelHandler.continues);

            game.Play(1, Difficulty.Hard);
            // Hard begins with 1 health and no continues, so four losses end in game over.
            Assert.Equal(1, game.Player.health);
            Assert.Equal(0, game.Game.levelHandler.continues);
            LoseLives(4);
            Assert.True(LoadScreenHandler.gameOver);
            game.Step(5);
            // While game over shows, the menu stays disabled even though level 99 is already
            // behind it.
            Assert.False(game.Game.menuHandler.Enabled);
            Assert.Equal(99, game.Game.levelHandler.levelCount);

            game.Press(Buttons.A);
            Assert.False(LoadScreenHandler.gameOver);
            Assert.True(game.Game.menuHandler.Enabled);
            Assert.False(game.Game.menuHandler.gameInProgress);
        }

        // Drops the player into the first pit, once a life.
        void LoseLives(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // A death reloads the level, so a new Level object means the life was spent.
                Level level = game.Level;
                game.Warp(game.FirstPitX(), 150);
                // Game over ends the wait too, since on the last life no reload is counted on.
                Assert.True(game.StepUntil(() => game.Level != level || LoadScreenHandler.gameOver, 300));
            }
        }

        [Fact]
        public void CompletingEveryLevelFromLevelOneOnNormalShowsTheEndingThenTheMenuAndEarnsTheNoGameOverMedalsUpToNormal()
        {
            game.Play(1, Difficulty.Normal);
            // Forces levels 1 to 9 complete in turn, waiting each time for the next level to
            // finish loading.
            for (int level = 2; level <= 10; level++)
            {
                game.Level.levelComplete = true;
                Assert.True(game.StepUntil(() => game.Game.levelHandler.levelCount == level &&
                    !(bool)GameFixture.Get(game.Game.levelHandler, "loadingLevel"), 20));
            }
            // Completing level 10 shows the outro.
            game.Level.levelComplete = true;
            Assert.True(game.StepUntil(() => LoadScreenHandler.outro, 10));
            Assert.True(SaveHandler.saveData.gameCompleted);
            // Finishing on Normal sets the Easy and Normal no-select flags but not the Hard flag.
            Assert.True(SaveHandler.saveData.easyNoSelect && SaveHandler.saveData.normalNoSelect);
            Assert.False(SaveHandler.saveData.hardNoSelect);
            Assert.True(game.Game.medalHandler.medalList[3].Unlocked);
            Assert.True(SaveHandler.saveData.bonusMapUnlocked[2]);
            // Twenty frames later the outro is still up, because it waits for a press.
            game.Step(20);
            Assert.True(LoadScreenHandler.outro);

            game.Press(Buttons.Start);
            Assert.False(LoadScreenHandler.outro);
            Assert.True(game.Game.menuHandler.Enabled);
        }

        [Fact]
        public void LevelSelectOffersOnlyUnlockedLevelsAndHalfwayMedalUnlocksTheFirstBonusLevelAndBonusLevelsOnHardTheLast()
        {
            game.MainMenu();
            // Sets up a locked state: only map 1 unlocked, level 5 not completed and bonus level 1
            // locked.
            SaveHandler.saveData.mapsUnlocked = 1;
            SaveHandler.saveData.level5Completed = false;
            SaveHandler.saveData.bonusMapUnlocked[0] = false;

            // Level Select, Level 2: locked, so A stays on the list
            game.Press(Buttons.DPadDown);
            game.Press(Buttons.A);
            game.Press(Buttons.DPadDown);
            game.Press(Buttons.A);
            game.Step(5);
            // Still on the menu at 99 with no game in progress, so the locked level did not load.
            Assert.Equal(99, game.Game.levelHandler.levelCount);
            Assert.False(game.Game.menuHandler.gameInProgress);

            game.Press(Buttons.B);
            // The game derives the bonus unlock from this flag during the next frames.
            SaveHandler.saveData.level5Completed = true;
            game.Step(2);
            Assert.True(SaveHandler.saveData.bonusMapUnlocked[0]);

            // Bonus Levels, Bonus Level 1, Easy
            game.Press(Buttons.DPadDown);
            game.Press(Buttons.A);
            game.Press(Buttons.A);
            game.Press(Buttons.DPadUp);
            game.Press(Buttons.A);
            // Bonus level 1 loads as level 50, from map50.
            Assert.True(game.StepUntil(() => game.Game.levelHandler.levelCount == 50 && !LoadScreenHandler.loading, 200));
            Assert.Equal("map50", GameFixture.Get(game.Game.levelHandler, "currentLevelName"));

            // a bonus level ends back on the menu, with its difficulty recorded
            game.Level.levelComplete = true;
            Assert.True(game.StepUntil(() => game.Game.levelHandler.levelCount == 99, 20));
            // Index 0 is bonus level 1.
            Assert.Equal(Difficulty.Easy, SaveHandler.saveData.bonusLevelCompletedOn[0]);
            Assert.True(game.Game.menuHandler.Enabled);

            // bonus levels 1-5 on hard earn "Death Has Come", which unlocks bonus level 6
            for (int i = 0; i < 5; i++)
                SaveHandler.saveData.bonusLevelCompletedOn[i] = Difficulty.Hard;
            // Two frames let the game notice all five Hard records and award the medal.
            game.Step(2);
            Assert.True(game.Game.medalHandler.medalList[8].Unlocked);
            Assert.True(SaveHandler.saveData.bonusMapUnlocked[5]);
        }
    }
}
