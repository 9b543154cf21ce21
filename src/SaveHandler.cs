/*
 * Keeps one shared SaveData record for the whole game and stores it as XML through an EasyStorage
 * shared save device. The constructor builds default data, notes whether the game starts in trial
 * mode, registers gamer services and the save device component, and asks the player to pick a
 * device. When a device is picked, its handler loads the file, or falls back to defaults if none
 * exists, and then raises the loaded flag. Update saves once when trial mode ends and recomputes
 * title-safe values when ResetScreen is raised. Save is static and callable from anywhere, but it
 * relies on the saveDevice the constructor stored.
 */
#region Using
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.IO;
using System.Xml.Serialization;
using EasyStorage;

#endregion

namespace Badass
{
    /// <summary>
    /// Component for saving and loading.
    /// </summary>
    public class SaveHandler : DrawableGameComponent
    {
        #region "Variables"
        //Save File Information Storage Device
        static SharedSaveDevice saveDevice;

        //Save File Information
        static XmlSerializer saveDataSerializer = new XmlSerializer(typeof(SaveData));
        /// <summary>
        /// XmlSerializer writes and reads only public fields and needs the public parameterless
        /// constructor below, so new settings must be public to be persisted; fields absent from an
        /// older file keep the constructor defaults.
        /// </summary>
        public class SaveData
        {
            //General
            public bool cheats;
            public Vector2 titleSafeVector2;
            /// <summary>
            /// Title-safe width divided by 1280, so a safe area 1152 pixels wide gives a ratio of
            /// 0.9.
            /// </summary>
            public float titleSafeRatio;
            public Rectangle titleSafeRectangle;
            public bool isSoundEffectsOn;
            public bool isMusicOn;
            public bool firstPlay;

            //Won Game
            public bool level5Completed;
            public bool gameCompleted;

            //Deselection
            public bool easyNoSelect;
            public bool normalNoSelect;
            public bool hardNoSelect;
            public bool noDeathHard;

            //Other
            public int numberOfEnemiesKilled;
            public double timePlayed;
            public bool creditsViewed;

            /// <summary>
            /// The constructor sizes this array to 6 and levelCompletedOn to 11, so level indexes
            /// must stay within those bounds.
            /// </summary>
            public Difficulty[] bonusLevelCompletedOn;
            public Difficulty[] levelCompletedOn;
            public bool[] bonusMapUnlocked;
            public int mapsUnlocked;
            public bool cheatsUnlocked;

            //Controls
            public Buttons jumpButton = Buttons.A;

            public SaveData()
            {
                firstPlay = true;
                cheats = false;
                isSoundEffectsOn = true;
                // Music starts off here; the device handlers switch it on once the first-play data
                // is known.
                isMusicOn = false;
                bonusMapUnlocked = new bool[6];
                bonusLevelCompletedOn = new Difficulty[6];
                levelCompletedOn = new Difficulty[11];
                // Every slot starts as Incomplete so a fresh save shows no finished levels.
                for (int i = 0; i < 11; i++)
                {
                    levelCompletedOn[i] = Difficulty.Incomplete;
                }
                for (int i = 0; i < 6; i++)
                {
                    bonusLevelCompletedOn[i] = Difficulty.Incomplete;
                }
                // Exactly one map is open on a fresh save.
                mapsUnlocked = 1;
            }
        }

        /// <summary>
        /// The current save data. When read at the start of the game, this will automatically
        /// load and adjust necessary game settings.
        /// </summary>
        public static SaveData saveData;

        /// <summary>
        /// True if we're in trial mode or not.
        /// </summary>
        enum PurchaseState
        {
            NOTPURCHASED,
            PURCHASED
        }
        /// <summary>
        /// Stored as an int and compared against cast enum values.
        /// </summary>
        int purchaseState;

        /// <summary>
        /// Is the data loaded?
        /// </summary>
        public static bool loaded;

        /// <summary>
        /// Will now reset the title safe area.
        /// </summary>
        public static bool ResetScreen;
        #endregion

        public SaveHandler(Game game)
            : base(game)
        {
            saveData = new SaveData();

            // Recording the trial state at construction lets Update detect the moment the game is
            // bought.
            if (!Guide.IsTrialMode)
                purchaseState = (int)PurchaseState.PURCHASED;
            else
                purchaseState = (int)PurchaseState.NOTPURCHASED;

            //Create the gamer services component
            game.Components.Add(new GamerServicesComponent(game));

            //add the save device to our component list.
            SharedSaveDevice device = new SharedSaveDevice();
            game.Components.Add(device);

            //add an event handler to wait for the device to be selected
            device.DeviceSelected += new EventHandler(SaveHandler_DeviceSelected);
            // Closing the reselect prompt marks data as loaded without calling Load, so saveData
            // keeps whatever it already held.
            device.DeviceReselectPromptClosed += new EventHandler<SaveDevicePromptEventArgs>(device_DeviceReselectPromptClosed);

            //add an event handler to be called if the device selector is cancelled
            device.DeviceSelectorCanceled += new EventHandler<SaveDeviceEventArgs>(device_DeviceSelectorCanceled);

            //add an event handler to be called if the device is disconnected
            device.DeviceDisconnected += new EventHandler<SaveDeviceEventArgs>(device_DeviceDisconnected);

            //prompt the user to select a device
            device.PromptForDevice();

            //And store our device so we can use it later.
            saveDevice = device;
        }

        static void device_DeviceReselectPromptClosed(object sender, SaveDevicePromptEventArgs e)
        {
            loaded = true;
            if (saveData.firstPlay)
            {
                saveData.isMusicOn = true;
            }
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void LoadContent()
        {
            // Only filled when no title-safe rectangle has been stored yet, so a loaded value is
            // kept as is.
            if (saveData.titleSafeRectangle == Rectangle.Empty)
            {
                saveData.titleSafeRectangle = Game.GraphicsDevice.Viewport.TitleSafeArea;
                saveData.titleSafeVector2 = new Vector2(saveData.titleSafeRectangle.X, saveData.titleSafeRectangle.Y);
                saveData.titleSafeRatio = saveData.titleSafeRectangle.Width / 1280f;
            }
            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            // Saves exactly once after a purchase during play; flipping purchaseState stops it
            // repeating every frame.
            if (!Guide.IsTrialMode && purchaseState == (int)PurchaseState.NOTPURCHASED)
            {
                Save();
                purchaseState = (int)PurchaseState.PURCHASED;
            }

            // Load is static and cannot reach the Game's graphics device, so it raises this flag
            // and the reset happens here on the next update.
            if (ResetScreen)
            {
                ResetScreenDisplay();
                ResetScreen = false;
            }
            base.Update(gameTime);
        }

        public static void Save()
        {
            try
            {
                // Nothing is written in trial mode or without a valid device; any exception
                // re-prompts for a device, and the save is not retried automatically.
                if (saveDevice.HasValidStorageDevice && !Guide.IsTrialMode)
                {
                    saveDevice.Save("Run Rectangle! Jump! Shoot!", "RRJS.XML", SaveStream);
                }
            }
            catch
            {
                saveDevice.PromptForDevice();
            }
        }

        /// <summary>
        /// Callback handed to the device; it writes the entire saveData object to the stream.
        /// </summary>
        private static void SaveStream(Stream stream)
        {
            saveDataSerializer.Serialize(stream, saveData);
        }

        private static void Load()
        {
            try
            {
                if (!Guide.IsTrialMode)
                {
                    if (saveDevice.HasValidStorageDevice)
                    {
                        // With no file on the device, defaults replace saveData and ResetScreen
                        // makes the next Update recompute the title-safe values.
                        if (saveDevice.FileExists("Run Rectangle! Jump! Shoot!", "RRJS.XML"))
                            saveDevice.Load("Run Rectangle! Jump! Shoot!", "RRJS.XML", LoadStream);
                        else
                        {
                            saveData = new SaveData();
                            ResetScreen = true;
                        }
                    }
                }
            }
            catch
            {
                saveDevice.PromptForDevice();
            }
        }

        private static void LoadStream(Stream stream)
        {
            // Replaces the whole saveData object, so references held to the old object go stale.
            saveData = (SaveData)saveDataSerializer.Deserialize(stream);
        }

        /// <summary>
        /// Reset all the screen data.
        /// </summary>
        public void ResetScreenDisplay()
        {
            saveData.titleSafeRectangle = Game.GraphicsDevice.Viewport.TitleSafeArea;
            saveData.titleSafeVector2 = new Vector2(saveData.titleSafeRectangle.X, saveData.titleSafeRectangle.Y);
            saveData.titleSafeRatio = saveData.titleSafeRectangle.Width / 1280f;
        }

        /// <summary>
        /// Runs once the player has chosen storage; Load must finish before loaded is set so other
        /// code never reads half-initialised data.
        /// </summary>
        static void SaveHandler_DeviceSelected(object sender, EventArgs e)
        {
            //store our save device, for easy access.
            saveDevice = (SharedSaveDevice)sender;

            Load();
            loaded = true;
            // On a first play, music is turned on regardless of the value read from the file.
            if (saveData.firstPlay)
            {
                saveData.isMusicOn = true;
            }
        }

        static void device_DeviceSelectorCanceled(object sender, SaveDeviceEventArgs e)
        {
            // Asks the device component to show the selector again, so the game keeps asking until
            // storage is chosen.
            e.Response = SaveDeviceEventResponse.Prompt;
        }

        static void device_DeviceDisconnected(object sender, SaveDeviceEventArgs e)
        {
            // A disconnected device is handled the same way, by prompting for a new one.
            e.Response = SaveDeviceEventResponse.Prompt;
        }
    }
}
