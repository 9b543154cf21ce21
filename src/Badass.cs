using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using EasyStorage;

namespace Badass
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Badass : Microsoft.Xna.Framework.Game
    {
        //The managers and handlers!
        public FinalRenderHandler finalRenderHandler;
        public LevelHandler levelHandler;
        public MenuHandler menuHandler;
        public Medal.MedalHandler medalHandler;
        public LoadScreenHandler loadScreenHandler;
        public SaveHandler saveHandler;
        public AudioHandler audioHandler;


        FrameRateCounter frameRateCounter;
        GraphicsDeviceManager graphics;
        
        public Badass()
        {
            graphics = new GraphicsDeviceManager(this);
            //Set window size here!
            graphics.PreferredBackBufferHeight = 720;
            graphics.PreferredBackBufferWidth = 1280;
            // Applied in the constructor so that the 1280x720 back buffer is in place before the
            // device is used.
            graphics.ApplyChanges();
            
            // Content paths such as "Image/objects/..." resolve under this directory.
            Content.RootDirectory = "Content";

            // A 10 ms target with a fixed time step gives 100 updates per second, so per-update
            // movement elsewhere is tied to this rate.
            TargetElapsedTime = new TimeSpan(0, 0, 0, 0, 10);
            IsFixedTimeStep = true;
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // Adding game components
            saveHandler = new SaveHandler(this);
            // Game logic and drawing live in these components. The game's own Update and Draw only
            // forward to base.
            Components.Add(saveHandler);

            levelHandler = new LevelHandler(this);
            Components.Add(levelHandler);

            menuHandler = new MenuHandler(this);
            Components.Add(menuHandler);

            loadScreenHandler = new LoadScreenHandler(this);
            Components.Add(loadScreenHandler);

            audioHandler = new AudioHandler(this);
            Components.Add(audioHandler);

            medalHandler = new Medal.MedalHandler(this);
            Components.Add(medalHandler);

            finalRenderHandler = new FinalRenderHandler(this);
            Components.Add(finalRenderHandler);

            //Game starts on the title screen
            LoadScreenHandler.titleScreen = true;

            // Components must be added before this call, because it initializes every component in
            // the collection and then calls LoadContent.
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Drives Update on every enabled component.
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            

            // Drives Draw on every visible component.
            base.Draw(gameTime);
        }
    }
}
