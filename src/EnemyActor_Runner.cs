#region Using
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Badass
{
    /// <summary>
    /// Enemy that runs at a constant speed.
    /// </summary>
    class EnemyActor_Runner: EnemyActorBase
    {
        /// <summary>
        /// Speed is fixed in EnemyAction at 2 units left per call, and gameTime is ignored, so
        /// distance covered per second depends on how often it is called.
        /// </summary>
        public EnemyActor_Runner(Texture2D actorTexture, Vector2 actorPosition, Level currentLevel)
            : base (actorTexture, actorPosition, currentLevel)
        {
            // Set after the base constructor runs, so this tint replaces whatever colour the base
            // assigned.
            enemyColor = Color.LightSkyBlue;
        }
        /// <summary>
        /// Move left at a constant speed.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void EnemyAction(GameTime gameTime)
        {
            //move left
            enemyBody.Position = new Vector2(enemyBody.Position.X - 2, enemyBody.Position.Y);
        }
    }
}
