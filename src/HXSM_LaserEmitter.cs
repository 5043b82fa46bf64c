/*
 * Ties the laser's aim to the Fire1 button. Each press or release switches aim and resets once,
 * and then the base update runs.
 */
using UnityEngine;

/// <summary>
/// 激光调整
/// </summary>
public class HXSM_LaserEmitter : LaserEmitter
{
    public override void OnGameUpdate(float dt)
    {
        if (Input.GetButton("Fire1"))
        {
            if (!IsAim)
            {
                SetAim(true);
                Reset();
            }
        }
        else if (IsAim)
        {
            SetAim(false);
            Reset();
        }
        base.OnGameUpdate(dt);
    }
}
