/*
 * A sure-shot enemy that patrols sideways by moving its static body one unit per update and
 * reversing every 1.5 seconds, then runs the inherited update.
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
    class EnemyActor_AirborneSureShot : EnemyActor_SureShot
    {
        double movementTimer;
        int movementDirection;

        public EnemyActor_AirborneSureShot(Texture2D actorTexture, Vector2 actorPosition, Level currentLevel)
            : base(actorTexture, actorPosition, currentLevel)
        {
            movementDirection = 1;
            movementTimer = 0;
        }

        public override void additionToUpdateLoop(GameTime gameTime)
        {
            // Static, so the physics step neither moves nor drops it; motion comes only from the
            // direct position write below.
            enemyBody.IsStatic = true;
            enemyBody.Position = new Vector2(enemyBody.Position.X + movementDirection, enemyBody.Position.Y);
            movementTimer += gameTime.ElapsedGameTime.TotalMilliseconds;
            // Resetting to zero discards any overshoot; at a 10 ms step a leg is about 150
            // updates, so roughly 150 units each way.
            if (movementTimer > 1500)
            {
                movementTimer = 0;

                movementDirection = -movementDirection;
            }


            base.additionToUpdateLoop(gameTime);
        }
    }
}
