/*
 * Builds and runs one playable map. The constructor reads a lookup table from structure.TXT and
 * parses two integer layers from the map's text file, translating every value through that table.
 * It then scans both layers to create tiles, objects, enemies, backgrounds and music settings, and
 * spawns the player. Order matters here: the hashtables and layers must be loaded before tileGrid
 * is sized from layer one, and the enemy and object lists must exist before loadData adds to them.
 * Each Update advances the background, enemies, every non-null tile, objects and bullets, runs
 * tidyUp to remove finished bullets and dead enemies and stream tile physics in and out around the
 * camera, then updates the player, the shared static collision object and the simulator,
 * converting elapsed milliseconds to seconds. Draw renders the background, the tile columns under
 * the camera, moving physics tiles, the player, enemies, objects and bullets, in that order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.IO;
using System.IO.IsolatedStorage;
using FarseerGames.FarseerPhysics;

namespace Badass
{
    /// <summary>
    /// Owns the physics simulator, tile grid, actor lists and content manager for one map; tiles,
    /// objects, enemies, the player and the background all receive this instance in their
    /// constructors.
    /// </summary>
    class Level
    {
        //camera size
        public const int cameraWidth = 480;
        public const int cameraHeight = 240;
        //Lists-many classes have a List<> object
        public List<Bullet> bulletList;
        //Physics simulator
        public PhysicsSimulator sim;
        //Grid-tile objects
        public Tile[,] tileGrid;
        //Player Object
        public PlayerActor player;

        //int Grids for level data
        private int[,] layerOne;
        /// <summary>
        /// Second parsed layer; tileGrid is sized from layerOne only, so this layer needs no more
        /// columns or rows than layer one or loadData indexes past the grid and throws.
        /// </summary>
        private int[,] layerTwo;

        //camera position
        public float cameraX;
        
        //ContentManager for level-can unload level content independent of main content manager
        public ContentManager contentManager;

        //Lists
        public List<EnemyActorBase> enemyList;

        //Hashes of level data
        public Hashtable mapValueHash;
        /// <summary>
        /// Built from structure.TXT, keyed by its second column with the third as value; loadData
        /// looks up a grunt's translated code (90 to 99) here for the int passed to the grunt, so
        /// each such code needs an entry or the cast to int fails.
        /// </summary>
        public Hashtable enemyDataOneHash;
        /// <summary>
        /// Holds non-tile placements such as checkpoints, end points, triggers, ladders and rails;
        /// filled by loadData, then updated and drawn every frame.
        /// </summary>
        public List<ObjectBase> objectList;

        //Some Level Properties I may or may not use
        public Vector2 checkpointLocation;
        public bool levelComplete;
        /// <summary>
        /// Set true by loadData when any boss code (900 to 904) appears; nothing in this class sets
        /// it back to false.
        /// </summary>
        public bool isBossMap;
        /// <summary>
        /// Static, so every Level shares one instance and each new Level constructor replaces it
        /// for all of them.
        /// </summary>
        public static CustomCollision collision; //Static

        //Level Handler
        public LevelHandler handler;

        //Background Object
        public ParallaxBackground background;

        //Boss music track
        public int bossMusicTrack;

        //Weird crap
        public bool freeze;

        //Timer for disposing of stuff
        int tidyUpTimer = 0;

        //Constructor
        public Level(LevelHandler handler, Vector2 checkpointLocation, string levelName)
        {
            //Play World 1-2 Music (or 3-4)
            if (levelName == "map01" || levelName == "map02") AudioHandler.playImmediately((int)songs.World1_2);
            // Music is chosen by map name only for these four maps; other maps start no music
            // here, though codes 7000 to 7004 in the layers can start a track during loadData.
            if (levelName == "map03" || levelName == "map04") AudioHandler.playImmediately((int)songs.World3_4);

            
            collision = new CustomCollision();

            //Make secondary content manager
            contentManager = new ContentManager(handler.Game.Services, "Content");

            //set level handler
            this.handler = handler;
            
            //Create physics simulator
            sim = new PhysicsSimulator(new Vector2(0, 300f));
            sim.EnableDiagnostics = true;

            //create lists
            enemyList = new List<EnemyActorBase>();
            // Both lists must exist before loadData runs, since it adds to them while scanning;
            // bulletList is created only after the player is constructed and is null until then.
            objectList = new List<ObjectBase>();
                   
            //Populate level data
            getLevelData(levelName);           

            //Instantiate the grid
            tileGrid = new Tile[layerOne.GetLength(0), layerOne.GetLength(1)];

            //Populate it with proper tile types
            loadData(layerOne);
            // Layer two runs second over the same grid: its zero cells hit case 0 and leave layer
            // one's tile in place, while any non-zero tile code replaces it; its object, enemy and
            // trigger codes are added alongside layer one's.
            loadData(layerTwo);

            //Spawn Player at checkpoint
            //Set camera to player
            if (checkpointLocation == Vector2.Zero)
                checkpointLocation = this.checkpointLocation;

            // A zero checkpoint argument means a fresh start, so the field set by the first 999
            // code in loadData is used instead; with no 999 code either, the player starts at the
            // origin. A 999 at cell (3, 7) spawns the player at (3 * Tile.width, 7 * Tile.height).
            player = new PlayerActor(contentManager.Load<Texture2D>("Image/player/player"),
            checkpointLocation, this);
            // cameraX holds the negative of the camera's left edge in world pixels, and tidyUp and
            // Draw read it back through Math.Abs; a checkpoint at X 640 gives cameraX -640.
            cameraX = -checkpointLocation.X;

            levelComplete = false;

            bulletList = new List<Bullet>();

            // background is still null unless a 9000 to 9004 code appeared while loading; only
            // then is this world2 default skipped.
            if (background == null)
              background = new ParallaxBackground(new Vector2(-16f, -12f),
              contentManager.Load<Texture2D>("Image/backgrounds/world2back"), this);


            //Unhide the level handler
            handler.Visible = true;

            // Assigned after loadData, so for map02 and map04 these name-based tracks override any
            // 7005 to 7010 boss music code in the layers. The loop that follows starts every
            // alwaysActive tile once, wherever it lies relative to the camera, and tidyUp never
            // disposes such tiles.
            if(levelName == "map02")bossMusicTrack = (int)songs.Boss1;
            if (levelName == "map04") bossMusicTrack = (int)songs.Boss2;

            //Startup tiles hidden the camera
            foreach(Tile t in tileGrid)
                if (t != null)
                    if (t.alwaysActive)
                        t.StartUpTile();
        }

        //Loads data into tile objects from ints, this is so ugly looking
        private void loadData(int[,] layer)
        {
            // Scans column by column (x outer, y inner) and places each cell at (x * Tile.width, y
            // * Tile.height). A code is handled either by the switch (tiles, the 999 spawn,
            // objects) or by one of the range checks after it (enemies 81 to 99 and 900 to 904,
            // backgrounds 9000 to 9004, music 4000 to 4029, 7000 to 7004 and 7005 to 7010); these
            // do not overlap, and a code matching none, such as 80, produces nothing.
            for (int x = 0; x < layer.GetLength(0); x ++)
            {
                for (int y = 0; y < layer.GetLength(1); y ++)
                {

                    // Each tile code builds one Tile subclass; several codes share a class and
                    // differ only in texture or flag, such as 4 and 10 for BounceTile or 9 and 11
                    // for MovingPlatform.
                    switch (layer[x, y])
                    {
                        case 0: break;
                        case 1:
                            tileGrid[x, y] = new SolidTile(contentManager.Load<Texture2D>("Image/tiles/generic/tiles"),
                                new Vector2(x * Tile.width, y * Tile.height),
                                this);
                            break;
                        case 2:
                            tileGrid[x, y] = new PlatformTile(contentManager.Load<Texture2D>("Image/tiles/generic/passtile"),
                                new Vector2(x * Tile.width, y * Tile.height),
                                this);
                            break;
                        case 3:
                            tileGrid[x,y] = new NegativeTile(contentManager.Load<Texture2D>("Image/tiles/generic/negativetile"),
                                new Vector2(x * Tile.width, y * Tile.height),
                                this);
                            break;
                        case 4:
                            tileGrid[x, y] = new BounceTile(contentManager.Load<Texture2D>("Image/tiles/generic/bouncetile"),
                                new Vector2(x * Tile.width, y * Tile.height),
                                this, false);
                            break;
                        case 5:
                            tileGrid[x, y] = new FallingTile(contentManager.Load<Texture2D>("Image/tiles/generic/fallingtile"),
                                new Vector2(x * Tile.width, y * Tile.height),
                                this);
                            break;
                        case 6:
                            tileGrid[x, y] = new SpikeTile(contentManager.Load<Texture2D>("Image/tiles/world2/ground1"),
                                new Vector2(x * Tile.width, y * Tile.height),
                                this);
                            break;
                        case 7:
                            tileGrid[x, y] = new IceTile(contentManager.Load<Texture2D>("Image/tiles/generic/icetile"),
                                new Vector2(x * Tile.width, y * Tile.height),
                                this);
                            break;
                        case 8:
                            tileGrid[x, y] = new InvisiTile(contentManager.Load<Texture2D>("Image/tiles/generic/invistiles"),
                                new Vector2(x * Tile.width, y * Tile.height),
                                this);
                            break;
                        case 9:
                            tileGrid[x, y] = new MovingPlatform(contentManager.Load<Texture2D>("Image/tiles/generic/movingtile"),
                                new Vector2(x * Tile.width, y * Tile.height),
                                this, false);
                            break;

                        case 11:
                            tileGrid[x, y] = new MovingPlatform(contentManager.Load<Texture2D>("Image/tiles/generic/movingtile"),
                                new Vector2(x * Tile.width, y * Tile.height),
                                this, true);
                            break;
                        case 105:
                            tileGrid[x, y] = new Press(contentManager.Load<Texture2D>("Image/tiles/world4/negativeTile"),
                                new Vector2(x * Tile.width, y * Tile.height),
                                this);
                            break;
                        case 10:
                            tileGrid[x, y] = new BounceTile(contentManager.Load<Texture2D>("Image/tiles/generic/superbouncetile"),
                                new Vector2(x * Tile.width, y * Tile.height),
                                this, true);
                            break;
                        case 103:
                            tileGrid[x, y] = new PlatformBoard(contentManager.Load<Texture2D>("Image/tiles/generic/platformboardtile"),
                                new Vector2(x * Tile.width, y * Tile.height),
                                this);
                            break;
                        case 5001:
                            tileGrid[x, y] = new NegativeTile(contentManager.Load<Texture2D>("Image/tiles/world1/world1_lava"),
                                new Vector2(x * Tile.width, y * Tile.height),
                                this);
                            break;
                        case 5002:
                            tileGrid[x, y] = new SolidTile(contentManager.Load<Texture2D>("Image/tiles/world1/world1_rocks"),
                                new Vector2(x * Tile.width, y * Tile.height),
                                this);
                            break;
                        case 5003:
                            tileGrid[x, y] = new SolidTile(contentManager.Load<Texture2D>("Image/tiles/world1/world1_granite"),
                                new Vector2(x * Tile.width, y * Tile.height),
                                this);
                            break;
                        case 5004:
                            tileGrid[x, y] = new NegativeTile(contentManager.Load<Texture2D>("Image/tiles/world1/world1_lavarocks"),
                                new Vector2(x * Tile.width, y * Tile.height),
                                this);
                            break;
                        case 5500:
                            tileGrid[x, y] = new SolidTile(contentManager.Load<Texture2D>("Image/tiles/world2/ground1"),
                                new Vector2(x * Tile.width, y * Tile.height),
                                this);
                            break;
                        case 5501:
                            tileGrid[x, y] = new NegativeTile(contentManager.Load<Texture2D>("Image/tiles/world2/water1"),
                                new Vector2(x * Tile.width, y * Tile.height),
                                this);
                            break;
                        case 5502:
                            tileGrid[x, y] = new NegativeTile(contentManager.Load<Texture2D>("Image/tiles/world2/water2"),
                                new Vector2(x * Tile.width, y * Tile.height),
                                this);
                            break;
                        case 6000:
                            tileGrid[x, y] = new SolidTile(contentManager.Load<Texture2D>("Image/tiles/world3/ground1"),
                                new Vector2(x * Tile.width, y * Tile.height),
                                this);
                            break;
                        case 6001:
                            tileGrid[x, y] = new SolidTile(contentManager.Load<Texture2D>("Image/tiles/world3/ground2"),
                                new Vector2(x * Tile.width, y * Tile.height),
                                this);
                            break;
                        case 6002:
                            tileGrid[x, y] = new NegativeTile(contentManager.Load<Texture2D>("Image/tiles/world3/negativetile"),
                                new Vector2(x * Tile.width, y * Tile.height),
                                this);
                            break;
                        case 6500:
                            tileGrid[x, y] = new SolidTile(contentManager.Load<Texture2D>("Image/tiles/world4/ground1"),
                                new Vector2(x * Tile.width, y * Tile.height),
                                this);
                            break;
                        case 6501:
                            tileGrid[x, y] = new SolidTile(contentManager.Load<Texture2D>("Image/tiles/world4/ground2"),
                                new Vector2(x * Tile.width, y * Tile.height),
                                this);
                            break;
                        case 6502:
                            tileGrid[x, y] = new NegativeTile(contentManager.Load<Texture2D>("Image/tiles/world4/negativetile"),
                                new Vector2(x * Tile.width, y * Tile.height),
                                this);
                            break;
                        case 6600:
                            tileGrid[x, y] = new SolidTile(contentManager.Load<Texture2D>("Image/tiles/world5/ground1"),
                                new Vector2(x * Tile.width, y * Tile.height),
                                this);
                            break;
                        case 6601:
                            tileGrid[x, y] = new SolidTile(contentManager.Load<Texture2D>("Image/tiles/world5/ground2"),
                                new Vector2(x * Tile.width, y * Tile.height),
                                this);
                            break;
                        case 6602:
                            tileGrid[x, y] = new NegativeTile(contentManager.Load<Texture2D>("Image/tiles/world5/negativetile"),
                                new Vector2(x * Tile.width, y * Tile.height),
                                this);
                            break;
                        case 999:
                            // Only the first 999 in scan order sets the spawn, since later ones
                            // see a non-zero field; a 999 at cell (0, 0) yields Vector2.Zero, so a
                            // later one can still replace it.
                            if(checkpointLocation == Vector2.Zero)
                            checkpointLocation = new Vector2(x * Tile.width, y * Tile.height);
                            break;
                        case 998:
                            objectList.Add(new CheckpointObject(new Vector2(x * Tile.width, y * Tile.height),
                                this));
                            break;
                        case 997:
                            objectList.Add(new EndPointObject(new Vector2(x * Tile.width, y * Tile.height),
                                this));
                            break;
                        case 996:
                            objectList.Add(new KillEnemyTrigger(new Vector2(x * Tile.width, y * Tile.height),
                                this));
                            break;
                        case 995:
                            objectList.Add(new GravityOffTrigger(new Vector2(x * Tile.width, y * Tile.height),
                                this, true));
                            break;
                        case 994:
                            objectList.Add(new GravityOffTrigger(new Vector2(x * Tile.width, y * Tile.height),
                                this, false));
                            break;
                        case 100:
                            objectList.Add(new Ladder(contentManager.Load<Texture2D>("Image/objects/ladder"),
                                new Vector2(x * Tile.width, y * Tile.height),this));
                            break;
                        case 101:
                            objectList.Add(new Hangrail(contentManager.Load<Texture2D>("Image/objects/hangrail"),
                                new Vector2(x * Tile.width, y * Tile.height), this));
                            break;
                        case 102:
                            // Falling rocks sit 4 pixels below their cell's top edge.
                            objectList.Add(new FallingRocks(contentManager.Load<Texture2D>("Image/objects/fallingspike"),
                                new Vector2(x * Tile.width, (y * Tile.height)+4), this));
                            break;
                        case 104:
                            objectList.Add(new GlidingHangrail(contentManager.Load<Texture2D>("Image/objects/hangglider"),
                                new Vector2(x * Tile.width, y * Tile.height), this));
                            break;
                    }

                    //Enemy data
                    //Generic enemy grunts
                    if (layer[x, y] >= 90 && layer[x, y] < 100)
                        enemyList.Add(new EnemyActor_Grunt(contentManager.Load<Texture2D>("Image/player/player"),
                                new Vector2(x * Tile.width, y * Tile.height),
                                this, (int)enemyDataOneHash[layer[x, y]]));
                        
                    //Set generic enemies///
                    //Runner
                    if (layer[x, y] == 89)
                        enemyList.Add(new EnemyActor_Runner(contentManager.Load<Texture2D>("Image/player/player"),
                                new Vector2(x * Tile.width, (y * Tile.height) - 2),
                                this));
                    //Sure shot
                    if (layer[x, y] == 88)
                        enemyList.Add(new EnemyActor_SureShot(contentManager.Load<Texture2D>("Image/player/player"),
                                new Vector2(x * Tile.width, (y * Tile.height) - 2),
                                this));
                    //Sure shot with gravity off after blinking
                    if (layer[x, y] == 87)
                        enemyList.Add(new EnemyActor_AirborneSureShot(contentManager.Load<Texture2D>("Image/player/player"),
                                new Vector2(x * Tile.width, (y * Tile.height) - 2),
                                this));
                    //Gun enemy
                    if (layer[x, y] == 86)
                        enemyList.Add(new EnemyActor_BigGun(contentManager.Load<Texture2D>("Image/player/player"),
                                new Vector2(x * Tile.width, (y * Tile.height) - 2),
                                this));
                    //Three shot enemy
                    if (layer[x, y] == 85)
                        enemyList.Add(new EnemyActor_ThreeShot(contentManager.Load<Texture2D>("Image/player/player"),
                                new Vector2(x * Tile.width, (y * Tile.height) - 2),
                                this));
                    //Sureshot, stationary- cannon
                    if (layer[x, y] == 84)
                        enemyList.Add(new EnemyActor_SureShot(contentManager.Load<Texture2D>("Image/player/player"),
                                new Vector2(x * Tile.width, (y * Tile.height) - 2),
                                this, true));
                    //Guard sure shot
                    if (layer[x, y] == 82)
                        enemyList.Add(new EnemyActor_GuardSureShot(contentManager.Load<Texture2D>("Image/player/player"),
                                new Vector2(x * Tile.width, (y * Tile.height) - 2),
                                this));

                    ///Invulnerable enemies
                    if (layer[x, y] == 83)
                        enemyList.Add(new InvulnSureShot(contentManager.Load<Texture2D>("Image/player/player"),
                                new Vector2(x * Tile.width, (y * Tile.height) - 2),
                                this, false));
                    // Codes 83 and 81 build the same InvulnSureShot and differ only in the bool
                    // passed; every enemy type except the grunts is placed 2 pixels above its
                    // cell.
                    if (layer[x, y] == 81)
                        enemyList.Add(new InvulnSureShot(contentManager.Load<Texture2D>("Image/player/player"),
                                new Vector2(x * Tile.width, (y * Tile.height) - 2),
                                this, true));

                    //Boss1
                    if (layer[x, y] == 900)
                    {
                        // Each boss code adds one boss and marks the map as a boss map.
                        enemyList.Add(new EnemyActor_BossOne(contentManager.Load<Texture2D>("Image/player/player"),
                                new Vector2(x * Tile.width, (y * Tile.height) - 2),
                                this));
                        isBossMap = true;
                    }
                    //boss2
                    if (layer[x, y] == 901)
                    {
                        enemyList.Add(new EnemyActor_BossTwo(contentManager.Load<Texture2D>("Image/player/player"),
                                new Vector2(x * Tile.width, (y * Tile.height) - 2),
                                this));
                        isBossMap = true;
                    }
                    //boss3
                    if (layer[x, y] == 902)
                    {
                        enemyList.Add(new EnemyActor_BossThree(contentManager.Load<Texture2D>("Image/player/player"),
                        new Vector2(x * Tile.width, (y * Tile.height) - 2),
                        this));
                        isBossMap = true;
                    }
                    //boss4
                    if (layer[x, y] == 903)
                    {
                        enemyList.Add(new EnemyActor_BossFour(contentManager.Load<Texture2D>("Image/player/player"),
                        new Vector2(x * Tile.width, (y * Tile.height) - 2),
                        this));
                        isBossMap = true;
                    }
                    //boss5
                    if (layer[x, y] == 904)
                    {
                        enemyList.Add(new EnemyActor_BossFive(contentManager.Load<Texture2D>("Image/player/player"),
                        new Vector2(x * Tile.width, (y * Tile.height) - 2),
                        this));
                        isBossMap = true;
                    }

                    //Background objects
                    if (layer[x, y] == 9000)
                    background = new ParallaxBackground(new Vector2(-16f, -12f),
              contentManager.Load<Texture2D>("Image/backgrounds/world1back"), this);
                    // Each background code builds a new ParallaxBackground, so when several appear
                    // the last in scan order, with layer two after layer one, is kept.
                    if (layer[x, y] == 9001)
                        background = new ParallaxBackground(new Vector2(-16f, -12f),
              contentManager.Load<Texture2D>("Image/backgrounds/world2back"), this);
                    if (layer[x, y] == 9002)
                        background = new ParallaxBackground(new Vector2(-16f, -12f),
              contentManager.Load<Texture2D>("Image/backgrounds/world3back"), this);
                    if (layer[x, y] == 9003)
                        background = new ParallaxBackground(new Vector2(-16f, -12f),
              contentManager.Load<Texture2D>("Image/backgrounds/world4back"), this);
                    // After this last background check, music codes are read as offsets from their
                    // range start: 4012 places a MusicTriggerObject for track 12, 7003 plays track
                    // 3 at once while still loading, and 7007 sets bossMusicTrack to 7.
                    if (layer[x, y] == 9004)
                        background = new ParallaxBackground(new Vector2(-16f, -12f),
              contentManager.Load<Texture2D>("Image/backgrounds/world5back"), this);

                    //Music Triggers
                    if (layer[x, y] >= 4000 && layer[x, y] < 4030)
                        objectList.Add(new MusicTriggerObject(new Vector2(x * Tile.width, y * Tile.height), this,
                            layer[x,y] - 4000));

                    //Instant music change triggers
                    if (layer[x, y] >= 7000 && layer[x, y] < 7005)
                        AudioHandler.playImmediately(layer[x, y] - 7000);

                    //Boss Music Triggers.
                    if (layer[x, y] >= 7005 && layer[x, y] < 7011)
                        bossMusicTrack = layer[x, y] - 7000;
                }
            }
           }

        //Gets a structure map for a map data
        void getLevelData(string map)
        {
            //Level to load
            mapValueHash = getLevelHashTableData(map, 0, 1);
            //Enemy data to load
            enemyDataOneHash = getLevelHashTableData(map, 1, 2);
                        
            //Read text
            TextReader tr = new StreamReader("Content/Maps/"+map+".TXT");
            //read to end + close
            string filedata = tr.ReadToEnd();
            // The whole map file is read before splitting; the relative path resolves against the
            // working directory, not the content manager's root.
            tr.Close();

            //split the string into a string of the two layers
            string[] fileSplit = Regex.Split(filedata, "const");

            //Split and load level data
            layerOne = dataHelper(fileSplit[1], layerOne);
            // Text before the first "const" is discarded, the next two blocks become the layers
            // and any later blocks are ignored; fewer than two "const" markers throws
            // IndexOutOfRangeException. Both hashtables are filled first because dataHelper
            // translates every value through mapValueHash.
            layerTwo = dataHelper(fileSplit[2], layerTwo);
        }

        //This is a refactor I did, I seriously don't want to talk about it
        int[,] dataHelper(string tempString, int[,] levelData)
        {
            //Linq and string manip
            tempString = tempString.Replace(" \r\n", "");

            // The Replace before this joins any line ending in a space onto the next one;
            // splitting on CRLF means a file with bare LF endings comes back as a single line.
            string[] tempLines = Regex.Split(tempString, "\r\n");

            List<string> tempList = tempLines.ToList();

            // Drops the rest of the declaration line after "const", then the block's last three
            // lines; a block shorter than four lines makes RemoveRange throw.
            tempList.RemoveAt(0);
            tempList.RemoveRange(tempList.Count() - 3, 3);

            // Strips braces from each row: "{ 1,0,999 }," becomes "1,0,999 " and a final "{
            // 1,0,999 }" becomes "1,0,999"; int.Parse accepts the leftover surrounding spaces.
            for (int i = 0; i < tempList.Count(); i++)
                tempList[i] = tempList[i].Replace("{ ", "").Replace("},", "").Replace(" }", "");

            tempLines = tempList.ToArray();

            //populate level data
            levelData = new int[Regex.Split(tempLines[0], ",").GetLength(0),
                tempLines.GetLength(0)];

            // levelData is sized as the first row's value count by the row count and indexed
            // [column, row] to match tileGrid[x, y]; a row longer than the first throws
            // IndexOutOfRangeException, a shorter one leaves zeros at its end.
            for (int lineCounter = 0; lineCounter < tempLines.Count(); lineCounter++)
            {
                //line reader
                string[] lineString = Regex.Split(tempLines[lineCounter], ",");

                //Filling array
                for (int valueCounter = 0; valueCounter < lineString.Count(); valueCounter++)
                {
                    // Each raw number is a key into mapValueHash; a missing key makes the
                    // Hashtable return null and the cast to int throws, so every number used in a
                    // map needs a row in structure.TXT. With a row 40,92,7, a 40 in the map
                    // becomes code 92, a grunt.
                    levelData[valueCounter, lineCounter] = (int)mapValueHash[int.Parse(lineString[valueCounter])];
                }
            }

            // The levelData argument is never read; callers must store this returned array, as
            // getLevelData does.
            return levelData;
        }

        //this is a mess
        //gets the hashtable data for different types of level data
        Hashtable getLevelHashTableData(string map, int begin, int end)
        {
            //final hash returned
            Hashtable tempHashtable = new Hashtable();
            //Strings to parse with
            string tempString;
            // Rereads structure.TXT on every call, and getLevelData calls it twice per level with
            // different column pairs.
            string[] fileSplit;
            string[] tempLines;

            //Read the structure data for levels
            TextReader tr = new StreamReader("Content/Maps/structure.TXT");
            string filedata = tr.ReadToEnd();
            tr.Close();

            //Split it at begining of first map
            fileSplit = Regex.Split(filedata, "const");
            // The table is the text before the first "const" in structure.TXT; with no "const" at
            // all, fileSplit[0] is the whole file.
            tempString = fileSplit[0];

            //if structure.TXT's structure is ever changed,
            //this all has to be changed

            //element 0 is the identifying key-element 1 is the level value.
            tempLines = Regex.Split(tempString, "\r\n");

            List<string> tempList = tempLines.ToList();

            // Same trimming as dataHelper: first line and last three dropped, then braces removed,
            // but lines ending in a space are not joined first.
            tempList.RemoveAt(0);
            tempList.RemoveRange(tempList.Count() - 3, 3);

            for (int i = 0; i < tempList.Count(); i++)
                tempList[i] = tempList[i].Replace("{ ", "").Replace("},", "").Replace(" }", "");

            tempLines = tempList.ToArray();

            //populate hashtable, makes it easy to convert my ints to level data
            for (int hashCounter = 0; hashCounter < tempLines.Count(); hashCounter++)
            {
                string[] tempLine = Regex.Split(tempLines[hashCounter], ",");

                // Column begin is the key and column end the value: for row 40,92,7, (0, 1) stores
                // 40 to 92 and (1, 2) stores 92 to 7. Hashtable.Add throws on a repeated key, so
                // the key column must hold unique values, and a row with too few columns throws
                // IndexOutOfRangeException.
                tempHashtable.Add(int.Parse(tempLine[begin]), int.Parse(tempLine[end]));
            }

            return tempHashtable;
        }

        //tidy up!
        void tidyUp()
        {
            //Remove bullets from lists and dispose overflow ones
            for (int i = 0; i < bulletList.Count; i++)
            {
                // Bullets flagged disposeBullet lose their physics body and geometry before
                // removal; i-- after RemoveAt re-checks the element that shifted into slot i, so
                // for flags [true, true, false] both leading bullets go.
                if (bulletList[i].disposeBullet)
                {
                    bulletList[i].bulletBody.Dispose();
                    bulletList[i].bulletGeom.Dispose();
                    bulletList.RemoveAt(i);
                    i--;
                }
            }

            //Remove dead/offscreen enemies from their lists and dispose them
            for (int i = 0; i < enemyList.Count; i++)
            {
                // Dead enemies get the same dispose-then-remove handling and the same i-- step.
                if (enemyList[i].enemyDead)
                {
                    enemyList[i].enemyGeom.Dispose();
                    enemyList[i].enemyBody.Dispose();
                    enemyList.RemoveAt(i);
                    i--;
                }
            }

            //Reload tiles that cameramove behind
            int xStart = (int)Math.Abs(cameraX) / Tile.width;
            // xStart is the tile column under the camera's left edge, and cameraTiles is the width
            // of the window the loops below work around.
            int cameraTiles = 15;

            // Reloading covers columns from xStart to four past the 15-column window and disposal
            // covers the two columns left of xStart, both clamped to the grid: with xStart 10 and
            // a 100-column grid, leftTiles is 8 and rightTiles 29; with a 25-column grid,
            // rightTiles is 25.
            int leftTiles = xStart - 2 < 0 ? 0 : xStart - 2;
            int rightTiles = xStart + cameraTiles + 4 > tileGrid.GetLength(0) ?
                tileGrid.GetLength(0) : xStart + cameraTiles + 4;

            //Reload right tiles that need to be reloaded
            for (int j = xStart; j < rightTiles; j++)
                for (int i = 0; i < tileGrid.GetLength(1); i++)
                {
                    // Starts tiles that are neither active nor used; used marks tiles already
                    // disposed behind the camera, so those never restart even if the camera moves
                    // back left.
                    if (tileGrid[j, i] != null)
                        if (!tileGrid[j, i].active && !tileGrid[j, i].used)
                            tileGrid[j, i].StartUpTile();
                }
            
            //Get rid of tiles that need to be disposed because the camera moves past them 
            //Should save memory space.
            for (int j = leftTiles; j < xStart; j++)
                for (int i = 0; i < tileGrid.GetLength(1); i++)
                {
                    // Disposes only active tiles whose left edge lies left of the camera's left
                    // edge, and never alwaysActive ones.
                    if (tileGrid[j, i] != null)
                        if (tileGrid[j, i].active && tileGrid[j, i].position.X < Math.Abs(cameraX) &&
                            !tileGrid[j,i].alwaysActive)
                        {
                            // Disposing body and geometry takes the tile out of physics; setting
                            // used afterwards keeps the reload loop from starting it again.
                            tileGrid[j, i].tileBody.Dispose();
                            tileGrid[j, i].tileGeom.Dispose();
                            tileGrid[j, i].active = false;
                            tileGrid[j, i].used = true;
                        }
                }

            //Once every 120 ticks, reset tidyup-dispose bullets that are off the screen
            //the getting-dirty segment of the code
            //It isn't pretty but it gets the job done!
            tidyUpTimer++;
            // The timer counts tidyUp calls, which happen once per Update, so this bullet sweep
            // runs on every 120th Update.
            if (tidyUpTimer >= 120)
            {
                for (int i = 0; i < bulletList.Count; i++)
                {
                    // Keeps bullets within 100 pixels of the camera horizontally and with Y from
                    // -100 to 340; with cameraX -640 the kept X range is 540 to 1220 (640 + 480 +
                    // 100). The 340 is a literal, not derived from cameraHeight.
                    if (bulletList[i].bulletBody.Position.X >
                       Math.Abs(cameraX) + cameraWidth + 100 ||
                        bulletList[i].bulletBody.Position.X <
                       Math.Abs(cameraX) - 100 ||
                        bulletList[i].bulletBody.Position.Y >
                        340f || bulletList[i].bulletBody.Position.Y <
                        -100f)
                    {
                        bulletList[i].bulletBody.Dispose();
                        bulletList[i].bulletGeom.Dispose();
                        bulletList.RemoveAt(i);
                        i--;
                    }
                }
                tidyUpTimer = 0;
            }
        }
        //Update the logic
        public void Update(GameTime gameTime)
        {
            //Update the background's camera offset
            background.Update(gameTime);

            //Update all fo the enemies
            foreach (EnemyActorBase e in enemyList)
                e.Update(gameTime);
            //update all of the tiles
            foreach (Tile t in tileGrid)
                if (t != null)
                    t.Update(gameTime);
            //update all objects like checkpoints and ladders
            foreach (ObjectBase o in objectList)
                o.Update(gameTime);

            //update all of the bullets
            foreach (Bullet b in bulletList)
                b.Update(gameTime);
            
            //Get rid of unneeded objects in the game world
            tidyUp();

            //Update player
            player.Update(gameTime);         

            //Collisions
            collision.Update(gameTime);

            //Physics
            sim.Update(gameTime.ElapsedGameTime.Milliseconds * .001f);
        }
        //Draw level
        public void Draw(SpriteBatch spriteBatch)
        {
            // The background draws first so tiles, actors and bullets appear over it.
            background.Draw(spriteBatch);

            //draw the camera positions tiles only- save memory by not animating tiles behind the player.
            int xStart = (int)Math.Abs(cameraX) / Tile.width;
            int cameraTiles = 15;

            // Draws columns from xStart to two past the 15-column window, clamped to the grid
            // width: xStart 10 on a wide grid draws columns 10 to 26.
            int end = xStart + cameraTiles + 2 > tileGrid.GetLength(0) ? 
                tileGrid.GetLength(0) : xStart + cameraTiles + 2;

            for (int j = xStart; j < end; j++)
                for (int i = 0; i < tileGrid.GetLength(1); i++)
                {
                    if (tileGrid[j, i] != null)
                        tileGrid[j, i].Draw(spriteBatch);
                }

            //draw moving tiles- the ones handed off to the physics handler that aren't used up
            foreach (Tile t in tileGrid)
                if (t != null)
                    if (t.tileBody != null)
                        if(!t.tileBody.IsStatic && !t.used)
                        t.Draw(spriteBatch);

            //Draw player
            player.Draw(spriteBatch); 

            //Draw enemies
            foreach (EnemyActorBase e in enemyList)
                e.Draw(spriteBatch);

            //draw all objects (handler objects)
            foreach (ObjectBase o in objectList)
                o.Draw(spriteBatch);

            //draw all bullets (handler objects)
            foreach (Bullet b in bulletList)
                b.Draw(spriteBatch);
        }
    }
}
