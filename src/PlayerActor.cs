/*
 * The player character is built on a physics body and moved by gamepad input each frame. Update
 * runs at most one of several modes: the death animation, the warp-up exit, normal input, the boss
 * intro text, knockback, or a scripted walk toward the boss. It then refreshes the custom hitbox,
 * the camera and the gun. The geom's collision handler sets player state during the physics step:
 * it starts climbing or hangrailing, snaps the player to the ground, starts jumps on ceilings and
 * applies damage. Input then reads that state, and it resets Climbing and Hangrailing to Falling
 * every frame, so those states last only while contacts keep setting them again.
 */
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using Microsoft.Xna.Framework.GamerServices;

namespace Badass
{
    class PlayerActor : BaseActor
    {
        public const int playerWidth = 16;
        public const int playerHeight = 32;

        /// <summary>
        /// Defines a state for the player.
        /// </summary>
        enum PlayerState
        {
            Falling,
            Jumping,
            Grounded,
            Climbing,
            Hangrailing,
            MovingPlatform,
        }

        PlayerState playerState;

        public Body playerBody;
        Geom playerGeom;
        public Gun currentGun;
        public Texture2D playerTexture;

        public Vector2 lastPosition;
        public Vector2 positionOnCamera;

        public double jumpTimer;
        
        public bool playerDead = false;

        public bool playerDying = false;
        double dyingAnimationTimer = 0;

        public bool startOfJump = false;
        public double startOfJumpTimer = 0;

        public bool loseControl;
        public bool bossBegun;

        public bool godMode;
        public int health;

        double beginningOfFall;
        bool jumpFallBeginning;

        /// <summary>
        /// Counts Input calls since the last ground contact while Grounded; the ground branch of
        /// OnCollision resets it to 0.
        /// </summary>
        int contactFrames = 0; //8 is Static coll category
        public bool onMovingPlatform;

        public bool zeroGravity;

        CustomCollisionData playerCollision;

        bool fullyGrounded;
        /// <summary>
        /// Y the body is pinned to while standing, captured on the first ground contact after each
        /// landing.
        /// </summary>
        float groundedYPosition;

        double skipLevelTimer;

        public bool invulnerability;
        public double invulnerabilityTimer = 0;
        bool invulnFlicker;
        /// <summary>
        /// Seconds since the last colour flip; Draw shows yellow only on alternate 0.1 s phases.
        /// </summary>
        double invulnFlickerTimer;

        bool knockBacked;
        double knockBackTimer = 0;
        int knockBackDirection;

        int knockBackJitter;

        public bool bossText;
        double bossTextTimer = 0;
        int bossTextFlash = 0;

        /// <summary>
        /// Progress through the button sequence in CheatInput, from 0 up to 8.
        /// </summary>
        int cheat;

        public bool warpUp = false;
        int warpUpCounter = 0;

        /// <summary>
        /// Creates a new PlayerActor class that the player controls.
        /// </summary>
        /// <param name="actorTexture">The sprite information of the Player
        ///  character.</param>
        /// <param name="actorPosition">The current position of the player.</param>
        /// <param name="currentLevel">The level the playeris currently playing.</param>
        public PlayerActor(Texture2D actorTexture, Vector2 actorPosition, Level currentLevel)
            : base(actorTexture, actorPosition, currentLevel)
        {
            playerTexture = actorTexture;

            lastPosition = actorPosition;

            playerDead = false;

            playerState = PlayerState.Falling;

            // Body is 16 by 32 with mass 20; infinite moment of inertia stops contacts from
            // rotating it.
            actorBody = BodyFactory.Instance.CreateRectangleBody(currentLevel.sim, playerWidth, playerHeight, 20f);
            playerBody = actorBody;
            playerBody.MomentOfInertia = float.PositiveInfinity;
            playerBody.Position = lastPosition;
            playerBody.LinearDragCoefficient = 0.4f;
            playerGeom = GeomFactory.Instance.CreateRectangleGeom(currentLevel.sim, playerBody, playerWidth, playerHeight);
            playerGeom.RestitutionCoefficient = 0f;
            playerGeom.CollisionCategories = CollisionCategory.Cat1;
            playerGeom.CollidesWith = CollisionCategory.All & ~CollisionCategory.Cat3; //All except category 3
            playerGeom.OnCollision += OnCollision;

            // Power 80, bullet and gun scale 1, no penetration, 100 ms between bursts, one bullet
            // per burst and no gap. The first stick push fires at once.
            currentGun = new Gun(this, currentLevel.contentManager.Load<Texture2D>("Image/guns/normal"), Gun.BulletType.Player, 80, 1, 1, false, 100, 1, 0, true);

            jumpTimer = 0;

            positionOnCamera.X = 0;
            positionOnCamera.Y = lastPosition.Y;

            // Hitbox is centred on the body: its top-left corner is the position minus (8,16).
            playerCollision = new CustomCollisionData(new FloatRectangle(playerBody.Position.X - playerWidth / 2, playerBody.Position.Y - playerHeight / 2, playerWidth, playerHeight));
            playerCollision.AddBody(playerBody);
            Level.collision.AddPlayerCustomCollisionData(playerCollision);

            // Any other difficulty value leaves health at its default of 0.
            if (Settings.currentDifficulty == Difficulty.Easy)
                health = 5;
            else if (Settings.currentDifficulty == Difficulty.Normal)
                health = 3;
            else if (Settings.currentDifficulty == Difficulty.Hard)
                health = 1;

            // Vertical draw offset in pixels while knocked back; KnockBack flips its sign every
            // 100 ms.
            knockBackJitter = 2;
        }

        bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            // Clearing this whenever not Grounded makes the next ground contact capture a fresh
            // snap height.
            if (playerState != PlayerState.Grounded)
                fullyGrounded = false;

            //If player touches the ceiling
            if (geom2.CollisionCategories == CollisionCategory.Cat6)
            {
                // Touching a ceiling switches to Jumping, so Input turns it into Falling once
                // vertical velocity reaches -10.
                playerState = PlayerState.Jumping;
                if (!zeroGravity)
                    startOfJump = true;
                return true;
            }

            //Prevent player/static body from sticking together
            if (geom2.CollisionCategories == CollisionCategory.Cat4)
            {
                // Only ground contacts while Grounded reset contactFrames; a contact with a tile
                // tagged PlatformBelow does not.
                if(playerState == PlayerState.Grounded)
                {
                    if((string)geom2.Tag != "PlatformBelow")
                    {
                        contactFrames = 0;
                        if (!fullyGrounded)
                        {
                            fullyGrounded = true;
                            // Separation sign is applied by gravity direction. With body Y 100 and
                            // Separation -0.5, gravity (0,300) gives 99.5 and any other gravity
                            // gives 100.5.
                            if(currentLevel.sim.Gravity == new Vector2(0, 300))
                                groundedYPosition = geom1.Body.Position.Y + contactList[0].Separation; 
                            else
                                groundedYPosition = geom1.Body.Position.Y - contactList[0].Separation;
                        }      
                        // Y is pinned on every ground contact, not only the first, so the body
                        // cannot sink or bounce while standing.
                        if (fullyGrounded)
                            geom1.Body.Position = new Vector2(geom1.Body.Position.X, groundedYPosition);
                        if (!zeroGravity)
                            playerBody.LinearVelocity = new Vector2(playerBody.LinearVelocity.X, 0);
                    }
                }
            }

            // Hazard categories; anything tagged negativetile is skipped and falls through to the
            // later checks.
            if (geom2.CollisionCategories == CollisionCategory.Cat3 ||
                geom2.CollisionCategories == CollisionCategory.Cat2 ||
                geom2.CollisionCategories == CollisionCategory.Cat9 ||
                geom2.CollisionCategories == CollisionCategory.Cat11)
            {
                if((string)geom2.Tag != "negativetile")
                {
                    // One point of damage, then invulnerability, which Update ends after 2
                    // seconds.
                    if(!godMode && !invulnerability)
                    {
                        AudioHandler.playSoundEffect("playerHurt");
                        playerBody.IgnoreGravity = false;
                        health--;
                        invulnerability = true;

                        // Knockback pushes away from the hazard: a hazard at or right of the
                        // player gives -1, which is leftwards.
                        if (geom2.Body.Position.X >= geom1.Body.Position.X)
                            knockBackDirection = -1;
                        else
                            knockBackDirection = 1;

                        // Only exactly 0 starts dying; any other count starts a knockback.
                        if (health == 0)
                        {
                            AudioHandler.playSoundEffect("playerDead");
                            playerDying = true;
                        }
                        else
                            knockBacked = true;
                    }
                    return false; //No spikes allowed inside the platform
                }
            }

            if (geom2.CollisionCategories == CollisionCategory.Cat5)
            {
                // Ladders are ignored for the first 0.25 s after a hit. After that, a grab needs
                // the player's X strictly within 1 unit of the ladder's X and no jump just
                // started.
                if (invulnerability && invulnerabilityTimer <= 0.25)
                    return false;
                else if (geom1.Body.Position.X < geom2.Body.Position.X + 1 && geom1.Body.Position.X > geom2.Body.Position.X - 1 && !startOfJump)
                {
                    playerBody.LinearVelocity = Vector2.Zero;
                    playerBody.IgnoreGravity = true;
                    playerState = PlayerState.Climbing;
                }
                // Ladders never block movement, whether or not they are grabbed.
                return false;
            }
            else if (geom2.CollisionCategories == CollisionCategory.Cat7)
            {
                // startOfJump stops the player grabbing the rail again straight after jumping off
                // it.
                if (!startOfJump)
                {
                    playerState = PlayerState.Hangrailing;
                }
                return false;
            }

            // Any other category gets a normal physical response.
            return true;
        }

        public void Update(GameTime gameTime)
        {
            if (playerDying)
            {
                DyingAnimation(gameTime);
            }
            else
            {
                if (invulnerability)
                {
                    // Invulnerability counts in seconds; it lasts 2 s, with the flicker flipping
                    // every 0.1 s.
                    invulnerabilityTimer += gameTime.ElapsedGameTime.TotalSeconds;
                    invulnFlickerTimer += gameTime.ElapsedGameTime.TotalSeconds;
                    if (invulnFlickerTimer >= 0.1f)
                    {
                        invulnFlicker = !invulnFlicker;
                        invulnFlickerTimer = 0;
                    }

                    if (invulnerabilityTimer >= 2)
                    {
                        invulnerabilityTimer = 0;
                        invulnerability = false;
                    }
                }
               
                // Modes are checked in priority order, and only one runs per frame.
                if (warpUp)
                    moveUp();
                //Get the state of the controller/keyboard.
                else if (!loseControl && !knockBacked)
                {
                    GamePadState gamePadState = GamePad.GetState(Settings.globalController);
                    limitVelocity(gamePadState, LevelHandler.oldGamePadState);
                    Input(gameTime, gamePadState, LevelHandler.oldGamePadState);
                    // The previous state is stored after Input, so edge checks compare this frame
                    // with the last one.
                    LevelHandler.oldGamePadState = gamePadState;
                }
                else if (bossText)
                    bossTextUpdate(gameTime);
                else if(knockBacked && !loseControl)
                    KnockBack(gameTime);
                else
                    moveToBoss();
                
                // The custom hitbox is moved after this frame's movement so it matches the body.
                playerCollision.hitBox = new FloatRectangle(playerBody.Position.X - playerWidth / 2, playerBody.Position.Y - playerHeight / 2, playerWidth, playerHeight);
            }

            // Camera and gun still update while dying.
            UpdateCamera(gameTime);
            currentGun.Update(gameTime);
        }

        void limitVelocity(GamePadState gamePadState, GamePadState oldGamePadState)
        {
            if(!currentLevel.handler.demoMode)
                if (gamePadState.IsButtonDown(Buttons.Start) || Guide.IsVisible)
                    currentLevel.handler.Pause();

            if(SaveHandler.saveData.cheats && !currentLevel.handler.demoMode)
            {
                if (gamePadState.IsButtonDown(Buttons.RightStick) && !oldGamePadState.IsButtonDown(Buttons.RightStick))
                    godMode = !godMode;

                // Counts frames where RightTrigger is held both now and last frame; 200 such
                // frames in a row complete the level.
                if (gamePadState.IsButtonDown(Buttons.RightTrigger) && oldGamePadState.IsButtonDown(Buttons.RightTrigger))
                {
                    skipLevelTimer++;
                    if (skipLevelTimer >= 200)
                    {
                        currentLevel.levelComplete = true;
                        skipLevelTimer = 0;
                    }
                }
                else
                    skipLevelTimer = 0;

                // While RightShoulder is held, collision is off and the body is static and moved 5
                // units right per frame. Releasing it restores collision.
                if (gamePadState.IsButtonDown(Buttons.RightShoulder))
                {
                    Level.collision.collisionEnabled = false;
                    playerGeom.CollisionEnabled = false;
                    playerBody.IsStatic = true;
                    playerBody.Position = new Vector2(playerBody.Position.X + 5, playerBody.Position.Y);
                }
                else
                {
                    Level.collision.collisionEnabled = true;
                    playerGeom.CollisionEnabled = true;
                    playerBody.IsStatic = false;
                }
            }

            //X movement
            if ((!gamePadState.IsButtonDown(Buttons.DPadRight) && oldGamePadState.IsButtonDown(Buttons.DPadRight)) ||
                (!gamePadState.IsButtonDown(Buttons.LeftThumbstickRight) && oldGamePadState.IsButtonDown(Buttons.LeftThumbstickRight)))
            {
                // Releasing a direction quarters horizontal speed, so 40 becomes 10.
                playerBody.LinearVelocity.X = playerBody.LinearVelocity.X / 4;
            }
            if ((!gamePadState.IsButtonDown(Buttons.DPadLeft) && oldGamePadState.IsButtonDown(Buttons.DPadLeft)) ||
                (!gamePadState.IsButtonDown(Buttons.LeftThumbstickLeft) && oldGamePadState.IsButtonDown(Buttons.LeftThumbstickLeft)))
            {
                playerBody.LinearVelocity.X = playerBody.LinearVelocity.X / 4;
            }

            if (!zeroGravity)
            {
                // Falls are capped at 200. Rises are capped at 100 except while Jumping, so the
                // jump force is not clipped.
                if (playerBody.LinearVelocity.Y > 200)
                    playerBody.LinearVelocity.Y = 200;

                //Limit the players Y axis
                if (playerState != PlayerState.Jumping)
                {
                    if (playerBody.LinearVelocity.Y < -100)
                        playerBody.LinearVelocity.Y = -100;
                }
            }
        }

        void moveToBoss()
        {
            playerBody.IsStatic = false;
            // A huge mass makes contacts barely affect the body while it moves right 1 unit per
            // frame.
            playerBody.Position = new Vector2(playerBody.Position.X + 1, playerBody.Position.Y);
            playerBody.Mass = 50000000;
            // Stops 256 units before the level's right edge (tile columns times Tile.width), then
            // starts the boss intro.
            if(playerBody.Position.X >= currentLevel.tileGrid.GetLength(0) * Tile.width - 256)
            {
                playerBody.Mass = 20f;
                playerBody.LinearVelocity = Vector2.Zero;
                bossText = true;
                AudioHandler.playImmediately(currentLevel.bossMusicTrack);
            }
        }

        void moveUp()
        {
            if (playerGeom != null)
                playerGeom.Dispose();

            // Rise speed is 1 for the first 20 frames, 2 for the next 20, then 3; the level
            // completes at Y <= -20.
            int warpUpSpeed = 1;
            playerBody.IgnoreGravity = true;
            warpUpCounter++;
            if (warpUpCounter > 20)
                warpUpSpeed = 2;
            if (warpUpCounter > 40)
                warpUpSpeed = 3;
            playerBody.Position = new Vector2(playerBody.Position.X, playerBody.Position.Y - warpUpSpeed);

            if(playerBody.Position.Y <= -20)
                currentLevel.levelComplete = true;
        }

        void bossTextUpdate(GameTime gameTime)
        {
            bossTextFlash++;
            bossTextTimer += gameTime.ElapsedGameTime.TotalSeconds;
            // The screen tint toggles every 45 frames for 3 seconds.
            if (bossTextFlash % 45 == 0)
                currentLevel.handler.tintScreen = !currentLevel.handler.tintScreen;
            if (bossTextTimer >= 3)
            {
                currentLevel.handler.tintScreen = false;
                bossTextTimer = 0;
                bossTextFlash = 0;
                bossText = false;
                // bossBegun stops UpdateCamera from taking control away again.
                bossBegun = true;
                loseControl = false;
            }
        }

        void KnockBack(GameTime gameTime)
        {
            double lastTimer = knockBackTimer;
            knockBackTimer += gameTime.ElapsedGameTime.TotalMilliseconds;

            // Comparing with lastTimer makes each 100 ms crossing flip the jitter once, whatever
            // the frame time. Four flips return it to its starting sign.
            if (lastTimer < 100 && knockBackTimer >= 100)
                knockBackJitter = -knockBackJitter;
            if (lastTimer < 200 && knockBackTimer >= 200)
                knockBackJitter = -knockBackJitter;
            if (lastTimer < 300 && knockBackTimer >= 300)
                knockBackJitter = -knockBackJitter;
            if (lastTimer < 400 && knockBackTimer >= 400)
                knockBackJitter = -knockBackJitter;

            if (knockBackTimer >= 500)
            {
                knockBackTimer = 0;
                knockBacked = false;
            }
            else
                playerBody.Position = new Vector2(playerBody.Position.X + 0.5f * knockBackDirection, playerBody.Position.Y);
        }

        void Input(GameTime gameTime, GamePadState gamePadState, GamePadState oldGamePadState)
        {
            // Five Input calls without ground contact drop Grounded to Falling.
            if(contactFrames >= 5 && playerState == PlayerState.Grounded)
                playerState = PlayerState.Falling;

            //Fix for grapple platforms
            if (startOfJump)
            {
                // startOfJump lasts just over 150 ms. During it, ladders and hangrails cannot be
                // grabbed.
                startOfJumpTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
                if (startOfJumpTimer > 150)
                {
                    startOfJumpTimer = 0;
                    startOfJump = false;
                }
            }
            //Check if the player is grounded (when to play the landing animation).
            if (playerBody.LinearVelocity.Y >= -10 && playerBody.LinearVelocity.Y <= 20
                && playerState == PlayerState.Falling && !jumpFallBeginning)
                playerState = PlayerState.Grounded;

            //Beginning of the fall
            if (playerBody.LinearVelocity.Y >= -10 && playerState == PlayerState.Jumping)
            {
                playerState = PlayerState.Falling;
                jumpFallBeginning = true;
            }

            //End of the beginning fall
            if (jumpFallBeginning)
            {
                beginningOfFall += gameTime.ElapsedGameTime.TotalMilliseconds;

                if (beginningOfFall >= 175)
                {
                    jumpFallBeginning = false;
                    beginningOfFall = 0;
                }
            }

            // The condition groups as (not Climbing and not Hangrailing) or demoMode. Demo mode
            // only walks right.
            if (playerState != PlayerState.Climbing
                && playerState != PlayerState.Hangrailing || currentLevel.handler.demoMode)
            {
                playerBody.IgnoreGravity = false;
                //Move Left
                if (!currentLevel.handler.demoMode)
                    if (gamePadState.IsButtonDown(Buttons.DPadLeft) ||
                    gamePadState.IsButtonDown(Buttons.LeftThumbstickLeft))
                    {
                        playerBody.Position = new Vector2(playerBody.Position.X - 1, playerBody.Position.Y);
                    }

                //Move Right
                if (gamePadState.IsButtonDown(Buttons.DPadRight) ||
                    gamePadState.IsButtonDown(Buttons.LeftThumbstickRight) || currentLevel.handler.demoMode)
                {
                    playerBody.Position = new Vector2(playerBody.Position.X + 1, playerBody.Position.Y);
                    // Moving right cancels any leftward velocity but keeps leftward momentum when
                    // moving left.
                    if(playerBody.LinearVelocity.X < 0)
                        playerBody.LinearVelocity = new Vector2(0, playerBody.LinearVelocity.Y);
                }
            }

            //Up or down when climbing
            if (playerState == PlayerState.Climbing)
            {
                if (gamePadState.IsButtonDown(Buttons.DPadUp) ||
                    gamePadState.IsButtonDown(Buttons.LeftThumbstickUp))
                    playerBody.Position = new Vector2(playerBody.Position.X, playerBody.Position.Y - 0.5f);
                if (gamePadState.IsButtonDown(Buttons.DPadDown) ||
                    gamePadState.IsButtonDown(Buttons.LeftThumbstickDown))
                    playerBody.Position = new Vector2(playerBody.Position.X, playerBody.Position.Y + 0.5f);
            }

            if(playerState == PlayerState.Hangrailing)
            {
                if (gamePadState.IsButtonDown(Buttons.DPadLeft) ||
                    gamePadState.IsButtonDown(Buttons.LeftThumbstickLeft))
                    playerBody.Position = new Vector2(playerBody.Position.X - 0.65f, playerBody.Position.Y);
                if (gamePadState.IsButtonDown(Buttons.DPadRight) ||
                    gamePadState.IsButtonDown(Buttons.LeftThumbstickRight))
                    playerBody.Position = new Vector2(playerBody.Position.X + 0.65f, playerBody.Position.Y);

            }

            //Jump
            if (!currentLevel.handler.demoMode)
                if (gamePadState.IsButtonDown(SaveHandler.saveData.jumpButton) &&
                    oldGamePadState.IsButtonDown(SaveHandler.saveData.jumpButton) == false)
                {
                    if (playerState == PlayerState.Grounded ||
                        playerState == PlayerState.Climbing || playerState == PlayerState.Hangrailing || onMovingPlatform)
                    {
                        if (!zeroGravity)
                        {
                            // Down plus jump on a hangrail drops off it instead of jumping.
                            if ((gamePadState.IsButtonDown(Buttons.DPadDown) && playerState == PlayerState.Hangrailing) ||
                                (gamePadState.IsButtonDown(Buttons.LeftThumbstickDown) && playerState == PlayerState.Hangrailing))
                            {
                                playerState = PlayerState.Falling;
                            }
                            else
                            {
                                AudioHandler.playSoundEffect("jump");
                                playerState = PlayerState.Jumping;
                                playerBody.Position = new Vector2(playerBody.Position.X, playerBody.Position.Y);
                                playerBody.LinearVelocity = new Vector2(playerBody.LinearVelocity.X, 0);
                                // A single -350000 force is applied after zeroing vertical
                                // velocity, so every jump starts the same way.
                                playerBody.ApplyForce(new Vector2(0, -350000));
                            }
                        }
                        else
                        {
                            AudioHandler.playSoundEffect("jump");
                            playerBody.LinearVelocity = Vector2.Zero;
                            // With zero gravity, jumping flips the world gravity. (0,-300) becomes
                            // (0,300), and any other value becomes (0,-300).
                            if (currentLevel.sim.Gravity == new Vector2(0, -300))
                                currentLevel.sim.Gravity = new Vector2(0, 300);
                            else
                                currentLevel.sim.Gravity = new Vector2(0, -300);
                      }
                      playerBody.IgnoreGravity = false;
                      startOfJump = true;
                    }
                }

            if(!currentLevel.handler.demoMode)
                if(gamePadState.ThumbSticks.Right.X != 0 || gamePadState.ThumbSticks.Right.Y != 0)
                    currentGun.Shoot(UpdateThumbStickAngle(new Vector2(gamePadState.ThumbSticks.Right.X, gamePadState.ThumbSticks.Right.Y)));

            // While standing on ground touched this frame, vertical velocity is held at 0.
            if (playerState == PlayerState.Grounded && contactFrames == 0 && !zeroGravity)
                playerBody.LinearVelocity = new Vector2(playerBody.LinearVelocity.X, 0);

            // Climbing and Hangrailing revert to Falling each frame, so they persist only while
            // OnCollision sets them again.
            if (playerState == PlayerState.Climbing || playerState == PlayerState.Hangrailing)
                playerState = PlayerState.Falling;

            CheatInput(gamePadState);
            // onMovingPlatform allows a jump only if it is set again before the next Input call.
            onMovingPlatform = false;
            // This count is reset by ground contact; if it reaches 5, the player falls.
            contactFrames++;
        }

        void CheatInput(GamePadState gamePadState)
        {
            // The sequence is LB, RB, Y, X, B, A, LT, RT, and moving the left stick sideways
            // resets it. Steps are checked one after another in the same call, so buttons held
            // together can advance several steps in one frame.
            if (gamePadState.IsButtonDown(Buttons.LeftThumbstickLeft) || gamePadState.IsButtonDown(Buttons.LeftThumbstickRight))
                cheat = 0;

            if (cheat == 0 && gamePadState.IsButtonDown(Buttons.LeftShoulder))
                cheat++;
            if (cheat == 1 && gamePadState.IsButtonDown(Buttons.RightShoulder))
                cheat++;
            if (cheat == 2 && gamePadState.IsButtonDown(Buttons.Y))
                cheat++;
            if (cheat == 3 && gamePadState.IsButtonDown(Buttons.X))
                cheat++;
            if (cheat == 4 && gamePadState.IsButtonDown(Buttons.B))
                cheat++;
            if (cheat == 5 && gamePadState.IsButtonDown(Buttons.A))
                cheat++;
            if (cheat == 6 && gamePadState.IsButtonDown(Buttons.LeftTrigger))
                cheat++;
            if (cheat == 7 && gamePadState.IsButtonDown(Buttons.RightTrigger))
                cheat++;
            if (cheat == 8)
            {
                SaveHandler.saveData.cheats = true;
                SaveHandler.saveData.cheatsUnlocked = true;
                cheat = 0;
            }
        }

        /// <summary>
        /// Calculates the angle of the thumbstick on the controller/gamepad.
        /// </summary>
        /// <param name="stick">The Thumbstick that you want to calculate the 
        /// angle of.</param>
        /// <returns>The angle of the given Thumbstick in radians.</returns>
        public float UpdateThumbStickAngle(Vector2 stick)
        {
            float angle = 0.0f;
            stick.Normalize();

            if (!float.IsNaN(stick.X) || !float.IsNaN(stick.Y))
            {
                // The result lies between -π and π and is negated for Gun.Shoot. Stick (0,1) gives
                // -π/2, which Shoot turns into bullet velocity (0,-5), straight up on screen.
                angle = (float)Math.Atan2(stick.Y, stick.X);
            }

            return -angle;
        }

        /// <summary>
        /// Updates the camera's position relative to where the player
        /// is in the level.
        /// </summary>
        private void UpdateCamera(GameTime gameTime)
        {
            // Find the distance the player has moved from the last frame.
            Vector2 moveDistance = playerBody.Position - lastPosition;

            // Set last position to the current position for the next frame.
            lastPosition = playerBody.Position;
            // positionOnCamera.X is the player's distance from the camera's left edge. Y starts at
            // the absolute Y and never scrolls.
            positionOnCamera += moveDistance;

            // Past 192 units from the left edge, the camera scrolls with the player until it
            // reaches the last tile column.
            if(positionOnCamera.X > 192 && 
                Math.Abs(currentLevel.cameraX) + Level.cameraWidth < currentLevel.tileGrid.GetLength(0) * Tile.width - Tile.width)
            {
                currentLevel.cameraX -= moveDistance.X;
                positionOnCamera.X -= moveDistance.X;
            }

            // Within 15 tiles of the right edge on a boss map, control is taken away and Update
            // runs moveToBoss.
            if (playerBody.Position.X >= currentLevel.tileGrid.GetLength(0) * Tile.width - Tile.width * 15 && currentLevel.isBossMap && !bossBegun)
                loseControl = true;

            //Correct the players position so they don't leave the screen
            if (positionOnCamera.X < 0)
                playerBody.Position = new Vector2(Math.Abs(currentLevel.cameraX), playerBody.Position.Y);
            if (positionOnCamera.X > Level.cameraWidth)
                playerBody.Position = new Vector2(Math.Abs(currentLevel.cameraX) + Level.cameraWidth, playerBody.Position.Y);

            // Falling below the camera's height kills the player.
            if(positionOnCamera.Y > Level.cameraHeight)
                playerDead = true;
        }

        void DyingAnimation(GameTime gameTime)
        {
            dyingAnimationTimer += gameTime.ElapsedGameTime.TotalMilliseconds;

            // For one second the body spins 0.1 rad per frame and flies up-left at (-50,-50) with
            // collision off. After that, playerDead is set.
            if (dyingAnimationTimer <= 1000)
            {
                playerCollision = null;
                playerGeom.CollisionEnabled = false;
                playerBody.Rotation += 0.1f;
                playerBody.LinearVelocity = new Vector2(-50, -50);
            }
            else
                playerDead = true;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // Drawn offset by the jitter while knocked back, tinted yellow on alternate
            // invulnerability phases, at layer 0.9, so the gun at layer 1 is drawn over it.
            spriteBatch.Draw(playerTexture, knockBacked ? new Vector2(playerBody.Position.X, playerBody.Position.Y + knockBackJitter) : playerBody.Position, null, (invulnerability && !invulnFlicker) ? Color.Yellow : Color.DarkSlateBlue, playerBody.Rotation,
                new Vector2(playerTexture.Width / 2, playerTexture.Height / 2), 1f,
                SpriteEffects.None, 0.9f);
            currentGun.Draw(spriteBatch);
        }
    }
}
