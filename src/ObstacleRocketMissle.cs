/*
 * Destroying the missile plays an explosion sound, then hands destruction to its owning rocket.
 */
using PribeNex;

public class ObstacleRocketMissle : Obstacle
{
    public Obstacle_Rocket main;

    public override void Destroy()
    {
        MSingleton<SoundManager>.Instance.PlaySingleSfx(Sfx_Single.Explosion);
        main.Destroy();
    }
}
