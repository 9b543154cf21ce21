using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Collisions;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Badass
{
    class Hangrail : ObjectBase
    {
        public Hangrail(Texture2D texture, Vector2 position, Level currentLevel)
            : base(texture, position, currentLevel, 32, 1)
        {
        }

        /// <summary>
        /// Category 7 and collides with everything except category 3.
        /// </summary>
        public override void StartObject()
        {
            base.StartObject();
            objectGeom.CollisionCategories = CollisionCategory.Cat7;
            objectGeom.CollidesWith = ~CollisionCategory.Cat3; //All except category 3
            objectGeom.OnCollision += OnCollision;
        }

        /// <summary>
        /// Allows the hangrail to become grabbable by the player.
        /// </summary>
        /// <param name="geom1">The Geom that is having the collision.</param>
        /// <param name="geom2">The Geom that is passing into geom 1.</param>
        /// <param name="contactList">A list of contacts.</param>
        public virtual bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            if (geom2.CollisionCategories == CollisionCategory.Cat1
                || geom2.CollisionCategories == CollisionCategory.Cat2)
            {
                // Only counts when the top edge of geom2 (its centre minus half the player height)
                // is within 2 units of the rail's centre.
                if (geom1.Body.Position.Y + 2 > geom2.Body.Position.Y - PlayerActor.playerHeight / 2 &&
                   geom1.Body.Position.Y - 2 < geom2.Body.Position.Y - PlayerActor.playerHeight / 2)
                {
                    if (geom2.CollisionCategories == CollisionCategory.Cat1)
                    { 
                        // Parsed as (invulnerable, timer at most 0.25 and not in zero gravity) or
                        // start of jump. In either case the rail can't be grabbed and, returning
                        // false, has no contact with geom2.
                        if (currentLevel.player.invulnerability && currentLevel.player.invulnerabilityTimer <= 0.25 && !currentLevel.player.zeroGravity || currentLevel.player.startOfJump) //Make hitbox and grabbability same when first grabbing hangrail, they are identical so there should be no issues.
                        {
                            return false;
                        }
                        HoldGeom(geom2);
                    }
                    else
                    {
                        HoldGeom(geom2);
                    }
                    // True keeps the physical contact, so a grabbed geom also rests on the rail.
                    return true;
                }
            }
            // Other categories and any position off the rail's line pass through.
            return false;
        }
    }
}
