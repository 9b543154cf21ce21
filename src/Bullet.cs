/*
 * Fires and tracks one projectile: the constructor builds a square Farseer body and geom in the
 * simulation of the gun's actor's current level, sets collision masks from the gun's bullet type,
 * plays a shot sound and launches the body. Update adds up elapsed time, and Draw uses it to swap
 * the tint every 50 ms. OnCollision does not remove the bullet itself; it sets disposeBullet.
 */
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Badass
{
    class Bullet
    {
        public Texture2D texture;
        public Vector2 position;

        public Body bulletBody;
        public Geom bulletGeom;

        Vector2 bulletVelocity;
        int bulletPower;
        Gun gun;

        public bool disposeBullet = false;
        float scale;
        bool penetrates;
        bool color;
        double colorTimer;

        public Bullet(Gun gun, Texture2D texture, Vector2 position, Vector2 bulletVelocity, int bulletPower, float scale, bool penetrates)
        {
            this.bulletPower = bulletPower;
            this.gun = gun;
            this.texture = texture;
            this.position = position;
            this.bulletVelocity = bulletVelocity;
            this.scale = scale;
            this.penetrates = penetrates;

            // The side length is 5 times scale, so a scale of 2 gives a 10 by 10 square with mass
            // 1.
            bulletBody = BodyFactory.Instance.CreateRectangleBody(this.gun.actor.currentLevel.sim, 5 * scale, 5 * scale, 1f);
            bulletBody.Position = position;
            // Without this the bullet would drop instead of flying in a straight line.
            bulletBody.IgnoreGravity = true;

            bulletGeom = GeomFactory.Instance.CreateRectangleGeom(this.gun.actor.currentLevel.sim, bulletBody, 5 * scale, 5 * scale);
            // Every mask below leaves out Cat3, so bullets in Cat3 never hit one another.
            bulletGeom.CollisionCategories = CollisionCategory.Cat3;

            if (gun.bulletType == Gun.BulletType.Player)
            {
                // Player bullets also pass through Cat1 geoms.
                bulletGeom.CollidesWith = CollisionCategory.All & ~(CollisionCategory.Cat1 | CollisionCategory.Cat3);
            }
            else if (gun.bulletType == Gun.BulletType.DestroyWorld)
            {
                // DestroyWorld bullets move to Cat11 and pass through Cat2 and Cat3.
                bulletGeom.CollisionCategories = CollisionCategory.Cat11;
                bulletGeom.CollidesWith = CollisionCategory.All & ~(CollisionCategory.Cat2 | CollisionCategory.Cat3);
            }
            else if (gun.bulletType == Gun.BulletType.All)
            {
                bulletGeom.CollidesWith = CollisionCategory.All & ~(CollisionCategory.Cat3);
            }
            else
            {
                bulletGeom.CollidesWith = CollisionCategory.All & ~(CollisionCategory.Cat2 | CollisionCategory.Cat3);
            }

            if (gun.bulletType == Gun.BulletType.Player)
                AudioHandler.playSoundEffect("playerShoot");
            else
                AudioHandler.playSoundEffect("enemyShoot");

            bulletGeom.OnCollision += OnCollision;

            // The velocity is the given vector times the power, so (1, 0) at power 10 gives (10,
            // 0).
            bulletBody.LinearVelocity = this.bulletVelocity * bulletPower;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (gun.bulletType == Gun.BulletType.Player)
                spriteBatch.Draw(texture, bulletBody.Position, null, color ? Color.CornflowerBlue : Color.Yellow, 0, new Vector2(texture.Width / 2, texture.Height / 2), scale, SpriteEffects.None, .98f);
            else
                spriteBatch.Draw(texture, bulletBody.Position, null, color ? Color.Red : Color.Purple, 0, new Vector2(texture.Width / 2, texture.Height / 2), scale, SpriteEffects.None, .98f);

            // The check runs in Draw, so the swap waits for the first draw after 50 ms have built
            // up.
            if (colorTimer >= 50)
            {
                colorTimer = 0;
                color = !color;
            }
        }

        public void Update(GameTime gameTime)
        {
            colorTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
        }

        private bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            // A DestroyWorld hit makes the struck body dynamic and subject to gravity, so it
            // starts to fall.
            if (gun.bulletType == Gun.BulletType.DestroyWorld)
            {
                geom2.Body.IsStatic = false;
                geom2.Body.IgnoreGravity = false;
            }

            // A penetrating bullet ignores any hit unless the other geom's category equals this
            // bullet's whole mask exactly.
            if (penetrates)
                if (geom1.CollidesWith != geom2.CollisionCategories) return false;

            // A geom whose mask is exactly everything except Cat3 does not end the bullet.
            if (geom2.CollidesWith == ~CollisionCategory.Cat3) return false;
            else disposeBullet = true;

            // Returning false on every path keeps Farseer from pushing the bodies apart, so the
            // bullet never bounces.
            return false;
        }
    }
}
