/*
 * Keeps twelve medals as a drawable game component. Every frame, each medal tests its own
 * condition against the saved data. On the first success it unlocks, saves, and shows its image at
 * the top right for five seconds. Medals already earned when the game starts unlock silently,
 * because popups are held back until the save is loaded and the game has begun. Several conditions
 * also set bonus map unlock flags, Initialize builds the list, and LoadContent creates the sprite
 * batch that Draw needs.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Badass.Medal
{
    //for medals, each medal has a supposingly identical structure for popping up. Every medal then has an exclusive condition where the popup is to appear, which is checked independantly
    public class MedalHandler : DrawableGameComponent
    {
        /// <summary>
        /// Subclasses supply only Condition. Unlocking, timing and drawing are shared here.
        /// </summary>
        public abstract class Medal
        {
            public string name;
            public string description;

            /// <summary>
            /// Set to true once and never reset.
            /// </summary>
            bool unlocked;
            public bool Unlocked
            {
                get
                {
                    return unlocked;
                }
            }

            public bool popup;
            double popupTimer;
            /// <summary>
            /// Stays true from construction until an Update finds SaveHandler.loaded and
            /// gameHasStarted both true. While it is true, unlocking shows no popup.
            /// </summary>
            bool firstCheck;

            public Texture2D image;

            public Medal(string name, string description, Texture2D image)
            {
                this.name = name;
                this.description = description;
                this.image = image;
                firstCheck = true;
            }

            public abstract bool Condition();

            public void Update(GameTime gameTime)
            {
                // Condition runs before the unlocked test, so it is evaluated every frame even
                // after unlocking, and any flags it sets are written again each time.
                if (Condition() && !unlocked)
                {
                    unlocked = true;
                    if (!firstCheck)
                        popup = true;
                    // Saves once per unlock, including silent unlocks at startup.
                    SaveHandler.Save();
                }

                if (popup)
                {
                    popupTimer += gameTime.ElapsedGameTime.TotalSeconds;
                    if (popupTimer >= 5)
                    {
                        popup = false;
                        popupTimer = 0;
                    }
                }

                // Checked after the unlock step, so the frame on which both flags first become
                // true still unlocks silently.
                if (SaveHandler.loaded && LoadScreenHandler.gameHasStarted)
                    firstCheck = false;
            }

            public void Draw(SpriteBatch spriteBatch)
            {
                if (popup)
                    if (image != null)
                        spriteBatch.Draw(image, new Vector2(LevelHandler.screenWidth - (image.Width * 3), 0), null, Color.White, 0, Vector2.Zero, 3, SpriteEffects.None, 1);
            }
        }

        private class MedalOneHalfWay : Medal
        {
            public MedalOneHalfWay(Texture2D image)
                : base("Halfway There", "Complete level 5 on any difficulty.", image)
            {
            }

            public override bool Condition()
            {
                // Bonus map flags set by conditions: index 0 for level 5, 1 for game completion, 2
                // for normal no-select, 3 for hard no-select, 4 for 200 kills, and 5 for all bonus
                // maps on hard.
                if (SaveHandler.saveData.level5Completed)
                {
                    SaveHandler.saveData.bonusMapUnlocked[0] = true;
                    return true;
                }
                return false;
            }
        }

        private class MedalTwoGameComplete : Medal
        {
            public MedalTwoGameComplete(Texture2D image)
                : base("Game Complete", "Complete the game on any difficulty.", image)
            {
            }

            public override bool Condition()
            {
                if (SaveHandler.saveData.gameCompleted)
                {
                    SaveHandler.saveData.bonusMapUnlocked[1] = true;
                    return true;
                }
                return false;
            }
        }

        private class MedalThreeEasyNoSelect : Medal
        {
            public MedalThreeEasyNoSelect(Texture2D image)
                : base("Really Easy", "Complete levels 1-10, no gameover, easy or higher.", image)
            {
            }

            public override bool Condition()
            {
                // Only reads the flag; no bonus map is unlocked.
                if (SaveHandler.saveData.easyNoSelect)
                    return true;
                return false;
            }
        }

        private class MedalFourNormalNoSelect : Medal
        {
            public MedalFourNormalNoSelect(Texture2D image)
                : base("Getting There", "Complete levels 1-10, no gameover, normal or higher.", image)
            {
            }

            public override bool Condition()
            {
                if (SaveHandler.saveData.normalNoSelect)
                {
                    SaveHandler.saveData.bonusMapUnlocked[2] = true;
                    return true;
                }
                return false;
            }
        }

        private class MedalFiveHardNoSelect : Medal
        {
            public MedalFiveHardNoSelect(Texture2D image)
                : base("Authentic", "Complete levels 1-10, no gameover, on hard.", image)
            {
            }

            public override bool Condition()
            {
                if (SaveHandler.saveData.hardNoSelect)
                {
                    SaveHandler.saveData.bonusMapUnlocked[3] = true;
                    return true;
                }
                return false;
            }
        }

        private class MedalSixHardNoDeath : Medal
        {
            public MedalSixHardNoDeath(Texture2D image)
                : base("Fin", "Complete levels 1-10, no gameover, on hard, no lives lost.", image)
            {
            }

            public override bool Condition()
            {
                if (SaveHandler.saveData.noDeathHard)
                    return true;
                return false;
            }
        }

        private class MedalSevenBonusHalf : Medal
        {
            public MedalSevenBonusHalf(Texture2D image)
                : base("After Endgame", "Complete bonus maps 1-2.", image)
            {
            }

            public override bool Condition()
            {
                // Any difficulty other than Incomplete counts as completed.
                if (SaveHandler.saveData.bonusLevelCompletedOn[0] != Difficulty.Incomplete && SaveHandler.saveData.bonusLevelCompletedOn[1] != Difficulty.Incomplete)
                    return true;
                return false;
            }
        }

        private class MedalEightBonusFull : Medal
        {
            public MedalEightBonusFull(Texture2D image)
                : base("A Fan", "Complete bonus maps 3-5.", image)
            {
            }

            public override bool Condition()
            {
                if (SaveHandler.saveData.bonusLevelCompletedOn[2] != Difficulty.Incomplete && SaveHandler.saveData.bonusLevelCompletedOn[3] != Difficulty.Incomplete && SaveHandler.saveData.bonusLevelCompletedOn[4] != Difficulty.Incomplete)
                    return true;
                return false;
            }
        }

        private class MedalNineBonusNoDeath : Medal
        {
            public MedalNineBonusNoDeath(Texture2D image)
                : base("Death Has Come", "Complete bonus maps 1-5 on hard.", image)
            {
            }

            public override bool Condition()
            {
                // Needs Hard recorded for all five bonus maps.
                if (SaveHandler.saveData.bonusLevelCompletedOn[0] == Difficulty.Hard && SaveHandler.saveData.bonusLevelCompletedOn[1] == Difficulty.Hard && SaveHandler.saveData.bonusLevelCompletedOn[2] == Difficulty.Hard && SaveHandler.saveData.bonusLevelCompletedOn[3] == Difficulty.Hard && SaveHandler.saveData.bonusLevelCompletedOn[4] == Difficulty.Hard)
                {
                    SaveHandler.saveData.bonusMapUnlocked[5] = true;
                    return true;
                }
                return false;
            }
        }

        private class MedalTenTwoHundredEnemies : Medal
        {
            public MedalTenTwoHundredEnemies(Texture2D image)
                : base("Flying Away", "Defeated two hundred enemies.", image)
            {
            }

            public override bool Condition()
            {
                // Uses >=, so exactly 200 kills is enough.
                if (SaveHandler.saveData.numberOfEnemiesKilled >= 200)
                {
                    SaveHandler.saveData.bonusMapUnlocked[4] = true;
                    return true;
                }
                return false;
            }
        }

        private class MedalElevenHourPlayed : Medal
        {
            public MedalElevenHourPlayed(Texture2D image)
                : base("Liking it", "Play the game for over an hour.", image)
            {
            }

            public override bool Condition()
            {
                // timePlayed is compared with 60 in whatever unit the save data stores.
                if (SaveHandler.saveData.timePlayed >= 60)
                {
                    return true;
                }
                return false;
            }
        }

        private class MedalTwelveCreditsViewed : Medal
        {
            public MedalTwelveCreditsViewed(Texture2D image)
                : base("Who made this?", "View the credits.", image)
            {
            }

            public override bool Condition()
            {
                if (SaveHandler.saveData.creditsViewed)
                    return true;
                return false;
            }
        }

        SpriteBatch spriteBatch;

        /// <summary>
        /// The list order sets the order of updates and draws.
        /// </summary>
        public List<Medal> medalList;

        public MedalHandler(Game game) : base(game)
        {
            medalList = new List<Medal>();
        }

        public override void Update(GameTime gameTime)
        {
            foreach (Medal m in medalList)
                m.Update(gameTime);
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // Uses the batch created in LoadContent, so LoadContent must have run before the first
            // Draw.
            spriteBatch.Begin();
            foreach(Medal m in medalList)
                m.Draw(spriteBatch);
            spriteBatch.End();
            base.Draw(gameTime);
        }

        public override void Initialize()
        {
            // Loads twelve textures and adds one medal for each.
            medalList.Add(new MedalOneHalfWay(Game.Content.Load<Texture2D>("Image/medals/medallvl5")));
            medalList.Add(new MedalTwoGameComplete(Game.Content.Load<Texture2D>("Image/medals/medallvl10")));
            medalList.Add(new MedalThreeEasyNoSelect(Game.Content.Load<Texture2D>("Image/medals/medalpussy")));
            medalList.Add(new MedalFourNormalNoSelect(Game.Content.Load<Texture2D>("Image/medals/medalaverage")));
            medalList.Add(new MedalFiveHardNoSelect(Game.Content.Load<Texture2D>("Image/medals/medalhard")));
            medalList.Add(new MedalSixHardNoDeath(Game.Content.Load<Texture2D>("Image/medals/medalhardcore")));
            medalList.Add(new MedalSevenBonusHalf(Game.Content.Load<Texture2D>("Image/medals/medalbonus")));
            medalList.Add(new MedalEightBonusFull(Game.Content.Load<Texture2D>("Image/medals/medalbonus2")));
            medalList.Add(new MedalNineBonusNoDeath(Game.Content.Load<Texture2D>("Image/medals/medalbonusharder")));
            medalList.Add(new MedalTenTwoHundredEnemies(Game.Content.Load<Texture2D>("Image/medals/medal200dead")));
            medalList.Add(new MedalElevenHourPlayed(Game.Content.Load<Texture2D>("Image/medals/medal60")));
            medalList.Add(new MedalTwelveCreditsViewed(Game.Content.Load<Texture2D>("Image/medals/medalcred")));
            // For a DrawableGameComponent, base.Initialize calls LoadContent, so the sprite batch
            // is created after the list is filled.
            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(Game.GraphicsDevice);
            base.LoadContent();
        }
    }
}
