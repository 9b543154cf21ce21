/*
 * Runs the game's gamepad menus as an XNA DrawableGameComponent: Initialize builds a graph of
 * nested Menu objects once, and each menu holds Option entries that act when chosen. Each frame,
 * Update first handles any pending request flags, then updates one root menu: the first-play
 * resize screen, the main menu or the pause menu. The root forwards Update and Draw down its chain
 * of open submenus, so only the deepest one reads input. Options talk back only through shared
 * state: flags on this handler, fields of SaveHandler.saveData, and a static previous pad state
 * that every menu uses to detect new presses and that is handed to LevelHandler. Initialize must
 * run before Update, and LoadContent before Draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

namespace Badass
{
    /// <summary>
    /// Owns the three root menus and the request flags that options set to load a level or resume
    /// play; every handoff casts Game to Badass to reach levelHandler.
    /// </summary>
    public class MenuHandler : DrawableGameComponent
    {
        #region Variables
        /// <summary>
        /// Root shown while no game is in progress; built in Initialize.
        /// </summary>
        Menu mainMenu;
        /// <summary>
        /// Root shown while a game is in progress.
        /// </summary>
        Menu pauseMenu;
        /// <summary>
        /// Screen-resize menu, shown directly as a root while saveData.firstPlay is set and also
        /// reachable as a child of the options menu.
        /// </summary>
        Menu displayChangeMenu;
        /// <summary>
        /// Set when a level is chosen and cleared by Proceed to Main Menu; it picks the pause root
        /// over the main root and decides whether a level load hides this component.
        /// </summary>
        public bool gameInProgress = false;
        /// <summary>
        /// Request set by the Return option or by B on the pause root; Update consumes and clears
        /// it on the next frame.
        /// </summary>
        public bool returnToGame = false;
        /// <summary>
        /// LoadLevel and LevelToLoad form one request, set by LoadLevelOption and
        /// ReturnToMainMenuOption; Update copies LevelToLoad into levelHandler.levelCount and then
        /// clears LoadLevel, so each load is issued once.
        /// </summary>
        public bool LoadLevel = false;
        public int LevelToLoad = 0;
        /// <summary>
        /// Set while ScreenSizeMenu holds control; cleared when that menu is left with A or B.
        /// </summary>
        public bool changingDisplay = false;
        SpriteBatch spriteBatch;
        SpriteFont spriteFont;
        SpriteFont bigSpriteFont;
        /// <summary>
        /// Pad state from the last frame a menu read input. A button acts only on the frame it goes
        /// down relative to this value. It is static so all menus share one previous state.
        /// </summary>
        public static GamePadState oldGamePadState;
        #endregion
        #region Initialization
        public MenuHandler(Game game) : base(game) { }
        /// <summary>
        /// Pending requests are handled before any menu input, and a level load wins over a return.
        /// Only when neither is pending does one root get updated, in priority order: first-play
        /// resize menu, then main menu when no game runs, else pause menu.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Example: choosing Level 3 on Normal sets LevelToLoad 3, LoadLevel and
            // gameInProgress; on the next frame levelHandler gets levelCount 3 and setupLoad, and
            // this component disables and hides itself.
            if (LoadLevel)
            {
                ((Badass)Game).levelHandler.Enabled = true;
                ((Badass)Game).levelHandler.levelCount = LevelToLoad;
                ((Badass)Game).levelHandler.setupLoad = true;
                ((Badass)Game).levelHandler.loadedFromMenu = true;
                // Proceed to Main Menu reaches here with gameInProgress already false, so the menu
                // stays enabled and visible as the main menu while levelHandler takes LevelToLoad.
                if (gameInProgress)
                {
                    Enabled = false;
                    Visible = false;
                }
                // Passes on the pad state the menu last read, so LevelHandler compares against the
                // same previous frame.
                LevelHandler.oldGamePadState = oldGamePadState;
                LoadLevel = false;
                ((Badass)Game).levelHandler.Visible = false;
            }
            else if (returnToGame)
            {
                ((Badass)Game).levelHandler.Enabled = true;
                // Disabled and hidden so only the level handler runs; both paths that set
                // returnToGame have already collapsed the pause stack with ReturnToTop.
                Enabled = false;
                Visible = false;
                LevelHandler.oldGamePadState = oldGamePadState;
                returnToGame = false;
            }
            else if (SaveHandler.saveData.firstPlay)
            {
                // Until the first resize is confirmed or ignored, the resize menu replaces both
                // the main menu and the pause menu.
                displayChangeMenu.Update(gameTime);
            }
            else if (!gameInProgress)
            {
                mainMenu.Update(gameTime);
            }
            else
            {
                pauseMenu.Update(gameTime);
            }
            
            base.Update(gameTime);
        }

        /// <summary>
        /// Draws only the active root, which in turn draws only its deepest open submenu; the
        /// choice of root matches Update without the request branches.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // When FinalRenderHandler has not set its target this frame, the menu binds
            // FinalRenderHandler.Target itself and clears it to black before drawing.
            if (!FinalRenderHandler.renderSet)
            {
                Game.GraphicsDevice.SetRenderTarget(FinalRenderHandler.Target);
                Game.GraphicsDevice.Clear(Color.Black);
            }
            // One Begin/End pair wraps the whole chain, so Menu.Draw and the DrawHelper overrides
            // only issue draw calls and never begin a batch of their own.
            spriteBatch.Begin();

            if (SaveHandler.saveData.firstPlay)
            {
                displayChangeMenu.Draw(spriteBatch, spriteFont);
            }
            else if (!gameInProgress)
            {
                mainMenu.Draw(spriteBatch, spriteFont);
            }
            else
            {
                pauseMenu.Draw(spriteBatch, spriteFont);
            }
            
            spriteBatch.End();

            base.Draw(gameTime);
        }

        /// <summary>
        /// Builds the full menu graph once. A child menu gets its previousMenu only when a
        /// LoadMenuOption opens it, so menus reachable from two parents (medals, options) return to
        /// whichever parent opened them.
        /// </summary>
        public override void Initialize()
        {
            mainMenu = new Menu(this);
            // The main menu also shows the current jump button next to the control hints added
            // below.
            mainMenu.displayJumpText = true;
            mainMenu.AddText("Y - Return to the Start Screen (Change Controller)", new Vector2(10, 680));
            mainMenu.AddText("Left Stick / DPad - Run", new Vector2(920, 25));
            mainMenu.AddText("Right Stick - Shoot", new Vector2(920, 75));
            mainMenu.AddText("<-- How to Play", new Vector2(1120, 50));
            #region Level Setup
            // A single difficulty menu is shared by every level entry. Its default index 1
            // highlights Normal, and LoadDifficultyMenuOption refills it with the chosen level
            // each time it opens it.
            Menu difficultyMenu = new Menu(this, 1);
            // The non-"NULL" dialog text makes this entry skip all lock checks, so Play is never
            // locked and always starts level 1.
            mainMenu.AddOption(new LoadDifficultyMenuOption("Play", mainMenu, "Start from the beginning.", difficultyMenu, 1));

            Menu levelSelectMenu = new Menu(this);
            mainMenu.AddOption(new LoadMenuOption("Level Select", mainMenu, "Select a level.", levelSelectMenu));

            // Ten entries for levels 1 through 10. Each passes "NULL" dialog text, so it stays
            // locked until saveData.mapsUnlocked reaches its level; for example, Level 4 opens at
            // mapsUnlocked 4.
            for (int i = 0; i <= 9; i++)
            {
                levelSelectMenu.AddOption(new LoadDifficultyMenuOption("Level " + (i + 1), levelSelectMenu, "NULL", difficultyMenu, (i + 1)));
            }

            // Back is added last in each submenu so it sits at the bottom; here it is index 10.
            levelSelectMenu.AddOption(new BackOption(levelSelectMenu));
            #endregion
            #region Bonus Setup
            Menu bonusMapMenu = new Menu(this);
            mainMenu.AddOption(new LoadMenuOption("Bonus Levels", mainMenu, "Unlockable bonus levels.", bonusMapMenu));

            // Six bonus entries numbered from 50: Bonus Level 1 loads level 50 and Bonus Level 6
            // loads 55. BonusMapLoadOption indexes bonusMapUnlocked with the level minus 50.
            for (int i = 0; i < 6; i++)
            {
                bonusMapMenu.AddOption(new BonusMapLoadOption("Bonus Level " + (i + 1), bonusMapMenu, i + 50, difficultyMenu));
            }

            bonusMapMenu.AddOption(new BackOption(bonusMapMenu));
            #endregion
            #region Medal Setup
            // The medal menu is shared by the main menu and the pause menu.
            Menu medalMenu = new MedalStatisticsMenu(mainMenu, this);
            mainMenu.AddOption(new LoadMenuOption("Medals", mainMenu, "Statistics and unlockable medals!", medalMenu));
            medalMenu.AddOption(new BackOption(medalMenu));
            #endregion
            #region Options Setup
            Menu optionsMenu = new Menu(this);
            // Kept in a field because Update and Draw show it directly on first play;
            // disableBackground stops Menu.Draw from drawing the menu background texture behind
            // it.
            displayChangeMenu = new ScreenSizeMenu(optionsMenu, this);
            displayChangeMenu.disableBackground = true;
            optionsMenu.Tag = "OptionsMenu";

            // The credits screen carries only a Back option and is opened from the options menu.
            Menu creditMenu = new CreditMenu(optionsMenu, this);
            creditMenu.AddOption(new BackOption(creditMenu));

            mainMenu.AddOption(new LoadMenuOption("Options", mainMenu, "Configure options.", optionsMenu));
            optionsMenu.AddOption(new LoadMenuOption("Resize Screen", optionsMenu, "Adjust game screen size to fit your TV.", displayChangeMenu));
            optionsMenu.AddOption(new ToggleJumpOption(optionsMenu));
            optionsMenu.AddOption(new ToggleMusicOption(optionsMenu));
            optionsMenu.AddOption(new ToggleSoundEffectsOption(optionsMenu));
            optionsMenu.AddOption(new ToggleCheatsOption(optionsMenu));
            optionsMenu.AddOption(new LoadMenuOption("Credits", optionsMenu, "See who made this!", creditMenu));
            optionsMenu.AddOption(new BackOption(optionsMenu));
            #endregion
            #region Pause Setup

            // Confirmation step before abandoning a game. Default index 0 highlights Proceed to
            // Main Menu, and the menu name is drawn as its title.
            Menu confirmMenu = new Menu(this, 0, "Are you sure?");
            confirmMenu.AddOption(new ReturnToMainMenuOption(confirmMenu));
            confirmMenu.AddOption(new BackOption(confirmMenu));

            // The pause root has no previousMenu, so B here resumes the game through
            // Menu.GoToPreviousMenu.
            pauseMenu = new Menu(this);
            pauseMenu.AddOption(new ReturnToGameOption(pauseMenu));
            pauseMenu.AddOption(new LoadMenuOption("Medals", pauseMenu, "Statistics and unlockable medals!", medalMenu));
            pauseMenu.AddOption(new LoadMenuOption("Options", pauseMenu, "Configure options.", optionsMenu));
            pauseMenu.AddOption(new LoadMenuOption("Main Menu", pauseMenu, "Return to the main menu.", confirmMenu));
            #endregion

            // Added after the other entries so Exit Game is the last main menu option, at index 5.
            mainMenu.AddOption(new ReturnToDashboardOption(mainMenu));

            base.Initialize();
        }

        /// <summary>
        /// bigSpriteFont is reached only by nested menus through their handler reference; the
        /// normal font is passed down through every Draw call instead.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(Game.GraphicsDevice);
            spriteFont = Game.Content.Load<SpriteFont>("Fonts/NormalFont");
            bigSpriteFont = Game.Content.Load<SpriteFont>("Fonts/BigFont");

            base.LoadContent();
        }
        #endregion
        #region Classes and Options
        /// <summary>
        /// One screen of options plus static text. Menus link into a stack through previousMenu and
        /// nextMenu. While onLowerMenu is true, a menu forwards Update and Draw to nextMenu instead
        /// of acting itself, so only the deepest menu takes input and is drawn.
        /// </summary>
        private class Menu
        {
            #region Variables
            /// <summary>
            /// "NULL" means no title is drawn.
            /// </summary>
            private string menuName;
            /// <summary>
            /// Parent menu, set by LoadMenuOption when this menu opens or directly by MessageMenu;
            /// null marks a root.
            /// </summary>
            public Menu previousMenu;
            public Menu nextMenu;
            public MenuHandler handler;
            /// <summary>
            /// True while a child menu is open; cleared by the child's GoToPreviousMenu or by
            /// ReturnToTop.
            /// </summary>
            public bool onLowerMenu = false;
            /// <summary>
            /// Index of the highlighted option, kept within 0..numberOfOptions by Input.
            /// </summary>
            public int optionSelected;
            /// <summary>
            /// Holds the highest valid option index, not the count: AddOption increments it only
            /// from the second option on, so 4 options give 3, and an empty menu keeps 0.
            /// </summary>
            protected int numberOfOptions;
            List<Option> optionList;
            /// <summary>
            /// textList and textVector2List are parallel lists filled by AddText; entry i of each
            /// gives one string and its position.
            /// </summary>
            List<string> textList;
            List<Vector2> textVector2List;
            /// <summary>
            /// Latched by Input when A goes down and consumed in Update after Input returns, so the
            /// action uses the already-clamped index.
            /// </summary>
            bool optionIsSelected = false;
            protected bool disableUpDownSounds = false;
            protected bool disableSounds = false;
            /// <summary>
            /// Index restored when the menu is left or collapsed.
            /// </summary>
            public int defaultOption;
            public bool displayJumpText = false;
            public bool disableBackground = false;
            /// <summary>
            /// Picks which axis InputAudio listens to for move sounds: up/down when true,
            /// left/right when false.
            /// </summary>
            protected bool upDownMenu = true;
            /// <summary>
            /// Compared with "MessageMenu" in Input to keep X from opening the marketplace from
            /// inside a message box.
            /// </summary>
            public string Tag;
            /// <summary>
            /// Hides the trial purchase prompt in DrawHelper.
            /// </summary>
            public bool disableNag = false;
            #endregion
            #region Initialization
            public Menu(MenuHandler handler) : this(handler, 0) { }
            public Menu(MenuHandler handler, int defaultOption) : this(handler, defaultOption, "NULL") { }
            public Menu(MenuHandler handler, int defaultOption, string menuName)
            {
                this.handler = handler;
                optionList = new List<Option>();
                numberOfOptions = 0;
                this.defaultOption = defaultOption;
                this.menuName = menuName;

                // Starts on the default option, for example index 1 for the difficulty menu.
                optionSelected = this.defaultOption;

                textList = new List<string>();
                textVector2List = new List<Vector2>();
            }
            #endregion
            #region Update and Draw
            /// <summary>
            /// Every option is updated each frame, even while a child is open, so locked states and
            /// toggle texts are current when the player backs out.
            /// </summary>
            public virtual void Update(GameTime gameTime)
            {
                foreach (Option option in optionList)
                {
                    option.Update(gameTime);
                }
                if (!onLowerMenu)
                {
                    // InputAudio must run before Input, because Input overwrites
                    // MenuHandler.oldGamePadState. If the calls were swapped, InputAudio would
                    // compare the new state with itself and never play a sound.
                    if (!disableSounds)
                        InputAudio(GamePad.GetState(Settings.globalController), MenuHandler.oldGamePadState);
                    Input(GamePad.GetState(Settings.globalController), MenuHandler.oldGamePadState);
                    // The Count check covers an empty menu, where the clamped index 0 would be out
                    // of range; a locked option is ignored here even though InputAudio has already
                    // played the select sound.
                    if (optionIsSelected && optionList.Count > 0)
                    {
                        if (!optionList[optionSelected].locked)
                            optionList[optionSelected].DoSomething();
                        optionIsSelected = false;
                    }
                }
                else
                {
                    // Forwards to the open child, which may in turn forward further down.
                    nextMenu.Update(gameTime);
                }
            }

            public void Draw(SpriteBatch spriteBatch, SpriteFont spriteFont)
            {
                if (!onLowerMenu)
                {
                    // ContentManager caches assets by name, so loading the background every frame
                    // returns the same texture after the first call.
                    if(!disableBackground)
                        spriteBatch.Draw(handler.Game.Content.Load<Texture2D>("Image/etc/menuBackground"), new Vector2(0, 0), Color.White);
                    DrawHelper(spriteBatch, spriteFont);
                }
                else
                {
                    nextMenu.Draw(spriteBatch, spriteFont);
                }
            }
            #endregion
            #region Setup Methods
            public void AddText(string text, Vector2 vector2)
            {
                textList.Add(text);
                textVector2List.Add(vector2);
            }

            /// <summary>
            /// Options are drawn and selected in the order they are added.
            /// </summary>
            public void AddOption(Option option)
            {
                optionList.Add(option);
                if (optionList.Count > 1)
                    numberOfOptions++;
            }

            /// <summary>
            /// Replaces the list rather than clearing it; the shared difficulty menu calls this
            /// before each refill.
            /// </summary>
            public void RemoveAllOptions()
            {
                optionList = new List<Option>();
                numberOfOptions = 0;
            }

            /// <summary>
            /// Collapses the whole stack back to the root. It resets the selection to the default,
            /// then walks up previousMenu, clearing each parent's onLowerMenu and resetting its
            /// selection the same way. Every call passes the menu itself as the argument. Example:
            /// with pause, options and credits open, calling it on credits clears the flag on
            /// options and on pause.
            /// </summary>
            public void ReturnToTop(Menu menu)
            {
                menu.optionSelected = defaultOption;
                if (previousMenu != null)
                {
                    menu.previousMenu.onLowerMenu = false;
                    menu.previousMenu.ReturnToTop(previousMenu);
                }
            }

            /// <summary>
            /// Leaving a child only clears the parent's onLowerMenu; the parent keeps its own
            /// selection and nextMenu. On the pause root it collapses the stack and requests a
            /// return to the game. On the main root with no game running, nothing happens.
            /// </summary>
            public virtual void GoToPreviousMenu()
            {
                if (previousMenu != null)
                {
                    optionSelected = defaultOption;
                    previousMenu.onLowerMenu = false;
                }
                else if (handler.gameInProgress)
                {
                    ReturnToTop(this);
                    handler.returnToGame = true;
                }
            }
            #endregion
            #region Display/Input Methods
            /// <summary>
            /// Default layout for a plain menu; subclasses override it to draw their own screens
            /// and reuse DrawOptions with an offset.
            /// </summary>
            protected virtual void DrawHelper(SpriteBatch spriteBatch, SpriteFont spriteFont)
            {
                DrawOptions(spriteBatch, spriteFont, Vector2.Zero);
                if (menuName != "NULL")
                    spriteBatch.DrawString(spriteFont, menuName, new Vector2(0, 25), Color.White);
                for (int i = 0; i < textList.Count; i++)
                {
                    spriteBatch.DrawString(spriteFont, textList[i], textVector2List[i], Color.White);
                }
                if (displayJumpText)
                {
                    // Drawn 180 pixels in from LevelHandler.titleSafeWidth at y 50 and follows the
                    // current saveData.jumpButton.
                    spriteBatch.DrawString(spriteFont, SaveHandler.saveData.jumpButton + " - Jump", new Vector2(LevelHandler.titleSafeWidth - 180, 50), Color.White);
                }

                // Guide.IsTrialMode is the XNA trial flag; the prompt matches the X handling in
                // Input.
                if (Guide.IsTrialMode && !disableNag)
                    spriteBatch.DrawString(spriteFont, "Press X to buy this game!\n" +
                    "Purchasing will enable saving of settings/medals/unlockables.", new Vector2(500, LevelHandler.titleSafeHeight - 30), Color.White);
            }

            /// <summary>
            /// Lists options in a column at x = position.X + 50, starting 72 pixels down and 50
            /// pixels apart; with a zero offset the third option (i = 2) lands at y 172. The
            /// highlight wins over locked gray, so a selected locked option still shows yellow.
            /// </summary>
            protected void DrawOptions(SpriteBatch spriteBatch, SpriteFont spriteFont, Vector2 position)
            {
                for (int i = 0; i < optionList.Count; i++)
                {
                    spriteBatch.DrawString(spriteFont, optionList[i].OptionText,
                        new Vector2(position.X + 50, position.Y + 72 + 50 * i),
                        i == optionSelected ? Color.Yellow : optionList[i].locked ? Color.Gray : Color.White);
                    // The selected option's dialog text is drawn 300 pixels right of position
                    // unless it is the "NULL" marker.
                    if(optionList[optionSelected].OptionDialogText != "NULL")
                    spriteBatch.DrawString(spriteFont, optionList[optionSelected].OptionDialogText, new Vector2(position.X + 300, position.Y + 72), Color.White);
                }
            }

            /// <summary>
            /// Uses edge detection: a button acts only when it is down now and up in
            /// oldGamePadState. Down/Up move the highlight by one, A latches a selection, B goes
            /// back, and Y on a root collapses the stack and sets LoadScreenHandler.titleScreen. A,
            /// B and Y are exclusive within a frame, with A taking priority.
            /// </summary>
            public virtual void Input(GamePadState gamePadState, GamePadState oldGamePadState)
            {
                if ((gamePadState.IsButtonDown(Buttons.DPadDown) && !oldGamePadState.IsButtonDown(Buttons.DPadDown)) 
                    || (gamePadState.IsButtonDown(Buttons.LeftThumbstickDown) && !oldGamePadState.IsButtonDown(Buttons.LeftThumbstickDown)))
                    optionSelected++;
                if ((gamePadState.IsButtonDown(Buttons.DPadUp) && !oldGamePadState.IsButtonDown(Buttons.DPadUp))
                    || (gamePadState.IsButtonDown(Buttons.LeftThumbstickUp) && !oldGamePadState.IsButtonDown(Buttons.LeftThumbstickUp)))
                    optionSelected--;
                if (gamePadState.IsButtonDown(Buttons.A) && !oldGamePadState.IsButtonDown(Buttons.A))
                    optionIsSelected = true;

                else if (gamePadState.IsButtonDown(Buttons.B) && !oldGamePadState.IsButtonDown(Buttons.B))
                    GoToPreviousMenu();

                else if (gamePadState.IsButtonDown(Buttons.Y) && !oldGamePadState.IsButtonDown(Buttons.Y))
                    if (previousMenu == null)
                    {
                        ReturnToTop(this);
                        LoadScreenHandler.titleScreen = true;
                    }

                // Clamps after moving, with no wrap-around: on a 6-option menu (numberOfOptions
                // 5), pressing Down at index 5 gives 6, which is pulled back to 5.
                if (optionSelected > numberOfOptions) optionSelected = numberOfOptions;
                if (optionSelected < 0) optionSelected = 0;

                // X opens the marketplace for the global controller. If Guide.ShowMarketplace
                // throws, a MessageMenu is pushed as this menu's child instead.
                if (gamePadState.IsButtonDown(Buttons.X) && !oldGamePadState.IsButtonDown(Buttons.X))
                    if(Tag != "MessageMenu")
                        try
                        {
                            Guide.ShowMarketplace(Settings.globalController);
                        }
                        catch
                        {
                            // MessageMenu sets its own previousMenu to this menu, because it is
                            // opened without a LoadMenuOption.
                            nextMenu = new MessageMenu(this, handler, "    Please sign into a proper\n       profile to purchase!", new Vector2(300, 60));
                            onLowerMenu = true;
                        }
                        
                // Saved last, after all comparisons, so the next frame sees this frame as the
                // previous one.
                MenuHandler.oldGamePadState = gamePadState;
            }

            /// <summary>
            /// Plays feedback sounds for the same edge tests Input uses, without changing any
            /// state. disableUpDownSounds mutes only movement sounds; select and back sounds still
            /// play.
            /// </summary>
            private void InputAudio(GamePadState gamePadState, GamePadState oldGamePadState)
            {
                if(!disableUpDownSounds)
                {
                    if (upDownMenu)
                    {
                        if ((gamePadState.IsButtonDown(Buttons.DPadDown) && !oldGamePadState.IsButtonDown(Buttons.DPadDown))
                            || (gamePadState.IsButtonDown(Buttons.LeftThumbstickDown) && !oldGamePadState.IsButtonDown(Buttons.LeftThumbstickDown)))
                            AudioHandler.playSoundEffect("menuUp");
                        if ((gamePadState.IsButtonDown(Buttons.DPadUp) && !oldGamePadState.IsButtonDown(Buttons.DPadUp))
                            || (gamePadState.IsButtonDown(Buttons.LeftThumbstickUp) && !oldGamePadState.IsButtonDown(Buttons.LeftThumbstickUp)))
                            AudioHandler.playSoundEffect("menuDown");
                    }
                    else
                    {
                        if ((gamePadState.IsButtonDown(Buttons.LeftThumbstickLeft) && !oldGamePadState.IsButtonDown(Buttons.LeftThumbstickLeft))
                            || (gamePadState.IsButtonDown(Buttons.DPadLeft) && !oldGamePadState.IsButtonDown(Buttons.DPadLeft)))
                            AudioHandler.playSoundEffect("menuUp");
                        if ((gamePadState.IsButtonDown(Buttons.LeftThumbstickRight) && !oldGamePadState.IsButtonDown(Buttons.LeftThumbstickRight))
                            || (gamePadState.IsButtonDown(Buttons.DPadRight) && !oldGamePadState.IsButtonDown(Buttons.DPadRight)))
                            AudioHandler.playSoundEffect("menuDown");
                    }
                }
                // The select sound plays even when the highlighted option is locked.
                if (gamePadState.IsButtonDown(Buttons.A) && !oldGamePadState.IsButtonDown(Buttons.A))
                    AudioHandler.playSoundEffect("menuSelect");
                if (gamePadState.IsButtonDown(Buttons.B) && !oldGamePadState.IsButtonDown(Buttons.B))
                    AudioHandler.playSoundEffect("menuBack");
            }

            #endregion
        }
        #region Special Menus
        /// <summary>
        /// Paged medal list, four medals per page across pages 0 to 2, turned with left/right; its
        /// only option is Back.
        /// </summary>
        private class MedalStatisticsMenu : Menu
        {
            /// <summary>
            /// Current page, kept in 0..2 by Input and reset to 0 when the menu is left.
            /// </summary>
            int page;
            /// <summary>
            /// The parent link comes from LoadMenuOption when this menu opens, so Back returns to
            /// whichever of the main or pause menu opened it.
            /// </summary>
            public MedalStatisticsMenu(Menu previousMenu, MenuHandler handler) : base(handler)
            {
                disableNag = true;
                // Left/right turn pages here, so InputAudio plays its move sounds for left/right
                // instead of up/down.
                upDownMenu = false;
            }
            protected override void DrawHelper(SpriteBatch spriteBatch, SpriteFont spriteFont)
            {
                // The background is drawn at the screen centre with origin (576, 324) and layer
                // depth 1.
                spriteBatch.Draw(handler.Game.Content.Load<Texture2D>("Image/etc/medalbg"), new Vector2(LevelHandler.screenWidth / 2, LevelHandler.screenHeight / 2), null, Color.White, 0, new Vector2(576, 324), 1, SpriteEffects.None, 1);
                // Options are offset by titleSafeHeight - 60, so Back sits near the bottom of the
                // title-safe area beside the statistics.
                DrawOptions(spriteBatch, spriteFont, new Vector2(0, LevelHandler.titleSafeHeight - 60));
                for (int i = 0; i < ((Badass)handler.Game).medalHandler.medalList.Count; i++)
                {
                    // Page p shows medal indices 4p through 4p + 3; for example, page 1 shows 4 to
                    // 7.
                    if ((page == 0 && i < 4)
                    || (page == 1 && i >= 4 && i < 8)
                    || (page == 2 && i >= 8 && i < 12))
                    {
                        // Row y is 50 + 150 * (i % 4), since adding 4 does not change the
                        // remainder for non-negative i; medal 5 lands on row 1 at y 200.
                        spriteBatch.DrawString(spriteFont, ((Badass)handler.Game).medalHandler.medalList[i].name, new Vector2(80, 50 + 150 * ((i + 4) % 4)), Color.Black);
                        spriteBatch.DrawString(spriteFont, ((Badass)handler.Game).medalHandler.medalList[i].description, new Vector2(280, 50 + 150 * ((i + 4) % 4)), Color.Black);
                        spriteBatch.DrawString(spriteFont, ((Badass)handler.Game).medalHandler.medalList[i].Unlocked ? "Unlocked" : "Locked", new Vector2(880, 50 + 150 * ((i + 4) % 4)), Color.Black);
                        // Unlocked medals show their own image and locked ones a shared locked
                        // image, both scaled 3x.
                        spriteBatch.Draw(((Badass)handler.Game).medalHandler.medalList[i].Unlocked ? ((Badass)handler.Game).medalHandler.medalList[i].image : handler.Game.Content.Load<Texture2D>("Image/medals/locked"), new Vector2(1000, 50 + 150 * ((i + 4) % 4)), null, Color.White, 0, Vector2.Zero, 3, SpriteEffects.None, 1);
                    }
                }
                spriteBatch.DrawString(spriteFont, "Enemies Killed: " + SaveHandler.saveData.numberOfEnemiesKilled, new Vector2(80, LevelHandler.titleSafeHeight - 60), Color.Black);
                // timePlayed is rounded to two decimals for display.
                spriteBatch.DrawString(spriteFont, "Time Played: " + Math.Round(SaveHandler.saveData.timePlayed, 2) + " Minutes", new Vector2(80, LevelHandler.titleSafeHeight - 26), Color.Black);
                spriteBatch.DrawString(spriteFont, "Left / Right on Left Stick / Dpad - Turn Page", new Vector2(600, LevelHandler.titleSafeHeight - 26), Color.Black);
            }

            /// <summary>
            /// Page changes are applied and clamped before base.Input, which then handles Back and
            /// stores the pad state; base.Input also sees left/right but does not act on them.
            /// </summary>
            public override void Input(GamePadState gamePadState, GamePadState oldGamePadState)
            {
                if ((gamePadState.IsButtonDown(Buttons.LeftThumbstickLeft) && !oldGamePadState.IsButtonDown(Buttons.LeftThumbstickLeft))
                    || (gamePadState.IsButtonDown(Buttons.DPadLeft) && !oldGamePadState.IsButtonDown(Buttons.DPadLeft)))
                    page--;
                if ((gamePadState.IsButtonDown(Buttons.LeftThumbstickRight) && !oldGamePadState.IsButtonDown(Buttons.LeftThumbstickRight))
                    || (gamePadState.IsButtonDown(Buttons.DPadRight) && !oldGamePadState.IsButtonDown(Buttons.DPadRight)))
                    page++;
                if (page > 2) page = 2;
                if (page < 0) page = 0;
                base.Input(gamePadState, oldGamePadState);
            }

            /// <summary>
            /// Resets the page so the next visit starts on page 0.
            /// </summary>
            public override void GoToPreviousMenu()
            {
                page = 0;
                base.GoToPreviousMenu();
            }
        }

        /// <summary>
        /// Credits screen with a Back option; it records in saveData that the credits were seen.
        /// </summary>
        private class CreditMenu : Menu
        {
            public CreditMenu(Menu previousMenu, MenuHandler handler) : base(handler)
            {
                disableNag = true;
                disableUpDownSounds = true;
            }

            /// <summary>
            /// creditsViewed is set after the base call, each time the player leaves with Back or
            /// B.
            /// </summary>
            public override void GoToPreviousMenu()
            {
                base.GoToPreviousMenu();
                SaveHandler.saveData.creditsViewed = true;
            }

            protected override void DrawHelper(SpriteBatch spriteBatch, SpriteFont spriteFont)
            {
                spriteBatch.Draw(handler.Game.Content.Load<Texture2D>("Image/etc/medalbg"), new Vector2(LevelHandler.screenWidth / 2, LevelHandler.screenHeight / 2), null, Color.White, 0, new Vector2(576, 324), 1, SpriteEffects.None, 1);
                DrawOptions(spriteBatch, spriteFont, new Vector2(0, LevelHandler.titleSafeHeight - 60));

                spriteBatch.DrawString(spriteFont, "Lead: Jordan Vale", new Vector2(80, 50), Color.Black);
                spriteBatch.DrawString(spriteFont, "Programming: Jordan Vale", new Vector2(80, 100), Color.Black);
                spriteBatch.DrawString(spriteFont, "Level Design: Jordan Vale", new Vector2(80, 150), Color.Black);
                spriteBatch.DrawString(spriteFont, "Graphics: Sam Lorne, Jordan Vale, Casey Moor", new Vector2(80, 200), Color.Black);
                spriteBatch.DrawString(spriteFont, "Audio: Sam Lorne, Jordan Vale, Casey Moor", new Vector2(80, 250), Color.Black);
                spriteBatch.DrawString(spriteFont, "Testers & QA: Dana, Eli, Morgan, Sam, Jordan, Casey", new Vector2(80, 300), Color.Black);
                spriteBatch.DrawString(spriteFont, "Thanks for playing!", new Vector2(80, 350), Color.Black);

                spriteBatch.Draw(handler.Game.Content.Load<Texture2D>("Image/etc/farseerlogo"), new Vector2(LevelHandler.screenWidth / 3 * 2, LevelHandler.screenHeight - 206), null, Color.White, 0, new Vector2(0, 0), 1, SpriteEffects.None, 1);
            }
        }

        /// <summary>
        /// One-off notice with a single Back option; the text is drawn in the big font at the given
        /// position.
        /// </summary>
        private class MessageMenu : Menu
        {
            string text;
            Vector2 position;
            public MessageMenu(Menu previousMenu, MenuHandler handler, string text, Vector2 position) : base(handler)
            {
                disableNag = true;
                this.previousMenu = previousMenu;
                this.text = text;
                this.position = position;
                disableUpDownSounds = true;
                // This tag stops Menu.Input from opening the marketplace again while the notice is
                // shown.
                Tag = "MessageMenu";
                // Back calls GoToPreviousMenu, which clears the opener's onLowerMenu and shows the
                // opener again.
                AddOption(new BackOption(this));
            }

            protected override void DrawHelper(SpriteBatch spriteBatch, SpriteFont spriteFont)
            {
                spriteBatch.Draw(handler.Game.Content.Load<Texture2D>("Image/etc/medalbg"), new Vector2(LevelHandler.screenWidth / 2, LevelHandler.screenHeight / 2), null, Color.White, 0, new Vector2(576, 324), 1, SpriteEffects.None, 1);
                spriteBatch.DrawString(handler.bigSpriteFont, text, position, Color.Black);
                DrawOptions(spriteBatch, spriteFont, new Vector2(0, LevelHandler.titleSafeHeight - 60));
            }
        }

        /// <summary>
        /// Adjusts saveData.titleSafeRatio and titleSafeVector2 live. A keeps the change, B
        /// restores the values captured on entry, and X resets them through SaveHandler.
        /// </summary>
        private class ScreenSizeMenu : Menu
        {
            /// <summary>
            /// True from the first Update after entry until A or B; it guards the snapshot so it is
            /// taken once per visit.
            /// </summary>
            bool hasControl = false;
            float oldTitleSafeRatio;
            Vector2 oldTitleSafeVector2;
            public ScreenSizeMenu(Menu previousMenu, MenuHandler handler) : base(handler)
            {
                disableNag = true;
                disableUpDownSounds = true;
            }

            /// <summary>
            /// levelHandler is disabled every frame while this menu is active; GoToPreviousMenu
            /// re-enables it only when no game is in progress.
            /// </summary>
            public override void Update(GameTime gameTime)
            {
                ((Badass)handler.Game).levelHandler.Enabled = false;
                // The snapshot is taken only once SaveHandler.loaded is set, so B restores the
                // values that were loaded.
                if (!hasControl && SaveHandler.loaded)
                {
                    oldTitleSafeRatio = SaveHandler.saveData.titleSafeRatio;
                    oldTitleSafeVector2 = SaveHandler.saveData.titleSafeVector2;
                    handler.changingDisplay = true;
                    hasControl = true;
                }
                base.Update(gameTime);
            }

            /// <summary>
            /// Replaces Menu.Input entirely, so there is no option navigation and no marketplace on
            /// X. Each stick flick changes the ratio by 0.01 and each DPad press moves the offset
            /// by 10 pixels; for example, two DPadRight presses add 20 to titleSafeVector2.X.
            /// </summary>
            public override void Input(GamePadState gamePadState, GamePadState oldGamePadState)
            {
                bool BackedOut = false;
                if (gamePadState.IsButtonDown(Buttons.LeftThumbstickDown) && !oldGamePadState.IsButtonDown(Buttons.LeftThumbstickDown))
                {
                    SaveHandler.saveData.titleSafeRatio = SaveHandler.saveData.titleSafeRatio - .01f;
                }
                if (gamePadState.IsButtonDown(Buttons.LeftThumbstickUp) && !oldGamePadState.IsButtonDown(Buttons.LeftThumbstickUp))
                {
                    SaveHandler.saveData.titleSafeRatio = SaveHandler.saveData.titleSafeRatio + .01f;
                }
                if (gamePadState.IsButtonDown(Buttons.DPadDown) && !oldGamePadState.IsButtonDown(Buttons.DPadDown))
                {
                    SaveHandler.saveData.titleSafeVector2.Y += 10;
                }
                if (gamePadState.IsButtonDown(Buttons.DPadUp) && !oldGamePadState.IsButtonDown(Buttons.DPadUp))
                {
                    SaveHandler.saveData.titleSafeVector2.Y -= 10;
                }
                if (gamePadState.IsButtonDown(Buttons.DPadLeft) && !oldGamePadState.IsButtonDown(Buttons.DPadLeft))
                {
                    SaveHandler.saveData.titleSafeVector2.X -= 10;
                }
                if (gamePadState.IsButtonDown(Buttons.DPadRight) && !oldGamePadState.IsButtonDown(Buttons.DPadRight))
                {
                    SaveHandler.saveData.titleSafeVector2.X += 10;
                }
                // X, A and B are exclusive within a frame, with X checked first.
                if (gamePadState.IsButtonDown(Buttons.X) && !oldGamePadState.IsButtonDown(Buttons.X))
                {
                    ((Badass)handler.Game).saveHandler.ResetScreenDisplay();
                }
                else if (gamePadState.IsButtonDown(Buttons.A) && !oldGamePadState.IsButtonDown(Buttons.A))
                {
                    BackedOut = true;
                }
                else if (gamePadState.IsButtonDown(Buttons.B) && !oldGamePadState.IsButtonDown(Buttons.B))
                {
                    SaveHandler.saveData.titleSafeRatio = oldTitleSafeRatio;
                    SaveHandler.saveData.titleSafeVector2 = oldTitleSafeVector2;
                    BackedOut = true;
                }
                if (BackedOut)
                {
                    // Leaving the first-play screen clears firstPlay and saves, so MenuHandler
                    // shows the main menu from the next frame.
                    if (SaveHandler.saveData.firstPlay)
                    {
                        SaveHandler.saveData.firstPlay = false;
                        SaveHandler.Save();
                    }
                    hasControl = false;
                    handler.changingDisplay = false;
                    // When shown directly on first play with no game running,
                    // base.GoToPreviousMenu does nothing without a parent; clearing firstPlay is
                    // what leaves the screen then.
                    GoToPreviousMenu();
                }
                // Stored here because base.Input is never called.
                MenuHandler.oldGamePadState = gamePadState;
            }

            public override void GoToPreviousMenu()
            {
                base.GoToPreviousMenu();
                if(!handler.gameInProgress)
                    ((Badass)handler.Game).levelHandler.Enabled = true;
            }

            protected override void DrawHelper(SpriteBatch spriteBatch, SpriteFont spriteFont)
            {
                // The banner appears only during the first-play pass.
                if (SaveHandler.saveData.firstPlay)
                    spriteBatch.DrawString(handler.bigSpriteFont, "First\nPlay\nSetup!", new Vector2(1000, 0), Color.Black, 0, Vector2.Zero, 1, SpriteEffects.None, 1);
                spriteBatch.DrawString(handler.bigSpriteFont, "Resize the Screen to Fit Your Television!", new Vector2(25, 25), Color.Black, 0, Vector2.Zero, 1, SpriteEffects.None, 1);
                spriteBatch.DrawString(spriteFont, "X - Reset Screen     A - Confirm Change     B - Ignore Change     DPad - Move Screen     Left Stick Up/Down - Change Size", new Vector2(25, 673), Color.White);
            }
        }
        #endregion

        #region Options and Sub Menus
        /// <summary>
        /// Base for menu entries: display text, dialog text ("NULL" for none), the owning menu, and
        /// a locked flag that Menu.Update honours by not calling DoSomething.
        /// </summary>
        private abstract class Option
        {
            public string OptionText;
            public string OptionDialogText;
            protected Menu CurrentMenu;
            public bool locked = false;
            /// <summary>
            /// When true, LoadDifficultyMenuOption skips its lock checks and dialog updates.
            /// </summary>
            protected bool skip = false;

            /// <summary>
            /// Called by Menu.Update when this option is highlighted, A has just gone down and the
            /// option is not locked.
            /// </summary>
            public abstract void DoSomething();

            public Option(string optionText, Menu currentMenu) : this(optionText, currentMenu, "NULL") { }
            public Option(string optionText, Menu currentMenu, string optionDialogText) : this(optionText, currentMenu, optionDialogText, false) { }
            public Option(string optionText, Menu currentMenu, string optionDialogText, bool locked)
            {
                OptionText = optionText;
                OptionDialogText = optionDialogText;
                CurrentMenu = currentMenu;
                this.locked = locked;
            }

            /// <summary>
            /// Called every frame by the owning menu, even while a child menu is open.
            /// </summary>
            public virtual void Update(GameTime gameTime) { }
        }

        /// <summary>
        /// Starts locked and unlocks the first time UnlockCondition returns true, checked at
        /// construction and on every Update; nothing here locks it again. Its dialog text is
        /// lockedText while locked and the "NULL" marker after.
        /// </summary>
        private abstract class LockedOption : Option
        {
            public string lockedText;
            public LockedOption(string optionText, Menu currentMenu, int level, Menu menuToLoad) : base(optionText, currentMenu, "NULL", true)
            {
                locked = true;
                checkLock();
                ChangeDialogText();
            }

            public override void Update(GameTime gameTime)
            {
                checkLock();
                base.Update(gameTime);
            }

            public abstract bool UnlockCondition();

            void checkLock()
            {
                if (locked)
                {
                    if (UnlockCondition())
                    {
                        locked = false;
                        ChangeDialogText();
                    }
                }
            }

            void ChangeDialogText()
            {
                if (locked)
                {
                    OptionDialogText = lockedText;
                }
                else
                    OptionDialogText = "NULL";
            }
        }

        /// <summary>
        /// Opens menuToLoad as a child of the current menu and sets the child's parent link, so one
        /// menu object can be opened from several parents.
        /// </summary>
        private class LoadMenuOption : Option
        {
            protected Menu menuToLoad;

            public LoadMenuOption(string optionText, Menu currentMenu, string optionDialogText, Menu menuToLoad) : base(optionText, currentMenu, optionDialogText)
            {
                this.menuToLoad = menuToLoad;
            }

            public override void DoSomething()
            {
                CurrentMenu.onLowerMenu = true;
                CurrentMenu.nextMenu = menuToLoad;
                // Must follow the nextMenu assignment, since it sets the parent through nextMenu.
                CurrentMenu.nextMenu.previousMenu = CurrentMenu;
            }
        }

        /// <summary>
        /// Level entry that refills the shared difficulty menu with Easy/Normal/Hard entries for
        /// its level before opening it.
        /// </summary>
        private class LoadDifficultyMenuOption : LoadMenuOption
        {
            public int level;
            public LoadDifficultyMenuOption(string optionText, Menu currentMenu, string optionDialogText, Menu menuToLoad, int level) : base(optionText, currentMenu, optionDialogText, menuToLoad)
            {
                // A real dialog text marks an always-open entry (Play): skip stops all lock checks
                // and keeps that text.
                if (optionDialogText != "NULL")
                    skip = true;
                this.level = level;
                if (!skip)
                {
                    locked = true;
                    changeOptionDialogText();
                }
            }

            public override void Update(GameTime gameTime)
            {
                if (!skip)
                {
                    checkLock();
                    changeOptionDialogText();
                }
                base.Update(gameTime);
            }

            void checkLock()
            {
                if (locked)
                {
                    // Unlocks once saveData.mapsUnlocked is at least this level; for example,
                    // level 4 stays gray at 3 and opens at 4.
                    if (SaveHandler.saveData.mapsUnlocked >= level)
                    {
                        locked = false;
                        changeOptionDialogText();
                    }
                }
            }
            /// <summary>
            /// While unlocked, the text shows saveData.levelCompletedOn indexed by the level number
            /// and is recomputed every Update, so it follows new completions.
            /// </summary>
            protected virtual void changeOptionDialogText()
            {
                if (locked)
                {
                    OptionDialogText = "LOCKED! Complete previous map to unlock this one.";
                }
                else
                    OptionDialogText = "Level completed on Difficulty: " + SaveHandler.saveData.levelCompletedOn[level] + ".";
            }

            /// <summary>
            /// The difficulty menu is regenerated before opening, so its entries always carry this
            /// entry's level.
            /// </summary>
            public override void DoSomething()
            {
                generateDifficultyMenu(menuToLoad, level);
                base.DoSomething();
            }

            /// <summary>
            /// Rebuilds in the order Easy, Normal, Hard, Back; the menu's default index 1
            /// highlights Normal.
            /// </summary>
            void generateDifficultyMenu(Menu menu, int level)
            {
                menu.RemoveAllOptions();
                menu.AddOption(new LoadLevelOption("Easy", menu, "Infinite Continues, 5 Health (for beginners).", level, Difficulty.Easy));
                menu.AddOption(new LoadLevelOption("Normal", menu, "5 Continues, 3 Health (for those who know how to jump and shoot).", level, Difficulty.Normal));
                menu.AddOption(new LoadLevelOption("Hard", menu, "0 Continues, 1 Health (for a more authentic experience).", level, Difficulty.Hard));
                menu.AddOption(new BackOption(menu));
            }
        }
        /// <summary>
        /// Bonus entry for levels 50 to 55. It unlocks from saveData.bonusMapUnlocked[level - 50]
        /// and, while locked, names the medal it needs.
        /// </summary>
        private class BonusMapLoadOption : LoadDifficultyMenuOption
        {
            /// <summary>
            /// Passes "NULL" so the base treats the entry as lockable; the base constructor's
            /// dialog update already dispatches to the override in this class.
            /// </summary>
            public BonusMapLoadOption(string optionText, Menu currentMenu, int level, Menu menuToLoad) : base(optionText, currentMenu, "NULL", menuToLoad, level)
            {
                locked = true;
                checkLock();
                changeOptionDialogText();
            }

            public override void Update(GameTime gameTime)
            {
                checkLock();
                changeOptionDialogText();
                base.Update(gameTime);
            }

            void checkLock()
            {
                if (locked)
                {
                    // The loop finds the slot i where level == i + 50, so level 53 reads
                    // bonusMapUnlocked[3].
                    for (int i = 0; i < 6; i++)
                    {
                        if (level == i + 50 && SaveHandler.saveData.bonusMapUnlocked[i])
                        {
                            locked = false;
                        }
                    }
                }
            }
            /// <summary>
            /// Each bonus level has its own medal message; unlocked entries read
            /// bonusLevelCompletedOn at level - 50.
            /// </summary>
            protected override void changeOptionDialogText()
            {
                if (locked)
                {
                    if (level == 50)
                        OptionDialogText = "LOCKED! Unlock the \"Halfway There Medal\" to unlock this bonus map!";
                    if (level == 51)
                        OptionDialogText = "LOCKED! Unlock the \"Game Complete Medal\" to unlock this bonus map!";
                    if (level == 52)
                        OptionDialogText = "LOCKED! Unlock the \"Getting There Medal\" to unlock this bonus map!";
                    if (level == 53)
                        OptionDialogText = "LOCKED! Unlock the \"Authentic Medal\" to unlock this bonus map!";
                    if (level == 54)
                        OptionDialogText = "LOCKED! Unlock the \"Flying Away Medal\" to unlock this bonus map!";
                    if (level == 55)
                        OptionDialogText = "LOCKED! Unlock the \"Death Has Come Medal\" to unlock this bonus map!";
                }
                else
                    OptionDialogText = "Level completed on Difficulty: " + SaveHandler.saveData.bonusLevelCompletedOn[level - 50] + ".";
            }
        }

        /// <summary>
        /// Final step of level selection: it sets the difficulty and asks MenuHandler, through its
        /// request flags, to load the level on the next Update.
        /// </summary>
        private class LoadLevelOption : Option
        {
            int LevelToLoad;
            Difficulty givenDifficulty;
            public LoadLevelOption(string optionText, Menu currentMenu, string optionDialogText, int levelToLoad, Difficulty difficulty) : base(optionText, currentMenu, optionDialogText)
            {
                LevelToLoad = levelToLoad;
                givenDifficulty = difficulty;
            }

            public override void DoSomething()
            {
                Settings.currentDifficulty = givenDifficulty;
                CurrentMenu.handler.LevelToLoad = LevelToLoad;
                CurrentMenu.handler.LoadLevel = true;
                // Setting gameInProgress here makes MenuHandler.Update disable itself when it
                // processes the load, and later show the pause menu instead of the main menu.
                CurrentMenu.handler.gameInProgress = true;
                // Hidden at once rather than on the next Update.
                CurrentMenu.handler.Visible = false;
                // Collapses the stack so the main menu is back at its root when the player next
                // returns to it.
                CurrentMenu.ReturnToTop(CurrentMenu);//Also resets index.
            }
        }

        /// <summary>
        /// Generic Back entry; it does what B does on its menu, minus the back sound.
        /// </summary>
        private class BackOption : Option
        {
            public BackOption(Menu currentMenu) : this(currentMenu, "Back", "Go back to previous menu.") { }
            public BackOption(Menu currentMenu, string optionName, string optionDialog) : base(optionName, currentMenu, optionDialog) { }

            public override void DoSomething()
            {
                CurrentMenu.GoToPreviousMenu();
            }
        }

        /// <summary>
        /// Resume entry on the pause menu; returnToGame is consumed on the next MenuHandler.Update.
        /// </summary>
        private class ReturnToGameOption : Option
        {
            public ReturnToGameOption(Menu currentMenu) : base("Return", currentMenu, "Return to game in progress.") { }

            public override void DoSomething()
            {
                CurrentMenu.handler.returnToGame = true;
                CurrentMenu.ReturnToTop(CurrentMenu);
            }
        }

        /// <summary>
        /// Ends the game through Game.Exit.
        /// </summary>
        private class ReturnToDashboardOption : Option
        {
            public ReturnToDashboardOption(Menu currentMenu) : base("Exit Game", currentMenu, "Return to Dashboard") { }

            public override void DoSomething()
            {
                CurrentMenu.handler.Game.Exit();
            }
        }

        /// <summary>
        /// Abandons the current game. It collapses the pause stack and clears gameInProgress, so
        /// the main menu becomes the root. It then requests a load of level 99 with the menu left
        /// visible, saves, and calls AudioHandler.playImmediately with 0.
        /// </summary>
        private class ReturnToMainMenuOption : Option
        {
            public ReturnToMainMenuOption(Menu currentMenu) : base("Proceed to Main Menu", currentMenu, "Return to the main menu.") { }

            public override void DoSomething()
            {
                CurrentMenu.ReturnToTop(CurrentMenu);
                CurrentMenu.handler.gameInProgress = false;
                CurrentMenu.handler.LevelToLoad = 99;
                CurrentMenu.handler.LoadLevel = true;
                SaveHandler.Save();
                AudioHandler.playImmediately(0);
            }
        }

        /// <summary>
        /// Flips saveData.cheats; it stays locked, and so does nothing, until
        /// saveData.cheatsUnlocked is set.
        /// </summary>
        private class ToggleCheatsOption : Option
        {
            public ToggleCheatsOption(Menu currentMenu) : base("Toggle Cheats", currentMenu, "NULL")
            {
                locked = true;
                checkLock();
                ChangeDialogText();
            }

            public override void Update(GameTime gameTime)
            {
                // The dialog text is refreshed every frame so it follows changes made elsewhere to
                // the save data.
                checkLock();
                ChangeDialogText();
                base.Update(gameTime);
            }

            void checkLock()
            {
                if (locked)
                    if (SaveHandler.saveData.cheatsUnlocked)
                        locked = false;
            }

            public override void DoSomething()
            {
                SaveHandler.saveData.cheats = !SaveHandler.saveData.cheats;
                ChangeDialogText();
            }

            public void ChangeDialogText()
            {
                if(locked)
                {
                    OptionDialogText = "LOCKED! Complete \"Bonus Level 6\" on hard to unlock cheats.";
                }
                else
                {
                    if (SaveHandler.saveData.cheats)
                        OptionDialogText = "Cheats: ON -Right Trigger Hold - Skip Level : Right Shoulder - Fly : Right Stick Press In - God Mode Toggle-";
                    else
                        OptionDialogText = "Cheats: OFF";
                }
            }
        }
        /// <summary>
        /// Flips saveData.isSoundEffectsOn; the text is refreshed on each toggle and every frame.
        /// </summary>
        private class ToggleSoundEffectsOption : Option
        {
            public ToggleSoundEffectsOption(Menu currentMenu) : base("Toggle Sound Effects", currentMenu, "NULL")
            {
                ChangeDialogText();
            }

            public override void DoSomething()
            {
                SaveHandler.saveData.isSoundEffectsOn = !SaveHandler.saveData.isSoundEffectsOn;
                ChangeDialogText();
            }

            public override void Update(GameTime gameTime)
            {
                ChangeDialogText();
                base.Update(gameTime);
            }

            public void ChangeDialogText()
            {
                if (SaveHandler.saveData.isSoundEffectsOn)
                    OptionDialogText = "Sound Effects: ON";
                else
                    OptionDialogText = "Sound Effects: OFF";
            }
        }
        /// <summary>
        /// Flips saveData.isMusicOn; the text is refreshed on each toggle and every frame.
        /// </summary>
        private class ToggleMusicOption : Option
        {
            public ToggleMusicOption(Menu currentMenu) : base("Toggle Music", currentMenu, "NULL")
            {
                ChangeDialogText();
            }

            public override void DoSomething()
            {
                SaveHandler.saveData.isMusicOn = !SaveHandler.saveData.isMusicOn;
                ChangeDialogText();
            }

            public override void Update(GameTime gameTime)
            {
                ChangeDialogText();
                base.Update(gameTime);
            }

            public void ChangeDialogText()
            {
                if (SaveHandler.saveData.isMusicOn)
                    OptionDialogText = "Music: ON";
                else
                    OptionDialogText = "Music: OFF";
            }
        }
        /// <summary>
        /// Cycles saveData.jumpButton from A to LeftShoulder to LeftTrigger and back to A;
        /// DoSomething leaves any other value unchanged.
        /// </summary>
        private class ToggleJumpOption : Option
        {
            public ToggleJumpOption(Menu currentMenu) : base("Toggle Jump Button", currentMenu, "NULL")
            {
                ChangeDialogText();
            }

            public override void Update(GameTime gameTime)
            {
                ChangeDialogText();
                base.Update(gameTime);
            }

            public override void DoSomething()
            {
                if (SaveHandler.saveData.jumpButton == Buttons.A)
                    SaveHandler.saveData.jumpButton = Buttons.LeftShoulder;
                else if (SaveHandler.saveData.jumpButton == Buttons.LeftShoulder)
                    SaveHandler.saveData.jumpButton = Buttons.LeftTrigger;
                else if (SaveHandler.saveData.jumpButton == Buttons.LeftTrigger)
                    SaveHandler.saveData.jumpButton = Buttons.A;

                ChangeDialogText();
            }

            /// <summary>
            /// Text is set only for the three buttons in the cycle.
            /// </summary>
            public void ChangeDialogText()
            {
                if (SaveHandler.saveData.jumpButton == Buttons.A)
                    OptionDialogText = "Jump Button: A Button";
                if (SaveHandler.saveData.jumpButton == Buttons.LeftShoulder)
                    OptionDialogText = "Jump Button: Left Shoulder Button";
                if (SaveHandler.saveData.jumpButton == Buttons.LeftTrigger)
                    OptionDialogText = "Jump Button: Left Trigger Button";
            }
        }
        #endregion
        #endregion
    }
}
