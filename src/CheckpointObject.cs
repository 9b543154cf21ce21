/*
 * A tall, thin trigger that records the level's respawn point when a Cat1 geom touches it, without
 * ever physically blocking anything.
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
    class CheckpointObject : ObjectBase
    {

        /// <summary>
        /// The size is fixed at 10 by 300, so each checkpoint spans a tall column of the level.
        /// </summary>
        public CheckpointObject(Vector2 position, Level currentLevel)
            : base(null, position, currentLevel, 10, 300)
        {
            objectGeom.CollisionCategories = CollisionCategory.Cat4;
            objectGeom.OnCollision+=new CollisionEventHandler(OnCollision);
        }
        #region OnCollision

        bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {

            // Stores this object's own position, not the toucher's; every contact then returns
            // false, so the contact is never resolved.
            if (geom2.CollisionCategories == CollisionCategory.Cat1)
                currentLevel.checkpointLocation = position;

            return false;
        }
        #endregion
    }
}
