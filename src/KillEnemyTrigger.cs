/*
 * A 32 by 300 trigger in category Cat8 that blocks only Cat11 geoms, the category InvulnSureShot
 * uses, whose own handler marks it dying on a Cat8 contact.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Factories;
#endregion

namespace Badass
{
    class KillEnemyTrigger : ObjectBase
    {
        public KillEnemyTrigger(Vector2 position, Level currentLevel) :
            base(null, position, currentLevel, 32, 300) 
        {
            objectGeom.CollisionCategories = CollisionCategory.Cat8;
            objectGeom.OnCollision += new CollisionEventHandler(OnCollision);
        }

        private bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            // Every other category gets false and passes through.
            if (geom2.CollisionCategories == CollisionCategory.Cat11)
            {
                return true;
            }
            else return false;
        }
    }
}
