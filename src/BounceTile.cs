/*
 * Two level objects driven by Farseer collision callbacks: a platform tile that launches whatever
 * lands on it upward, harder when built as super, and a marker that sets the level's completion
 * flag when a Cat1 geometry touches it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Collisions;

namespace Badass
{
    class BounceTile : PlatformTile
    {
        bool super;

        public BounceTile(Texture2D texture, Vector2 position, Level currentLevel, bool super)
            : base(texture, position, currentLevel)
        {
            this.super = super;
        }

        public override void StartUpTile()
        {
            base.StartUpTile();

            // Set after base.StartUpTile so it overrides whatever category the base setup gave
            // tileGeom.
            tileGeom.CollisionCategories = CollisionCategory.Cat6;
        }

        public override bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            // Unless geom1's body is static and the base tile accepts the contact, false is
            // returned and Farseer drops the contact; Cat9 and Cat11 bodies still collide but are
            // not bounced.
            if (geom1.Body.IsStatic)
                if (base.OnCollision(geom1, geom2, contactList))
                {
                    if (geom2.CollisionCategories != CollisionCategory.Cat9 & geom2.CollisionCategories != CollisionCategory.Cat11)
                    {
                        if (geom2.CollisionCategories == CollisionCategory.Cat1)
                            AudioHandler.playSoundEffect("jumpTile");

                        // Clearing vertical speed first makes each bounce start from rest, so the
                        // launch does not depend on how fast the body fell.
                        geom2.Body.LinearVelocity.Y = 0;

                        // ApplyForce adds into Body.Force, so once one contact this step has
                        // pushed (Force.Y at most -380000), later contacts in the same step add
                        // nothing.
                        if (geom2.Body.Force.Y > -280000)
                        {
                            if (!super) geom2.Body.ApplyForce(new Vector2(0, -380000));
                            else geom2.Body.ApplyForce(new Vector2(0, -650000));
                        }
                    }

                    return true;
                }

            return false;
        }
    }

    class EndPointObject : ObjectBase
    {
        public EndPointObject(Vector2 position, Level currentLevel)
            : base(null, position, currentLevel, 10, 300)
        {
            objectGeom.CollisionCategories = CollisionCategory.Cat4;

            objectGeom.OnCollision += OnCollision;
        }

        private bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            if (geom2.CollisionCategories == CollisionCategory.Cat1) currentLevel.levelComplete = true;

            // Returning false keeps the marker from ever blocking a body; it only detects.
            return false;
        }
    }
}
