/*
 * Draws full-screen title, game over, ending and loading screens on black and waits for input to
 * dismiss them. Other code sets the static flags. Update checks them in the order title, game over
 * or ending, then loading. While a screen waits for a button, it turns the menu handler off, and
 * it turns it back on when the screen is dismissed. Draw checks the same flags in the same order,
 * so only one screen shows at a time.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Badass
{
    /// <summary>
    /// Shows the title, loading, game over and ending screens over the game and the menus.
    /// </summary>
    public class LoadScreenHandler : DrawableGameComponent
    {
        //Flags others set to show a screen
        public static bool titleScreen;
        /// <summary>
        /// Set once, when a pad presses Start on the title screen; nothing here clears it.
        /// </summary>
        public static bool gameHasStarted;
        public static bool loading;
        public static bool gameOver;
        public static bool outro;

        SpriteBatch spriteBatch;
        SpriteFont spriteFont;
        SpriteFont bigSpriteFont;

        GamePadState oldGamePadState;
        /// <summary>
        /// Seconds the loading screen has been shown; goes back to 0 when the screen ends.
        /// </summary>
        double screenTimer;

        public LoadScreenHandler(Game game)
            : base(game) { }

        public override void Initialize()
        {
            //The menu waits while the game starts on the title screen
            ((Badass)Game).menuHandler.Enabled = !titleScreen;

            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(Game.GraphicsDevice);
            spriteFont = Game.Content.Load<SpriteFont>("Fonts/NormalFont");
            bigSpriteFont = Game.Content.Load<SpriteFont>("Fonts/BigFont");

            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            MenuHandler menuHandler = ((Badass)Game).menuHandler;
            GamePadState gamePadState = GamePad.GetState(Settings.globalController);

            if (titleScreen)
            {
                //The pad that presses start becomes the game's controller
                menuHandler.Enabled = false;
                // Testing titleScreen in the condition stops the loop at the first pad holding
                // Start, so if pads One and Three both hold it, One becomes the controller.
                for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four && titleScreen; i++)
                {
                    if (GamePad.GetState(i).IsButtonDown(Buttons.Start))
                    {
                        Settings.globalController = i;
                        // Rereads the chosen pad, because the state read above came from the
                        // previous controller, which may be a different pad.
                        gamePadState = GamePad.GetState(i);
                        // Passing the current state to the menu means the same Start press does
                        // not also count as a new press there.
                        MenuHandler.oldGamePadState = gamePadState;
                        titleScreen = false;
                        gameHasStarted = true;
                        menuHandler.Enabled = true;
                    }
                }
            }
            else if (gameOver || outro)
            {
                //Stays until the player presses A or Start
                menuHandler.Enabled = false;
                // Only a button pressed since the last frame counts, so a button still held from
                // play does not skip the screen.
                if ((gamePadState.IsButtonDown(Buttons.A) && !oldGamePadState.IsButtonDown(Buttons.A)) ||
                    (gamePadState.IsButtonDown(Buttons.Start) && !oldGamePadState.IsButtonDown(Buttons.Start)))
                {
                    gameOver = false;
                    outro = false;
                    MenuHandler.oldGamePadState = gamePadState;
                    menuHandler.Enabled = true;
                }
            }
            else if (loading)
            {
                //Shown for a moment while the level loads
                screenTimer += gameTime.ElapsedGameTime.TotalSeconds;
                // At 60 updates a second, each adding about 0.0167, this takes about 60 updates.
                if (screenTimer >= 1)
                {
                    screenTimer = 0;
                    loading = false;
                }
            }

            // Saved every frame, even when no screen shows, so press checks always compare with
            // the frame just before.
            oldGamePadState = gamePadState;

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            if (titleScreen || gameOver || outro || loading)
            {
                // Unless FinalRenderHandler reports a target already set, these screens draw into
                // its Target.
                if (!FinalRenderHandler.renderSet)
                    Game.GraphicsDevice.SetRenderTarget(FinalRenderHandler.Target);
                Game.GraphicsDevice.Clear(Color.Black);

                spriteBatch.Begin();
                if (titleScreen)
                {
                    DrawCentered(bigSpriteFont, "Run Rectangle! Jump! Shoot!", 250);
                    DrawCentered(spriteFont, "Press Start", 400);
                }
                else if (gameOver)
                {
                    DrawCentered(bigSpriteFont, "Game Over", 250);
                    DrawCentered(spriteFont, "Press A to return to the menu", 400);
                }
                else if (outro)
                {
                    DrawCentered(bigSpriteFont, "Congratulations!", 200);
                    DrawCentered(spriteFont, "You ran, jumped and shot your way through all ten levels.", 300);
                    DrawCentered(spriteFont, "Thanks for playing! Press A to return to the menu", 400);
                }
                else
                    DrawCentered(bigSpriteFont, "Loading...", 300);
                spriteBatch.End();
            }

            base.Draw(gameTime);
        }

        void DrawCentered(SpriteFont font, string text, float y)
        {
            // For a screen 1280 wide and text 301 wide, x = floor(979 / 2) = 489, which keeps the
            // text on whole pixels.
            spriteBatch.DrawString(font, text, new Vector2((float)Math.Floor((LevelHandler.screenWidth - font.MeasureString(text).X) / 2), y), Color.White);
        }
    }
}
