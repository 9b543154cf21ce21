using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Badass.Tests
{
    /// <summary>
    /// The game, started once for all tests as Program.Main starts it, stepped a frame at a time and played
    /// through two virtual SDL gamepads. Saves go to a folder of the test run's own.
    /// </summary>
    public class GameFixture : IDisposable
    {
        /// <summary>
        /// This reaches private and static fields as well, which Get relies on.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        /// <summary>
        /// Update and Draw are protected on Game, so they are called through reflection to step
        /// frames without Run's timing loop.
        /// </summary>
        static readonly MethodInfo update = typeof(Game).GetMethod("Update", BindingFlags.NonPublic | BindingFlags.Instance);
        static readonly MethodInfo draw = typeof(Game).GetMethod("Draw", BindingFlags.NonPublic | BindingFlags.Instance);

        public readonly Badass Game;
        public readonly Pad Pad1, Pad2;
        /// <summary>
        /// A GUID makes the folder unique to this run; Dispose deletes it.
        /// </summary>
        public readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "rrjs-tests-" + Guid.NewGuid());
        /// <summary>
        /// Game time is advanced by hand, one TargetElapsedTime a frame, whatever the wall clock
        /// does.
        /// </summary>
        GameTime time = new GameTime();

        // What the start-up showed, as a player started the game with the second pad
        public bool StartedOnTitle, MenuWaitedOnTitle, FirstPlaySetupShown, MenuAfterSetup, DemoRan;
        public string StartLevelName;
        public PlayerIndex ControllerPicked;

        public GameFixture()
        {
            // Relative paths, such as content files, then resolve against the test output folder.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            // This must be set before the game is created, so that saves land under SaveFolder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", SaveFolder);
            Game = new Badass();
            Pad1 = new Pad();
            Pad2 = new Pad();
            // RunOneFrame initialises the game and loads its content. After it, frames run only
            // through Update and Draw.
            Game.RunOneFrame();
            Step(5);
            StartedOnTitle = LoadScreenHandler.titleScreen;
            MenuWaitedOnTitle = !Game.menuHandler.Enabled;
            StartLevelName = (string)Get(Game.levelHandler, "currentLevelName");

            // Start is pressed on the second pad to check that the game takes whichever controller
            // pressed it.
            Press(Pad2, Buttons.Start);
            ControllerPicked = Settings.globalController;
            FirstPlaySetupShown = SaveHandler.saveData.firstPlay && Game.menuHandler.changingDisplay && !Game.levelHandler.Enabled;
            Press(Pad2, Buttons.A);
            MenuAfterSetup = !SaveHandler.saveData.firstPlay && Game.menuHandler.Enabled && Game.levelHandler.Enabled;
            float x = Player.playerBody.Position.X;
            Step(100);
            DemoRan = Player.playerBody.Position.X > x + 50;
        }

        public void Dispose()
        {
            Game.Dispose();
            if (Directory.Exists(SaveFolder))
                Directory.Delete(SaveFolder, true);
        }

        /// <summary>Runs the game for some frames and draws the last, as its loop does.</summary>
        public void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
                Update();
            // Only the last frame is drawn, so Step(0) draws without updating.
            draw.Invoke(Game, new object[] { time });
        }

        void Update()
        {
            // Polled before the game's update, so a button set just now is seen in this frame.
            Pad.Update();
            time = new GameTime(time.TotalGameTime + Game.TargetElapsedTime, Game.TargetElapsedTime);
            // The normal game loop calls this each frame, and the audio framework depends on it.
            FrameworkDispatcher.Update();
            update.Invoke(Game, new object[] { time });
        }

        /// <summary>Runs the game until the condition holds, at most some frames; false if it never did.</summary>
        public bool StepUntil(Func<bool> condition, int frames)
        {
            // The condition is checked before every update, so one that already holds runs no
            // update.
            for (int i = 0; i < frames && !condition(); i++)
                Update();
            Step(0);
            return condition();
        }

        public void Press(Pad pad, Buttons button)
        {
            // Two frames down and two up let the game see the press and its release before the
            // next one. Each press costs four frames.
            pad.Set(button, true);
            Step(2);
            pad.Set(button, false);
            Step(2);
        }

        /// <summary>A press on the game's controller.</summary>
        public void Press(Buttons button)
        {
            Press(Pad, button);
        }

        public Pad Pad
        {
            // This follows the controller the game picked, so presses reach the pad it reads.
            get { return Settings.globalController == PlayerIndex.One ? Pad1 : Pad2; }
        }

        internal Level Level
        {
            get { return (Level)Get(Game.levelHandler, "currentLevel"); }
        }

        internal PlayerActor Player
        {
            get { return Level.player; }
        }

        internal string PlayerState
        {
            get { return Get(Player, "playerState").ToString(); }
        }

        public static object Get(object o, string field)
        {
            // GetField returns null for an unknown name, so a renamed field fails here with a
            // NullReferenceException.
            return o.GetType().GetField(field, Any).GetValue(o);
        }

        public static object Get(Type type, string field)
        {
            return type.GetField(field, Any).GetValue(null);
        }

        /// <summary>
        /// Back to the main menu with the demo behind it, as the pause menu's "Proceed to Main Menu" does,
        /// with the last test's screens dismissed.
        /// </summary>
        public void MainMenu()
        {
            // These clear screens a previous test may have left up.
            LoadScreenHandler.gameOver = LoadScreenHandler.outro = LoadScreenHandler.loading = false;
            Game.menuHandler.Enabled = Game.menuHandler.Visible = true;
            object mainMenu = Get(Game.menuHandler, "mainMenu");
            // Resetting the cursor makes the counted presses in Options and the tests start from
            // the top entry.
            mainMenu.GetType().GetField("optionSelected").SetValue(mainMenu, 0);
            mainMenu.GetType().GetField("onLowerMenu").SetValue(mainMenu, false);
            // The demo level is reloaded only when it is not already running on its own.
            if (Game.levelHandler.levelCount != 99 || Game.menuHandler.gameInProgress)
            {
                Game.menuHandler.gameInProgress = false;
                Game.menuHandler.LevelToLoad = 99;
                Game.menuHandler.LoadLevel = true;
                AudioHandler.playImmediately(0);
            }
            Assert.True(StepUntil(() => Game.levelHandler.levelCount == 99 && !Game.levelHandler.setupLoad &&
                !(bool)Get(Game.levelHandler, "loadingLevel"), 20));
        }

        /// <summary>From the main menu, opens Options and picks its option of that number.</summary>
        public void Options(int option)
        {
            MainMenu();
            // Options is four entries below the top.
            for (int i = 0; i < 4; i++)
                Press(Buttons.DPadDown);
            Press(Buttons.A);
            for (int i = 0; i < option; i++)
                Press(Buttons.DPadDown);
            Press(Buttons.A);
        }

        /// <summary>The middle of the first pit in the ground, right of the start.</summary>
        public float FirstPitX()
        {
            // A gap two cells wide in row 9 counts as a pit. The result is the middle of cell x,
            // so x = 5 gives 176. The loop has no bound and runs until it finds one.
            for (int x = 3; ; x++)
                if (Level.tileGrid[x, 9] == null && Level.tileGrid[x + 1, 9] == null)
                    return x * 32 + 16;
        }

        /// <summary>The first tile of the type (not a subtype), left to right.</summary>
        internal T FindTile<T>() where T : Tile
        {
            // foreach over a two-dimensional array varies the last index fastest, so columns are
            // scanned left to right, each top to bottom. The exact type check leaves out
            // subclasses. The result is null if no tile matches.
            foreach (Tile t in Level.tileGrid)
                if (t != null && t.GetType() == typeof(T))
                    return (T)t;
            return null;
        }

        /// <summary>Walks the player into the boss arena and waits until the boss's intro has ended.</summary>
        public void StartBossFight()
        {
            // The arena starts 14 cells of 32 in from the grid's right end.
            Warp((Level.tileGrid.GetLength(0) - 14) * 32, 188);
            Assert.True(StepUntil(() => Player.bossBegun, 1500));
        }

        /// <summary>Holds a button down for some frames.</summary>
        public void Hold(Buttons button, int frames)
        {
            // The release is seen only on the caller's next step.
            Pad.Set(button, true);
            Step(frames);
            Pad.Set(button, false);
        }

        /// <summary>Starts a level as the menu's difficulty options do, and waits until it is loaded.</summary>
        internal void Play(int level, Difficulty difficulty)
        {
            MainMenu();
            Settings.currentDifficulty = difficulty;
            Game.menuHandler.LevelToLoad = level;
            Game.menuHandler.LoadLevel = true;
            Game.menuHandler.gameInProgress = true;
            Game.menuHandler.Visible = false;
            Assert.True(StepUntil(() => Game.levelHandler.levelCount == level && !(bool)Get(Game.levelHandler, "loadingLevel") &&
                !Game.levelHandler.setupLoad, 20));
            Step(60);
        }

        /// <summary>Puts the player at a place of the level, with the camera following.</summary>
        public void Warp(float x, float y)
        {
            Player.playerBody.Position = new Vector2(x, y);
            // Zeroing the velocity stops earlier motion from carrying over, and the two frames let
            // the camera catch up.
            Player.playerBody.LinearVelocity = Vector2.Zero;
            Step(2);
        }
    }

    /// <summary>
    /// Every class in the collection shares this one fixture and the classes run one at a time.
    /// Each test therefore starts from whatever the last one left.
    /// </summary>
    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }

    /// <summary>
    /// A virtual game controller that SDL, and so MonoGame's GamePad, sees as connected.
    /// </summary>
    public class Pad
    {
        /// <summary>
        /// This is the SDL2 library name on Linux.
        /// </summary>
        const string Sdl = "libSDL2-2.0.so.0";

        /// <summary>
        /// The layout must match SDL's SDL_VirtualJoystickDesc field for field, because the struct
        /// is passed by reference to native code.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct VirtualJoystickDesc
        {
            public ushort version, type, naxes, nbuttons, nhats, vendor_id, product_id, padding;
            public uint button_mask, axis_mask;
            public IntPtr name, userdata, Update, SetPlayerIndex, Rumble, RumbleTriggers, SetLED, SendEffect;
        }

        [DllImport(Sdl)] static extern int SDL_JoystickAttachVirtualEx(ref VirtualJoystickDesc desc);
        [DllImport(Sdl)] static extern IntPtr SDL_JoystickOpen(int index);
        [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
        [DllImport(Sdl)] static extern void SDL_GameControllerUpdate();

        // SDL's game controller buttons, in SDL's order
        static readonly Buttons[] buttons = { Buttons.A, Buttons.B, Buttons.X, Buttons.Y, Buttons.Back, Buttons.BigButton, Buttons.Start,
            Buttons.LeftStick, Buttons.RightStick, Buttons.LeftShoulder, Buttons.RightShoulder,
            Buttons.DPadUp, Buttons.DPadDown, Buttons.DPadLeft, Buttons.DPadRight };
        public const int LeftX = 0, LeftY = 1, RightX = 2, RightY = 3, LeftTrigger = 4, RightTrigger = 5;

        readonly IntPtr joystick;

        public Pad()
        {
            // The masks set one bit per button and per axis: 0x7fff is 15 bits and 0x3f is 6.
            VirtualJoystickDesc desc = new VirtualJoystickDesc { version = 1, type = 1, naxes = 6, nbuttons = 15,
                button_mask = 0x7fff, axis_mask = 0x3f, name = Marshal.StringToHGlobalAnsi("Test Pad") };
            // Attaching returns the new device's index, which is then opened.
            joystick = SDL_JoystickOpen(SDL_JoystickAttachVirtualEx(ref desc));
        }

        public void Set(Buttons button, bool down)
        {
            // SDL treats the triggers as axes, so a press is that axis at full.
            if (button == Buttons.LeftTrigger || button == Buttons.RightTrigger)
                Axis(button == Buttons.LeftTrigger ? LeftTrigger : RightTrigger, down ? 1 : 0);
            else
                SDL_JoystickSetVirtualButton(joystick, Array.IndexOf(buttons, button), (byte)(down ? 1 : 0));
        }

        /// <summary>Sets an axis, -1 to 1 (sticks' Y grows downward).</summary>
        public void Axis(int axis, float value)
        {
            // The value is scaled to SDL's short range and clamped so values past ±1 don't wrap in
            // the cast. 1 gives 32767 and -1 gives -32767.
            SDL_JoystickSetVirtualAxis(joystick, axis, (short)Math.Clamp(value * 32767, -32768, 32767));
        }

        public static void Update()
        {
            SDL_GameControllerUpdate();
        }
    }
}
