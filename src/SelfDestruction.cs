/*
 * Flies the owning aircraft straight toward where the hero stood at cast time, at 10 units per
 * second. Once it comes within 0.1 units of that point, or its screen position touches any screen
 * edge, it is destroyed with its death effect.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class SelfDestruction : Ability
{
    private Vector3 point;
    private Vector3 dir;

    public SelfDestruction(Actor actor, string shot)
        : base(actor, shot)
    {

    }

    public override void OnGameUpdate(float dt)
    {
        Vector3 actorscrpos = Camera.main.WorldToScreenPoint(Owner.transform.position);

        if (Vector3.Distance(Owner.transform.position, point) < 0.1f ||
            actorscrpos.x <= 0f || actorscrpos.x >= Screen.width || actorscrpos.y <= 0f || actorscrpos.y >= Screen.height)
        {
            Aircraft aircraft = Owner as Aircraft;
            aircraft.CreateDieEffect();
            aircraft.Destroy();
        }
        else
        {
            Owner.transform.position += dir * 10f * dt;
        }
    }

    public override void SpellCast()
    {
        base.SpellCast();

        // The target is fixed once here, so later movement of the hero does not bend the path.
        point = GameScene.Singleton.mSuperMan.transform.position;
        dir = (point - this.Owner.transform.position).normalized;
    }
}
