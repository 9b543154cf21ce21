/*
 * Checks that leaving the credits screen unlocks medal 11 with a pop-up that clears after 500
 * steps, then turns the pages of the medals menu opened from the main menu. The class is in the
 * xUnit "Game" collection, so it shares one GameFixture, and one running game, with the other
 * classes in that collection, and never runs in parallel with them.
 */
using Badass.Medal;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Badass.Tests
{
    [Collection("Game")]
    public class MedalTests
    {
        readonly GameFixture game;

        public MedalTests(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void ViewingTheCreditsUnlocksTheirMedalWithAPopUpAndTheMedalsMenuTurnsItsThreePages()
        {
            MedalHandler.Medal credits = game.Game.medalHandler.medalList[11];
            Assert.False(credits.Unlocked);

            // Options, Credits, Back
            game.Options(5);
            // Reaching the credits screen does not unlock the medal; only leaving it with B does.
            Assert.False(credits.Unlocked);
            game.Press(Buttons.B);
            Assert.True(credits.Unlocked);
            Assert.True(credits.popup);
            game.Step(500);
            Assert.False(credits.popup);
            game.Press(Buttons.B);

            // Medals
            game.Press(Buttons.DPadUp);
            game.Press(Buttons.A);
            object mainMenu = GameFixture.Get(game.Game.menuHandler, "mainMenu");
            // The medals menu is the main menu's nextMenu, read as a public field through
            // reflection.
            object medals = mainMenu.GetType().GetField("nextMenu").GetValue(mainMenu);
            for (int page = 1; page <= 3; page++)
            {
                game.Press(Buttons.DPadRight);
                // Three right presses expect pages 1, 2 and 2, so a right press on the last page
                // leaves it there.
                Assert.Equal(System.Math.Min(page, 2), GameFixture.Get(medals, "page"));
            }
            game.Press(Buttons.DPadLeft);
            Assert.Equal(1, GameFixture.Get(medals, "page"));
            game.Press(Buttons.B);
            // One B press both puts the page back to 0 and returns the main menu from its lower
            // menu.
            Assert.Equal(0, GameFixture.Get(medals, "page"));
            Assert.False((bool)GameFixture.Get(mainMenu, "onLowerMenu"));
        }
    }
}
