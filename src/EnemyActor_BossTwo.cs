using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Badass
{
    /// <summary>
    /// The boss of level four: a big gunner that shoots at the player once the fight has begun.
    /// </summary>
    class EnemyActor_BossTwo : EnemyActorBase
    {
        public EnemyActor_BossTwo(Texture2D actorTexture, Vector2 actorPosition, Level currentLevel)
            : base(actorTexture, actorPosition, currentLevel, 3)
        {
            enemyColor = Color.LightSteelBlue;

            hasGun = true;
            health = 40;
            isBoss = true;
            invincible = true;
        }

        public override void EnemyAction(GameTime gameTime)
        {
            if (currentLevel.player.bossBegun)
            {
                invincible = false;
                currentGun.maximumTime = 1000;
                shootAtPlayer(currentGun);
            }
        }
    }
}
