/*
 * A projectile that makes sure a kinematic, gravity-free Rigidbody is present before it runs.
 */
using UnityEngine;

public class Bullet : Projectile
{

	// Use this for initialization
	void Start () 
    {
        if (rigidbody == null)
            gameObject.AddComponent<Rigidbody>();
        rigidbody.isKinematic = true;
        rigidbody.useGravity = false;
	}

    public override void OnSpawn(Emitter bm)
    {
        base.OnSpawn(bm);
    }
}
