/*
 * Moves a physics-driven player out of the side of static tiles, and defines the enemy actors and
 * a blinking tile. CustomCollision pairs every registered player entry with every registered tile
 * entry each frame. An enemy stays idle until its spawn X enters the camera's horizontal window.
 * StartEnemy then builds its physics body and geometry and hooks the collision callback. From then
 * on, Update runs the subclass hooks additionToUpdateLoop and EnemyAction, or dyingAnimation once
 * a hit has brought health to zero. Subclasses change color, health and gun settings in their
 * constructors or StartEnemy overrides, and add behaviour through those hooks.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Badass {
    /// <summary>
    /// Holds the tile and player hit boxes that the side-push check in Update compares;
    /// collisionEnabled switches the whole check off.
    /// </summary>
    class CustomCollision {
        public List<CustomCollisionData> tileCollisionList;
        public List<CustomCollisionData> playerCollisionList;
        public bool collisionEnabled;

        public CustomCollision() {
            tileCollisionList = new List<CustomCollisionData>();
            playerCollisionList = new List<CustomCollisionData>();
            collisionEnabled = true;
        }

        public void AddCustomCollisionData(CustomCollisionData data) {
            tileCollisionList.Add(data);
        }

        public void AddPlayerCustomCollisionData(CustomCollisionData data) {
            playerCollisionList.Add(data);
        }

        /// <summary>
        /// Each pair is tested only if both entries have a body and the tile's body is static,
        /// using whatever hitBox values the entries hold at call time. The four "normal" values are
        /// signed edge gaps; an edge counts as touching when its gap is under 2 units. Example:
        /// player Left 30 and Right 46 against tile Left 45 and Right 61 gives rightNormal 1 and
        /// leftNormal -31, so bumpRight is set. If the vertical gaps are no larger, or a vertical
        /// bump is found, the horizontal push is cancelled.
        /// </summary>
        public void Update(GameTime gameTime) {
            if(collisionEnabled) {
                foreach(CustomCollisionData playerData in playerCollisionList) {
                    if(playerData.body != null) {
                        foreach(CustomCollisionData tileData in tileCollisionList) {
                            if(tileData.body != null) {
                                if(tileData.body.IsStatic) {
                                    if(playerData.hitBox.Intersects(tileData.hitBox)) {
                                        bool bumpLeft = false;
                                        bool bumpRight = false;
                                        bool bumpDown = false;
                                        bool bumpUp = false;

                                        float leftNormal = playerData.hitBox.Left - tileData.hitBox.Right;
                                        float rightNormal = playerData.hitBox.Right - tileData.hitBox.Left;
                                        float downNormal = playerData.hitBox.Bottom - tileData.hitBox.Top;
                                        float upNormal = playerData.hitBox.Top - tileData.hitBox.Bottom;

                                        // The side with the smaller overlap wins; ties go to the
                                        // right.
                                        if(Math.Abs(rightNormal) <= Math.Abs(leftNormal)) {
                                            if( Math.Abs(rightNormal) < 2f)
                                                bumpRight = true;
                                        } else if(Math.Abs(leftNormal) < 2f)
                                            bumpLeft = true;

                                        // A vertical gap at least as small as both horizontal gaps
                                        // means the contact is treated as top or bottom, so no
                                        // sideways push is applied.
                                        if( Math.Abs(downNormal) <= Math.Abs(leftNormal) && Math.Abs(downNormal) <= Math.Abs(rightNormal)) {
                                            bumpRight = false;
                                            bumpLeft = false;
                                        }
                                        if( Math.Abs(upNormal) <= Math.Abs(leftNormal) && Math.Abs(upNormal) <= Math.Abs(rightNormal)) {
                                            bumpRight = false;
                                            bumpLeft = false;
                                        }

                                        if( Math.Abs(upNormal) <= Math.Abs(downNormal)) {
                                            if( Math.Abs(upNormal) < 2f)
                                                bumpUp = true;
                                        } else if(Math.Abs(downNormal) < 2f)
                                            bumpDown = true;

                                        // The vertical flags only serve here, to cancel the
                                        // horizontal push.
                                        if(bumpUp || bumpDown) {
                                            bumpRight = false;
                                            bumpLeft = false;
                                        }

                                        if(bumpLeft) {
                                            // Positions the body so its centre sits half the
                                            // hit-box width outside the tile. In the example
                                            // above, the right-bump case below puts the centre at
                                            // X 45 - 8 = 37. Horizontal velocity is zeroed and
                                            // vertical velocity is kept.
                                            playerData.body.Position = new Vector2(tileData.hitBox.Right + playerData.hitBox.Width / 2, playerData.body.Position.Y);
                                            playerData.body.LinearVelocity = new Vector2(0, playerData.body.LinearVelocity.Y);
                                        }
                                        if(bumpRight) {
                                            playerData.body.Position = new Vector2(tileData.hitBox.Left - playerData.hitBox.Width / 2, playerData.body.Position.Y);
                                            playerData.body.LinearVelocity = new Vector2(0, playerData.body.LinearVelocity.Y);
                                        }
                                        if(bumpDown) {
                                        }
                                        if(bumpUp) {
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Pairs a hit box with the physics body that Update moves; entries whose body is still null
    /// are skipped.
    /// </summary>
    class CustomCollisionData {
        public FloatRectangle hitBox;
        public FarseerGames.FarseerPhysics.Dynamics.Body body;

        public CustomCollisionData(FloatRectangle hitBox) {
            this.hitBox = hitBox;
        }

        public void AddBody(FarseerGames.FarseerPhysics.Dynamics.Body body) {
            this.body = body;
        }

    }

    class BaseActor {
        Texture2D actorTexture;
        Vector2 actorPosition;
        public Level currentLevel;
        public FarseerGames.FarseerPhysics.Dynamics.Body actorBody;

        public BaseActor(Texture2D actorTexture, Vector2 actorPosition, Level currentLevel) {
            this.actorTexture = actorTexture;
            this.actorPosition = actorPosition;
            this.currentLevel = currentLevel;
        }
    }



    /// <summary>
    /// Base for enemies. The bool flags move one way over an enemy's life: not started, started,
    /// dying, dead. Other code reads enemyDead.
    /// </summary>
    abstract class EnemyActorBase : BaseActor {
        public bool onRail;
        public Texture2D enemyTexture;
        public Vector2 enemyLastPosition;

        public FarseerGames.FarseerPhysics.Dynamics.Body enemyBody;
        public FarseerGames.FarseerPhysics.Collisions.Geom enemyGeom;

        public Gun currentGun;

        public bool enemyDead;
        public bool enemyDying;
        public double deathAnimationTimer;
        public bool enemyStarted;

        public bool hasGun;

        public int health;
        public bool hitFlash;
        public double hitFlashTimer;
        public bool invincible;

        public bool isBoss;

        public int scale;

        protected Color enemyColor;

        /// <summary>
        /// Guards dyingAnimation so a boss freezes the level only on its first dying frame.
        /// </summary>
        private bool freezeOff;

        public EnemyActorBase(Texture2D actorTexture, Vector2 actorPosition, Level currentLevel) : this(actorTexture, actorPosition, currentLevel, 1) {
        }

        /// <summary>
        /// These template objects are shared by all enemies. They are built once per process, in
        /// the sim of the level passed to the first enemy constructed, and placed off-screen at
        /// (-100, -100). Scale-1 enemies clone them in StartEnemy.
        /// </summary>
        private static FarseerGames.FarseerPhysics.Dynamics.Body enemyBodyModel;
        private static FarseerGames.FarseerPhysics.Collisions.Geom enemyGeomModel;
        private static bool notFirst;

        public EnemyActorBase(Texture2D actorTexture, Vector2 actorPosition, Level currentLevel, int scale)
            : base(actorTexture, actorPosition, currentLevel) {
            if(!notFirst) {
                /* Load all the models */
                enemyBodyModel = FarseerGames.FarseerPhysics.Factories.BodyFactory.Instance.CreateRectangleBody(currentLevel.sim, 16, 32, 20);
                enemyBodyModel.Position = new Vector2(-100, -100);

                enemyGeomModel = FarseerGames.FarseerPhysics.Factories.GeomFactory.Instance.CreateRectangleGeom(currentLevel.sim, enemyBodyModel, 16, 32);

                notFirst = true;
            }

            this.enemyTexture = actorTexture;
            this.enemyLastPosition = actorPosition;
            this.enemyDead = false;
            this.hitFlash = false;
            this.hasGun = false;
            this.deathAnimationTimer = 0;
            this.health = 1;
            invincible = false;

            this.scale = scale;

            enemyColor = Color.Blue;
        }

        /// <summary>
        /// onRail is set by OnCollision and is cleared here on the next frame, turning gravity back
        /// on.
        /// </summary>
        public void Update(GameTime gameTime) {
            if(onRail) {
                enemyBody.IgnoreGravity = false;
                onRail = false;
            }

            if(hitFlash) {
                hitFlashTimer += gameTime.ElapsedGameTime.TotalSeconds;
                // A hit tints the enemy red for just over 0.1 seconds.
                if(hitFlashTimer > .1) {
                    hitFlashTimer = 0;
                    hitFlash = false;
                }
            }

            if(!enemyStarted) {
                // Activates once the spawn X lies between the camera's left edge and 32 units past
                // its right edge.
                if(enemyLastPosition.X >= Math.Abs(currentLevel.cameraX) && enemyLastPosition.X <= Math.Abs(currentLevel.cameraX) + Level.cameraWidth + 32)
                    StartEnemy();
            } else {
                if(!enemyDying) {
                    additionToUpdateLoop(gameTime);
                    // The else below belongs to the inner if. An enemy left of the camera's left
                    // edge by more than 8 units is marked dead unless it is invincible. One more
                    // than 16 units past the right edge does nothing this frame.
                    if(enemyBody.Position.X < Math.Abs(currentLevel.cameraX) + Level.cameraWidth + 16)
                        if(enemyBody.Position.X > Math.Abs(currentLevel.cameraX) - 8 || invincible)
                            EnemyAction(gameTime);
                        else
                            enemyDead = true;
                } else {
                    dyingAnimation(gameTime);
                }
            }

            if(hasGun && enemyStarted)
                currentGun.Update(gameTime);
        }

        /// <summary>
        /// Draws centred on the body with its rotation and integer scale at layer depth 0.9. Yellow
        /// for invincible has priority, then the normal color, which also covers dying, and red
        /// while flashing.
        /// </summary>
        public virtual void Draw(SpriteBatch spriteBatch) {
            if(enemyStarted) {
                if(invincible)
                    spriteBatch.Draw(enemyTexture, enemyBody.Position, null, Color.Yellow, enemyBody.Rotation, new Vector2(enemyTexture.Width / 2, enemyTexture.Height / 2), scale,
                            SpriteEffects.None, .9f);
                else if(!hitFlash || enemyDying)
                    spriteBatch.Draw(enemyTexture, enemyBody.Position, null, enemyColor, enemyBody.Rotation, new Vector2(enemyTexture.Width / 2, enemyTexture.Height / 2), scale,
                            SpriteEffects.None, .9f);
                else
                    spriteBatch.Draw(enemyTexture, enemyBody.Position, null, Color.Red, enemyBody.Rotation, new Vector2(enemyTexture.Width / 2, enemyTexture.Height / 2), scale,
                            SpriteEffects.None, .9f);

                if(hasGun)
                    currentGun.Draw(spriteBatch);
            }
        }

        /// <summary>
        /// When hasGun is set, the default enemy gun is built first so that subclass overrides
        /// calling this base method can adjust it. Scaled enemies get a body and geometry enlarged
        /// by scale; scale-1 enemies clone the shared templates.
        /// </summary>
        public virtual void StartEnemy() {
            if(hasGun) {
                currentGun = new Gun(this, currentLevel.contentManager.Load<Texture2D>("Image/guns/normal"), Gun.BulletType.Enemy, 80, 1, 1, false, 100, 1, 0, false);
            }

            if(scale > 1) {
                actorBody = FarseerGames.FarseerPhysics.Factories.BodyFactory.Instance.CreateRectangleBody(currentLevel.sim, 16 * scale, 32 * scale, 20);

                enemyBody = actorBody;
                enemyGeom = FarseerGames.FarseerPhysics.Factories.GeomFactory.Instance.CreateRectangleGeom(currentLevel.sim, enemyBody, 16 * scale, 32 * scale);

                currentGun.gunScale = scale;
                currentGun.bulletScale = scale * .75f;
            } else {
                actorBody = FarseerGames.FarseerPhysics.Factories.BodyFactory.Instance.CreateBody(currentLevel.sim, enemyBodyModel);

                enemyBody = actorBody;
                enemyGeom = FarseerGames.FarseerPhysics.Factories.GeomFactory.Instance.CreateGeom(currentLevel.sim, enemyBody, enemyGeomModel);
            }

            // Infinite moment of inertia stops the body from rotating while alive; dyingAnimation
            // lowers it to let the corpse spin.
            enemyBody.MomentOfInertia = float.PositiveInfinity;

            enemyBody.Position = enemyLastPosition;
            enemyBody.LinearDragCoefficient = .2f;
            enemyBody.LinearVelocity = Vector2.Zero;

            enemyGeom.RestitutionCoefficient = 0;
            enemyGeom.OnCollision += OnCollision;
            enemyGeom.CollisionCategories = FarseerGames.FarseerPhysics.CollisionCategory.Cat2;
            // Enemies are in Cat2 and do not collide with other Cat2 geometry or with Cat3.
            enemyGeom.CollidesWith = FarseerGames.FarseerPhysics.CollisionCategory.All & ~FarseerGames.FarseerPhysics.CollisionCategory.Cat2 & ~FarseerGames.FarseerPhysics.CollisionCategory.Cat3;

            enemyStarted = true;
        }



        /// <summary>
        /// Rail geometry (Cat7) sets onRail and returns false. Cat3, Cat9 and Cat11 hits cost one
        /// health unless the enemy is invincible. The return value tells the physics engine whether
        /// to keep the contact.
        /// </summary>
        private bool OnCollision(FarseerGames.FarseerPhysics.Collisions.Geom geom1, FarseerGames.FarseerPhysics.Collisions.Geom geom2, FarseerGames.FarseerPhysics.Collisions.ContactList contactList) {
            if(geom2.CollisionCategories == FarseerGames.FarseerPhysics.CollisionCategory.Cat7) {
                onRail = true;
                return false;
            } else if(geom2.CollisionCategories == FarseerGames.FarseerPhysics.CollisionCategory.Cat3 || geom2.CollisionCategories == FarseerGames.FarseerPhysics.CollisionCategory.Cat9 ||
                      geom2.CollisionCategories == FarseerGames.FarseerPhysics.CollisionCategory.Cat11) {
                if(!invincible) {
                    AudioHandler.playSoundEffect("enemyHurt");

                    health--;
                    // Death starts only when health reaches exactly zero; with the default health
                    // of 1 the first hit kills.
                    if(health == 0) {
                        AudioHandler.playSoundEffect("enemyDead");
                        enemyDying = true;
                    }
                    hitFlash = true;
                    this.enemyHitAction();
                }
                return true;
            } else
                return true;
        }

        public virtual void enemyHitAction() {

        }

        /// <summary>
        /// Runs every frame while dying. Collision is removed and gravity ignored, and a spin
        /// impulse and a rightward-up force are applied each call. The enemy is marked dead once
        /// the accumulated time passes 1 second.
        /// </summary>
        public virtual void dyingAnimation(GameTime gameTime) {
            if(isBoss) {
                if(!freezeOff) {
                    currentLevel.freeze = true;
                    freezeOff = true;
                }
            }

            enemyBody.IsStatic = false;
            deathAnimationTimer += gameTime.ElapsedGameTime.TotalSeconds;

            enemyGeom.CollidesWith = ~FarseerGames.FarseerPhysics.CollisionCategory.All;
            enemyGeom.CollisionCategories = FarseerGames.FarseerPhysics.CollisionCategory.None;
            enemyBody.MomentOfInertia = 1000;
            enemyBody.IgnoreGravity = true;

            enemyBody.ApplyAngularImpulse(1000);
            enemyBody.ApplyForce(new Vector2(2000, -1000));

            if(deathAnimationTimer > 1) {
                // The kill counter in save data is skipped in demo mode; a dying boss also sets
                // the player's warpUp.
                if(!currentLevel.handler.demoMode)
                    SaveHandler.saveData.numberOfEnemiesKilled++;
                enemyDead = true;
                if(isBoss)
                    currentLevel.player.warpUp = true;
            }
        }

        public virtual void additionToUpdateLoop(GameTime gameTime) {

        }

        public abstract void EnemyAction(GameTime gameTime);

        /// <summary>
        /// norm points from the player to this enemy. Negating X and the resulting angle gives 0
        /// when the player is directly to the right and -π when directly to the left. With ourPos
        /// (100, 50) and pPos (40, 50), norm is (1, 0), atan2(0, -1) is π, and Shoot receives -π.
        /// </summary>
        public void shootAtPlayer(Gun currentGun) {
            Vector2 pPos = currentLevel.player.playerBody.Position;
            Vector2 ourPos = enemyBody.Position;

            Vector2 norm = new Vector2(ourPos.X - pPos.X, ourPos.Y - pPos.Y);
            norm.Normalize();

            float angle = (float) Math.Atan2(norm.Y, -norm.X);

            currentGun.Shoot(-angle);
        }
    }

    /// <summary>
    /// Fires at the player on every EnemyAction call, leaving the fire rate to the gun. The
    /// three-argument constructor yields an orange enemy. The penetrating variant is pink, and
    /// passing false directly keeps the base blue.
    /// </summary>
    class EnemyActor_SureShot : EnemyActorBase {
        bool penetrates;

        public EnemyActor_SureShot(Texture2D actorTexture, Vector2 actorPosition, Level currentLevel) : this(actorTexture, actorPosition, currentLevel, false) {
            enemyColor = Color.Orange;
        }

        public EnemyActor_SureShot(Texture2D actorTexture, Vector2 actorPosition, Level currentLevel, bool penetrates) : base(actorTexture, actorPosition, currentLevel) {
            hasGun = true;
            this.penetrates = penetrates;

            if(penetrates)
                enemyColor = Color.Pink;
        }

        public override void StartEnemy() {
            base.StartEnemy();

            // Reconfigures the gun that base.StartEnemy created because hasGun was set in the
            // constructor.
            currentGun.maximumTime = 1500;
            currentGun.bulletPower = 35;
            if(penetrates) {
                currentGun.penetrates = true;
            }
        }

        public override void EnemyAction(GameTime gameTime) {
            shootAtPlayer(currentGun);
        }
    }

    /// <summary>
    /// Chains through the three-argument SureShot constructor, so the orange it sets is replaced by
    /// gray here. A separate guard object starts 16 units to the left.
    /// </summary>
    class EnemyActor_GuardSureShot : EnemyActor_SureShot {
        AntiBulletGuard guard;
        double shootTimer;
        bool inAir;

        public EnemyActor_GuardSureShot(Texture2D actorTexture, Vector2 actorPosition, Level currentLevel) : base(actorTexture, actorPosition, currentLevel) {
            guard = new AntiBulletGuard(new Vector2(actorPosition.X - 16, actorPosition.Y), currentLevel, 8, 32, 0);
            health = 15;
            enemyColor = Color.Gray;
        }

        public override void StartEnemy() {
            base.StartEnemy();

            currentGun.shootImmediately = false;
            currentGun.maximumTime = 5000;
            inAir = false;
        }

        /// <summary>
        /// shootTimer cycles from 0 to 5 seconds. The guard is raised 32 units during [0, 1) and
        /// from 4 seconds on, and lowered during [1, 4). inAir makes each shift happen once per
        /// transition.
        /// </summary>
        public override void additionToUpdateLoop(GameTime gameTime) {
            shootTimer += gameTime.ElapsedGameTime.TotalSeconds;

            if(shootTimer > 5)
                shootTimer = 0;

            if(shootTimer >= 0 && shootTimer < 1 || shootTimer >= 4) {
                if(!inAir) {
                    guard.objectBody.Position = new Vector2(guard.objectBody.Position.X, guard.objectBody.Position.Y - 32);
                    inAir = true;
                }
            }
            if(shootTimer >= 1 && shootTimer < 4) {
                if(inAir) {
                    guard.objectBody.Position = new Vector2(guard.objectBody.Position.X, guard.objectBody.Position.Y + 32);
                    inAir = false;
                }
            }
            base.additionToUpdateLoop(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch) {
            if(guard != null)
                guard.Draw(spriteBatch);

            base.Draw(spriteBatch);
        }

        /// <summary>
        /// Shoots only when the player's camera-relative X is less than this enemy's body X.
        /// </summary>
        public override void EnemyAction(GameTime gameTime) {
            if(currentLevel.player.positionOnCamera.X < actorBody.Position.X)
                base.EnemyAction(gameTime);
        }

        /// <summary>
        /// The guard's geometry and body are disposed before the shared death animation runs.
        /// </summary>
        public override void dyingAnimation(GameTime gameTime) {
            guard.objectGeom.Dispose();
            guard.objectBody.Dispose();

            base.dyingAnimation(gameTime);
        }
    }

    /// <summary>
    /// Five-health enemy that slides toward the player and fires at it.
    /// </summary>
    class EnemyActor_ThreeShot : EnemyActorBase {
        bool moving;
        bool willMove;
        public EnemyActor_ThreeShot(Texture2D actorTexture, Vector2 actorPosition, Level currentLevel) : this(actorTexture, actorPosition, currentLevel, true) {

        }

        public EnemyActor_ThreeShot(Texture2D actorTexture, Vector2 actorPosition, Level currentLevel, bool willMove) : base(actorTexture, actorPosition, currentLevel) {
            this.willMove = willMove;
            health = 5;
            moving = true;
            hasGun = true;
            enemyColor = Color.DarkViolet;
        }

        /// <summary>
        /// base.StartEnemy builds the default gun because hasGun is set; it is then replaced by
        /// this three-shot configuration. Non-moving variants also clear shootImmediately.
        /// </summary>
        public override void StartEnemy() {
            base.StartEnemy();

            currentGun = new Gun(this, currentLevel.contentManager.Load<Texture2D>("Image/guns/normal"), Gun.BulletType.Enemy, 40, 1, 1, false, 2000, 3, 60, true);
            if(!willMove)
                currentGun.shootImmediately = false;
        }

        /// <summary>
        /// A moving variant slides left 0.7 units per call while more than 80 units right of the
        /// player. Once it stops, moving stays false for good.
        /// </summary>
        public override void EnemyAction(GameTime gameTime) {
            if(willMove)
                if(enemyBody.Position.X > currentLevel.player.playerBody.Position.X + 80 && moving) {
                    enemyBody.Position = new Vector2(enemyBody.Position.X - .7f, enemyBody.Position.Y);
                } else
                    moving = false;

            shootAtPlayer(currentGun);
        }
    }

    /// <summary>
    /// A solid tile that toggles between visible and invisible every 2 seconds.
    /// </summary>
    class InvisiTile : SolidTile {
        bool invisible;
        static bool determine;
        double invisibleTimer;

        public InvisiTile(Texture2D texture, Vector2 position, Level currentLevel) : base(texture, position, currentLevel) {
            // determine is shared by all instances and flips on each construction, so every second
            // tile created starts invisible and neighbours alternate out of phase.
            if(determine) {
                invisible = true;
            }

            determine = !determine;
        }

        public override void ExtraCollision() {
        }

        /// <summary>
        /// The body's Enabled flag is synced from invisible before the timer may flip it, so after
        /// a toggle the collision state follows one frame later. Nothing is synced while the tile
        /// is not active.
        /// </summary>
        public override void Update(GameTime gameTime) {
            if(active) {
                if(invisible)
                    tileBody.Enabled = false;
                else
                    tileBody.Enabled = true;
            }

            invisibleTimer += gameTime.ElapsedGameTime.TotalSeconds;
            if(invisibleTimer >= 2) {
                invisibleTimer = 0;
                invisible = !invisible;
            }

            base.Update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch) {
            if(!invisible)
                base.Draw(spriteBatch);
        }
    }
}
