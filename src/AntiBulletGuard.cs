/*
 * A rectangular physics object that ignores gravity and blocks only geoms in categories Cat1 and
 * Cat3. It draws a cropped, rotated texture centred on its body. The constructor sets up the body
 * and geom through ObjectBase and hooks OnCollision, which then decides for each contact whether
 * the physics engine resolves it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;



namespace Badass
{
    class AntiBulletGuard : ObjectBase
    {
        //Guards are just orbs that appear around certain area

        //Width of guard
        int width;
        //Height of the guard
        int height;

        //Anti-Bullet orbs for the boss
        public AntiBulletGuard(Vector2 position, Level currentLevel, int width, int height, float rotation)
            : base(null, position, currentLevel, width, height)
        {
            // Starts in Cat4; EnemyActor_BossFive moves its guards to Cat3 after construction.
            objectGeom.CollisionCategories = CollisionCategory.Cat4;
            objectGeom.CollidesWith = CollisionCategory.All;
            objectBody.IgnoreGravity = true;
            objectBody.Rotation = rotation;
            objectGeom.OnCollision += new CollisionEventHandler(OnCollision);
            objectGeom.FrictionCoefficient = 0.3f;

            // Kept for Draw, which crops the texture to this size.
            this.width = width;
            this.height = height;

        }

        public override void Draw(SpriteBatch spriteBatch)
        {

            // The origin uses integer halves, so a 50 by 10 guard pivots at (25, 5); an odd size
            // loses half a pixel.
            spriteBatch.Draw(currentLevel.contentManager.Load<Texture2D>("Image/objects/antiBulletTexture"), objectBody.Position, new Rectangle(0, 0, width, height),
                           Color.White, objectBody.Rotation,
                           new Vector2(width / 2, height / 2), 1f, SpriteEffects.None,
                           .95f);


        }

        new bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            // Returning false tells Farseer to skip the contact, so every geom outside Cat1 and
            // Cat3 passes straight through.
            if (geom2.CollisionCategories == CollisionCategory.Cat1 || geom2.CollisionCategories == CollisionCategory.Cat3)
                return true;

            return false;
        }
    }
}
