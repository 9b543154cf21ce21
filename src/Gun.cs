/*
 * Fires bullets in timed bursts from a gun that follows its owning actor. Update must run every
 * frame: it moves the gun onto the actor's body and advances bulletTimer (milliseconds since the
 * last burst began) and, during a burst, shotTimer. Shoot starts a burst once bulletTimer reaches
 * maximumTime, or at once if shootImmediately is set. It then adds one bullet per call, waiting
 * timeBetweenShots between bullets, until bulletsPerShot are out. Bullets go into the owning
 * level's bulletList, so they only appear on frames where the owner calls Shoot.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Badass
{
    class Gun
    {
        public enum BulletType
        {
            Player,
            Enemy,
            DestroyWorld,
            All,
        }

        public BulletType bulletType;

        Texture2D texture;
        public BaseActor actor;

        public Vector2 position;
        public float rotation;

        /// <summary>
        /// Milliseconds since the current or last burst started; compared against maximumTime in
        /// Shoot.
        /// </summary>
        double bulletTimer;

        public int bulletPower;
        public float bulletScale;

        public int gunScale; //Used for drawing

        public bool penetrates;

        public double maximumTime;
        public int bulletsPerShot;

        bool shooting;
        int bulletsShot;
        double shotTimer; //Timer used for shooting multiple shots

        public double timeBetweenShots;
        /// <summary>
        /// Lets the first bullet of a new burst skip the shotTimer wait.
        /// </summary>
        bool firstShotInRotation;
        public bool shootImmediately;

        public Gun(BaseActor actor, Texture2D texture, BulletType bulletType, int bulletPower, int bulletScale, int gunScale, bool penetrates, double maximumTime, int bulletsPerShot, double timeBetweenShots, bool shootImmediately)
        {
            this.bulletType = bulletType;

            this.texture = texture;

            this.actor = actor;

            this.bulletPower = bulletPower;
            this.bulletScale = bulletScale;

            this.gunScale = gunScale;

            this.penetrates = penetrates;

            this.maximumTime = maximumTime;
            this.bulletsPerShot = bulletsPerShot;

            this.timeBetweenShots = timeBetweenShots;
            this.shootImmediately = shootImmediately;
            shooting = false;
            firstShotInRotation = false;

            bulletTimer = 0;
        }

        /// <summary>
        /// Zeroes both timers, so the next burst waits a full maximumTime.
        /// </summary>
        public void holdBack()
        {
            bulletTimer = 0;
            shotTimer = 0;
        }

        /// <summary>
        /// Position of the gun will always be attached to the actor.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            position = actor.actorBody.Position;
            bulletTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
            if(shooting)
                shotTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // Drawn centred on the actor's body at the angle of the last Shoot call, at layer
            // depth 1.
            spriteBatch.Draw(texture, actor.actorBody.Position, null, Color.White, rotation,
                new Vector2(texture.Width / 2, texture.Height / 2), gunScale, SpriteEffects.None, 1f);
        }

        /// <summary>
        /// Shoot the gun in a certain direction
        /// </summary>
        /// <param name="angle">An angle from 0 to pi*2</param>
        public void Shoot(float angle)
        {
            rotation = angle;
            Vector2 velo = new Vector2(0, -1);
            var rotationMatrix = Matrix.CreateRotationZ(rotation);
            var rotatedVelocity = Vector2.Transform(velo, rotationMatrix);
            // Perpendicular of the rotated unit vector (x, y) becomes (-y, x), scaled by 5. For
            // angle 0, (0,-1) stays (0,-1), giving (5,0). The bullet then spawns at position +
            // (10,0) moving at (5,0).
            Vector2 bulletPosition = new Vector2(-rotatedVelocity.Y * 5, rotatedVelocity.X * 5);

            // shootImmediately is used once, so the first Shoot fires without waiting.
            if (bulletTimer >= maximumTime || shootImmediately)
            {
                shooting = true;
                bulletTimer = 0;
                shootImmediately = false;
                firstShotInRotation = true;
            }
            
            if(shooting)
            {
                    if(shotTimer >= timeBetweenShots ||  firstShotInRotation)
                    {
                        firstShotInRotation = false;
                        bulletsShot++;
                        actor.currentLevel.bulletList.Add(new Bullet(this,actor.currentLevel.contentManager.Load<Texture2D>("Image/guns/bullets/playerbullet"), position + bulletPosition * 2, bulletPosition, bulletPower, bulletScale, penetrates));
                        // Ends the burst after the last bullet and rearms the counter for the next
                        // burst.
                        if (bulletsShot == bulletsPerShot)
                        {
                            bulletsShot = 0;
                            shooting = false;
                        }
                        shotTimer = 0;
                    }
                
            }

        }
    }
}
