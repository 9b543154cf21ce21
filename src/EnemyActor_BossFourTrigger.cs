using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;

namespace Badass
{
    /// <summary>
    /// A target that boss four hangs in the air; the player shoots all three to move the fight on.
    /// </summary>
    class EnemyActor_BossFourTrigger : EnemyActorBase
    {
        //Triggers hit since the boss last counted them
        public static int triggersHit;
        //Arms the trigger again
        public bool reset;

        bool hit;

        public EnemyActor_BossFourTrigger(Texture2D actorTexture, Vector2 actorPosition, Level currentLevel)
            : base(actorTexture, actorPosition, currentLevel)
        {
            invincible = true;
        }

        public override void StartEnemy()
        {
            base.StartEnemy();

            enemyBody.IgnoreGravity = true;
            enemyGeom.OnCollision += OnCollision;
        }

        public override void EnemyAction(GameTime gameTime)
        {
        }

        private bool OnCollision(Geom geom1, Geom geom2, ContactList contactList)
        {
            // Only Cat3 contacts count. Each trigger adds to triggersHit once, and only again
            // after reset is set; repeated hits in between change nothing.
            if (geom2.CollisionCategories == CollisionCategory.Cat3 && (!hit || reset))
            {
                hit = true;
                reset = false;
                triggersHit++;
            }

            // Returning true keeps the contact, so the shot still collides.
            return true;
        }
    }
}
