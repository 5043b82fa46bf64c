/*
 * A projectile that kills any other projectile of a different faction it touches through a
 * trigger. It logs an error when a Projectile-tagged object lacks the component.
 */
using UnityEngine;

public class Bullet_kXSM : Projectile {
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Projectile")
        {
            Projectile p = other.GetComponent<Projectile>();
            if (p != null)
            {
                if (FactionId != p.FactionId)
                {
                    p.Die();
                }
            }
            else
            {
                KXDebug.LogError("错误的子弹物体" + other.name + "缺少子弹组件");
            }
        }
    }
}
