/*
 * Owns the running Level and drives it each frame. It updates the level, counts lives and
 * continues, and decides whether to reload from a checkpoint, advance to the next map, or go back
 * to the menu. A death or a completion sets setupLoad; that same Update turns it into
 * loadingLevel, and the following Update calls LoadLevel, so every load happens one frame after it
 * is requested. levelCount 99 selects the demo map, which skips lives, saving, the HUD and the
 * loading screen. Progress and medals go into SaveHandler.saveData. Draw renders the level into
 * gameArea, composes it with the HUD into wholeArea, then draws that into
 * FinalRenderHandler.Target, either full size or shrunk behind the menu.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace Badass
{
    // This module manages doing all the level update and drawing
    public class LevelHandler : DrawableGameComponent
    {

        public static GamePadState oldGamePadState;

        /// <summary>
        /// Recomputed at the top of every Update as levelCount == 99, so assigning it directly has
        /// no lasting effect.
        /// </summary>
        public bool demoMode;

        /// <summary>
        /// Picks the map name, with values under 10 padded to two digits: 7 gives "map07", 10 gives
        /// "map10" and 99 gives "map99". Normal levels run 1 to 10, MedalStuff treats 50 to 55 as
        /// bonus levels, and 99 is the demo.
        /// </summary>
        public int levelCount;

        Level currentLevel;

        SpriteBatch spriteBatch;

        /// <summary>
        /// Passed to LoadLevel on the deferred load. It is reset to Vector2.Zero on completion, on
        /// running out of lives and on a fresh start from the menu, so only a death with lives left
        /// carries the level's checkpoint into the reload.
        /// </summary>
        Vector2 checkpointLocation;

        /// <summary>
        /// Built the same way as the map name that LoadLevel hands to Level.
        /// </summary>
        string currentLevelName;

        //textures
        RenderTarget2D gameArea;
        /// <summary>
        /// gameArea is camera sized and holds only the level; wholeArea is the full 1280x720 frame
        /// holding the stretched level plus the HUD strip.
        /// </summary>
        RenderTarget2D wholeArea;

        public SpriteFont spriteFont;

        /// <summary>
        /// The level image is stretched to 1280x640, which leaves the bottom 80 pixels of the
        /// 720-high frame for the health HUD.
        /// </summary>
        public static int gameWidth = 1280;
        public static int gameHeight = 640;

        public static int screenWidth = 1280;
        public static int screenHeight = 720;

        /// <summary>
        /// 1152 and 648 are 90% of the 1280x720 screen.
        /// </summary>
        public static int titleSafeWidth = 1152;
        public static int titleSafeHeight = 648;

        public static int tileSize = 32;

        /// <summary>
        /// Can reach -1 after a death; the continue and game-over checks in Update and ExitToMenu
        /// rely on that value.
        /// </summary>
        public int lives;
        /// <summary>
        /// Set from the integer value of Settings.currentDifficulty whenever a game starts from the
        /// menu.
        /// </summary>
        public int continues;
        /// <summary>
        /// Read only when level 10 is completed, to grant the no-select medals.
        /// </summary>
        bool startedFromLevelOne;

        /// <summary>
        /// Set in the frame the load is requested and consumed at the start of the next Update.
        /// </summary>
        bool loadingLevel;

        public bool setupLoad;

        /// <summary>
        /// Set together with setupLoad to reset lives, continues and checkpoint before the first
        /// load of a new game.
        /// </summary>
        public bool loadedFromMenu;

        Texture2D healthBlock;

        /// <summary>
        /// While true, the level image is drawn red instead of tintColor.
        /// </summary>
        public bool tintScreen;
        Color tintColor;

        /// <summary>
        /// Seconds spent in the current freeze. Froze adds to it and clears it once the freeze
        /// ends.
        /// </summary>
        double freezeTimer;

        public LevelHandler(Game game)
            : base(game)
        {
            // White means the level image is drawn untinted.
            tintColor = Color.White;

            

            // Starts in the demo map, so the first LoadContent loads map99 behind the menu.
            levelCount = 99;
            checkpointLocation = Vector2.Zero;

            // Neither target has a depth buffer, and both use the display's surface format.
            gameArea = new RenderTarget2D(game.GraphicsDevice, Level.cameraWidth, Level.cameraHeight, false, game.GraphicsDevice.DisplayMode.Format, DepthFormat.None);
            wholeArea = new RenderTarget2D(game.GraphicsDevice, screenWidth, screenHeight, false, game.GraphicsDevice.DisplayMode.Format, DepthFormat.None);
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {

            spriteBatch = new SpriteBatch(Game.GraphicsDevice);

            spriteFont = Game.Content.Load<SpriteFont>("Fonts/NormalFont");

            healthBlock = Game.Content.Load<Texture2D>("Image/player/healthblock");

            // levelCount is still 99 here, so this loads the demo map and LoadLevel skips the
            // save.
            LoadLevel(Vector2.Zero);

            base.LoadContent();

        }

        public override void Update(GameTime gameTime)
        {

            if (levelCount == 99)
                demoMode = true;
            else demoMode = false;

            

            // Called with false, this only adds this frame's elapsed minutes to the play time. The
            // demo map does not count.
            if (!demoMode) MedalStuff(gameTime, false);

            // Performs the load requested in the previous frame, replacing currentLevel before it
            // is read below.
            if (loadingLevel)
            {
                
                LoadLevel(checkpointLocation);
                
                loadingLevel = false;
            }
            
            // The checkpoint is read from the dying level before any reload replaces it.
            if (currentLevel.player.playerDead)
            {
                checkpointLocation = currentLevel.checkpointLocation;
                
                lives--;

                
                // In the demo map a death always reloads, whatever the lives count.
                if (lives >= 0 || demoMode)
                {
                    
                    setupLoad = true;
                }
                else
                {
                    // Out of lives, so the checkpoint is dropped. A continue restarts the level
                    // with 3 lives; on Easy the continue count is not decremented, so any nonzero
                    // count is never used up. With no continues left, ExitToMenu sees lives == -1
                    // and shows the game-over screen.
                    checkpointLocation = Vector2.Zero;
                    
                    
                    
                    if (continues > 0)
                    {
                        if (Settings.currentDifficulty != Difficulty.Easy)
                            continues--;

                        lives = 3;
                        setupLoad = true;
                    }
                    else {
                        //gameover
                        

                        ExitToMenu();

                    }

                }
                

            }
            else if (currentLevel.levelComplete)
            {

                checkpointLocation = Vector2.Zero;

                // Runs before levelCount++ so the medal records refer to the level just finished.
                MedalStuff(gameTime, true);
                
                
                levelCount++;

                // The reload is deferred one frame, so without clearing the flag the next Update
                // would see the same level still complete and count it twice.
                currentLevel.levelComplete = false;

                // Finishing level 10 makes the count 11, which plays the outro before the menu. A
                // bonus level such as 50 becomes 51 and goes straight back to the menu.
                if (levelCount < 11)
                    setupLoad = true;
                else {
                    if (levelCount == 11)
                    {
                        LoadScreenHandler.outro = true;
                    }
                    ExitToMenu();
                }
                
                
            }
            
            if (setupLoad)
            {
                // Only the first load of a game started from the menu resets lives to 3 and takes
                // continues from the difficulty's enum value.
                if (loadedFromMenu)
                {
                    lives = 3;
                    continues = (int)Settings.currentDifficulty;
                    if (levelCount == 1)
                        startedFromLevelOne = true;
                    else startedFromLevelOne = false;

                    checkpointLocation = Vector2.Zero;
                    
                    loadedFromMenu = false;
                }

                loadingLevel = true;

                // The demo map reloads without raising the loading screen.
                if (levelCount != 99) LoadScreenHandler.loading = true;

                setupLoad = false;
            }

            // While the level is frozen it is not updated; Froze flashes the tint and clears the
            // freeze after 1.25 seconds.
            if (!currentLevel.freeze)
                currentLevel.Update(gameTime);
            else Froze(gameTime);
                
            base.Update(gameTime);
        }

        /// <summary>
        /// Hands control back to the menu. It sets levelCount to 99 and setupLoad, so the next
        /// Update, which still runs because Enabled is untouched, loads the demo map behind the
        /// menu. The game-over screen is flagged only when both lives and continues are used up.
        /// </summary>
        private void ExitToMenu()
        {
            if (continues == 0 && lives == -1)
                LoadScreenHandler.gameOver = true;

            levelCount = 99;

            setupLoad = true;

            ((Badass)Game).menuHandler.gameInProgress = false;


            ((Badass)Game).menuHandler.Enabled = true;
            ((Badass)Game).menuHandler.Visible = true;
            AudioHandler.playImmediately(0);

            
            
            

            // Only drawing is turned off here; Update keeps running, which is what performs the
            // demo reload.
            Visible = false;
        }

        /// <summary>
        /// Stops Update but leaves the component visible, so the paused level is still drawn,
        /// shrunk, behind the menu.
        /// </summary>
        public void Pause()
        {

            Enabled = false;
            ((Badass)Game).menuHandler.Enabled = true;
            ((Badass)Game).menuHandler.Visible = true;
        }

        //demomode uses a static map, testmap. testmap should never play normally
        public void LoadLevel(Vector2 checkpointLocation)
        {

            
            
            // Releases the previous level's content before the new Level loads its own. The null
            // check covers the very first load.
            if(currentLevel != null)
            currentLevel.contentManager.Unload();

            


            currentLevel = new Level(
                this,
                checkpointLocation,
                levelCount < 10 ? "map0" + levelCount : "map" + levelCount);


            currentLevelName = levelCount < 10 ? "map0" + levelCount : "map" + levelCount;

            // The demo map is never saved.
            if(levelCount != 99) SaveHandler.Save();
        }



        /// <summary>
        /// Draws in three passes: the level into gameArea, then gameArea and the HUD into
        /// wholeArea, then wholeArea into the shared final target.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {

            // render the game to the targets
            GraphicsDevice.SetRenderTarget(gameArea);


            // Immediate mode with a translation by the camera X floored to whole pixels, and a
            // fixed 12 pixel downward offset.
            spriteBatch.Begin(SpriteSortMode.Immediate, BlendState.AlphaBlend, null, null, null, null, Matrix.CreateTranslation((int)Math.Floor(currentLevel.cameraX), 12, 0));

            currentLevel.Draw(spriteBatch);
            spriteBatch.End();


            /////////////////////////////////////////////////////////////////////////////////////////////

            GraphicsDevice.SetRenderTarget(wholeArea);

            GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin();

            // A red tintScreen overrides the flashing freeze colour in tintColor.
            spriteBatch.Draw(gameArea, new Rectangle(0, 0, gameWidth, gameHeight), tintScreen ? Color.Red : tintColor);
            // The HUD is hidden in demo mode and while the display is being adjusted.
            if (!demoMode && !((Badass)Game).menuHandler.changingDisplay)
            {
                spriteBatch.DrawString(spriteFont, "Health:", new Vector2(0, gameHeight + 30), Color.White);

                for (int i = 0; i < currentLevel.player.health; i++)
                {
                    // Blocks start at x 70 and sit 40 pixels apart, so health 3 draws at 70, 110
                    // and 150, at y 655.
                    spriteBatch.Draw(healthBlock, new Vector2(70 + 40 * i, gameHeight + 15), Color.White);
                }
            }

            spriteBatch.End();

            //////////////////////////////////////////////////////////////////////////////////////////////

            // draw the target to the screen

            GraphicsDevice.SetRenderTarget(FinalRenderHandler.Target);

            GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin();
            // With the menu up, the frame is scaled by 0.8 to 1024x576 and placed at (256, 144),
            // so it fills the lower-right of the 1280x720 screen.
            if (((Badass)Game).menuHandler.Enabled && !((Badass)Game).menuHandler.changingDisplay)
                spriteBatch.Draw(wholeArea, new Vector2(screenWidth - screenWidth * .8f, screenHeight - screenHeight * .8f), null, Color.White, 0, Vector2.Zero, .8f, SpriteEffects.None, 1f);
            else
            {
                spriteBatch.Draw(wholeArea, new Vector2(0, 0), null, Color.White, 0, Vector2.Zero, 1f, SpriteEffects.None, 0);
                // While the display is being adjusted, red border pieces are drawn at all four
                // corners, offset 20 and 100 pixels in from the right and bottom edges.
                if (((Badass)Game).menuHandler.changingDisplay)
                {
                    //sides
                    spriteBatch.Draw(Game.Content.Load<Texture2D>("Image/etc/borderupdown"), new Vector2(0, 0), null, Color.Red, 0, Vector2.Zero, 1f, SpriteEffects.None, 0);
                    spriteBatch.Draw(Game.Content.Load<Texture2D>("Image/etc/borderleftright"), new Vector2(0, 0), null, Color.Red, 0, Vector2.Zero, 1f, SpriteEffects.None, 0);

                    spriteBatch.Draw(Game.Content.Load<Texture2D>("Image/etc/borderupdown"), new Vector2(screenWidth - 20, 0), null, Color.Red, 0, Vector2.Zero, 1f, SpriteEffects.None, 0);
                    spriteBatch.Draw(Game.Content.Load<Texture2D>("Image/etc/borderleftright"), new Vector2(screenWidth - 100, 0), null, Color.Red, 0, Vector2.Zero, 1f, SpriteEffects.None, 0);

                    spriteBatch.Draw(Game.Content.Load<Texture2D>("Image/etc/borderupdown"), new Vector2(0, screenHeight - 100), null, Color.Red, 0, Vector2.Zero, 1f, SpriteEffects.None, 0);
                    spriteBatch.Draw(Game.Content.Load<Texture2D>("Image/etc/borderleftright"), new Vector2(0, screenHeight - 20), null, Color.Red, 0, Vector2.Zero, 1f, SpriteEffects.None, 0);

                    spriteBatch.Draw(Game.Content.Load<Texture2D>("Image/etc/borderupdown"), new Vector2(screenWidth - 20, screenHeight - 100), null, Color.Red, 0, Vector2.Zero, 1f, SpriteEffects.None, 0);
                    spriteBatch.Draw(Game.Content.Load<Texture2D>("Image/etc/borderleftright"), new Vector2(screenWidth - 100, screenHeight - 20), null, Color.Red, 0, Vector2.Zero, 1f, SpriteEffects.None, 0);
                }

            }
            spriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// With checkLevelComplete false it only accumulates play time. With true, on a completed
        /// level, it records completion difficulty, unlocks and medals in SaveHandler.saveData.
        /// </summary>
        private void MedalStuff(GameTime gameTime, bool checkLevelComplete)
        {
            if (!checkLevelComplete)
                SaveHandler.saveData.timePlayed += gameTime.ElapsedGameTime.TotalMinutes;

            if (currentLevel.levelComplete && checkLevelComplete)
            {

                // Bonus levels 50 to 55 map to indices 0 to 5.
                if (levelCount <= 55 && levelCount >= 50)      //bonus stuff
                {
                    
                    // The stored difficulty is replaced when it is Incomplete or compares greater
                    // than the current one, so the record only moves toward lower enum values.
                    if (SaveHandler.saveData.bonusLevelCompletedOn[levelCount - 50] > Settings.currentDifficulty ||
                          SaveHandler.saveData.bonusLevelCompletedOn[levelCount - 50] == Difficulty.Incomplete)
                    {
                        SaveHandler.saveData.bonusLevelCompletedOn[levelCount - 50] = Settings.currentDifficulty;

                        
                    }

                    // Finishing the last bonus level on Hard unlocks cheats.
                    if (levelCount == 55 && Settings.currentDifficulty == Difficulty.Hard)
                        SaveHandler.saveData.cheatsUnlocked = true;

                }

                if (levelCount < 11)   //normal stuff
                {
                    // Completing level 4 raises mapsUnlocked to at least 5; it never lowers it.
                    if (levelCount + 1 > SaveHandler.saveData.mapsUnlocked)
                        SaveHandler.saveData.mapsUnlocked = levelCount + 1;

                    // Normal levels are indexed directly by levelCount, 1 to 10, using the same
                    // replacement rule as the bonus record.
                    if (SaveHandler.saveData.levelCompletedOn[levelCount] > Settings.currentDifficulty ||
                        SaveHandler.saveData.levelCompletedOn[levelCount] == Difficulty.Incomplete)
                        SaveHandler.saveData.levelCompletedOn[levelCount] = Settings.currentDifficulty;

                }

                if (levelCount == 5)
                    SaveHandler.saveData.level5Completed = true;

                if (levelCount == 10)
                {
                    SaveHandler.saveData.gameCompleted = true;

                    // Only counts when the run began at level 1. The flags cascade, so Hard sets
                    // all three no-select flags and Normal sets the Easy and Normal ones.
                    if (startedFromLevelOne) {


                        if (Settings.currentDifficulty == Difficulty.Easy
                            || Settings.currentDifficulty == Difficulty.Normal
                            || Settings.currentDifficulty == Difficulty.Hard)
                            SaveHandler.saveData.easyNoSelect = true;

                        if (Settings.currentDifficulty == Difficulty.Normal
                            || Settings.currentDifficulty == Difficulty.Hard)
                            SaveHandler.saveData.normalNoSelect = true;

                        if (Settings.currentDifficulty == Difficulty.Hard)
                            SaveHandler.saveData.hardNoSelect = true;

                        // Needs lives still at 3, the value set at game start and at each
                        // continue.
                        if (lives == 3 && Settings.currentDifficulty == Difficulty.Hard)
                            SaveHandler.saveData.noDeathHard = true;
                    } 
                }

            } 
        }//end medal stuff

        /// <summary>
        /// Alternates the tint every 0.25 seconds: light blue from 0, white from 0.25, blue from
        /// 0.5, white from 0.75 and blue from 1.0. At 1.25 seconds it unfreezes the level and
        /// resets the timer and tint.
        /// </summary>
        public void Froze(GameTime gameTime)
        {
            tintColor = Color.LightBlue;
            freezeTimer += gameTime.ElapsedGameTime.TotalSeconds;

            if (freezeTimer >= .25) tintColor = Color.White;
            if (freezeTimer >= .5) tintColor = Color.LightBlue;
            if (freezeTimer >= .75) tintColor = Color.White;
            if (freezeTimer >= 1.0) tintColor = Color.LightBlue;

            if (freezeTimer >= 1.25)
            {
                currentLevel.freeze = false;

                freezeTimer = 0;

                tintColor = Color.White;
            }

        }

    }
}
