#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Badass
{
    /// <summary>
    /// Generic enemy that keeps shooting in one direction.
    /// </summary>
    class EnemyActor_Grunt : EnemyActorBase
    {
        private float shootAngle; //radians, 0 is right

        /// <summary>
        /// The grunt shoots at shootAngle degrees: 0 right, -90 up, -180 left, -270 down.
        /// </summary>
        public EnemyActor_Grunt(Texture2D actorTexture, Vector2 actorPosition, Level currentLevel, int shootAngle)
            : base(actorTexture, actorPosition, currentLevel)
        {
            // The caller gives degrees; Shoot takes radians. Negative angles point up because
            // screen Y grows downward.
            this.shootAngle = MathHelper.ToRadians(shootAngle);
            hasGun = true;
        }

        public override void StartEnemy()
        {
            base.StartEnemy();
            currentGun.maximumTime = 2000;
        }

        public override void EnemyAction(GameTime gameTime)
        {
            currentGun.Shoot(shootAngle);
        }
    }
}
