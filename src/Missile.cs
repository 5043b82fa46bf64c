/*
 * Homing projectile. Each update it scans a 10-unit sphere centred 5 units ahead and locks onto
 * the first Aircraft of another faction within 60 degrees of its heading. It then turns toward
 * that target with Quaternion.Lerp at dt * angleRate.
 */
using UnityEngine;

public class Missile : Projectile
{
	public float Speed = 1.0f;
	///角度旋转速度
	public float angleRate = 5f;
	private Collider mCollider;

	/// <summary>
	/// Adds a kinematic, gravity-free Rigidbody so the collider can raise Unity trigger and
	/// collision events while script code keeps moving it.
	/// </summary>
	void Start()
	{
		if (rigidbody == null)
		{
			Rigidbody rb = gameObject.AddComponent<Rigidbody>();
			rb.isKinematic = true;
			rb.useGravity = false;
		}
	}

	public override void OnSpawn(Emitter bm)
	{
		base.OnSpawn(bm);
	}

   public override void OnGameUpdate(float dt)
   {
        base.OnGameUpdate(dt);

        if (gameObject == null)
        {
            return;
        }
		Vector3 center = transform.position + transform.forward * 5;
		Collider[] colliders = Physics.OverlapSphere(center, 10f);
		if (colliders.Length <= 0)
		{
			return;
		}
		// The angle to a point straight ahead equals the missile's own yaw, which is the centre of
		// the ±60 degree cone.
		float angle = AngleBetweenVector3(transform.position, center);
		for (int i = 0; i < colliders.Length; ++i)
		{
			Aircraft target = colliders[i].gameObject.GetComponent<Aircraft>();
			// The mCollider == null test keeps the first match, and since it is never cleared, the
			// target stays fixed in later frames.
			if (target != null && target.FactionId != FactionId && Mathf.Abs(Mathf.DeltaAngle(angle, AngleBetweenVector3(transform.position, target.transform.position))) <= 60 && mCollider == null)
			{
				mCollider = colliders[i];
			}
		}
		if (mCollider != null && mCollider.gameObject != null)
		{
			#region swap pitch and yawn

			Vector3 vector = mCollider.transform.position - transform.position;
			Quaternion source = Quaternion.LookRotation(vector.normalized, Vector3.up);

			transform.rotation = Quaternion.Lerp(transform.rotation, source, dt * angleRate);

				// Moves along its turned heading at Speed units per second.
				transform.position += transform.forward * Speed * dt;

			#endregion
		}
   }


	/// <summary>
	/// 获取目标方向与默认方向的夹角
	/// </summary>
	/// <param name="a"></param>
	/// <param name="b"></param>
	/// <returns></returns>
	public float AngleBetweenVector3(Vector3 a, Vector3 b)
	{
		// Yaw in degrees from a to b in the XZ plane, in -180..180, where 0 is +Z and 90 is +X.
		return Mathf.Atan2(b.x - a.x, b.z - a.z) * Mathf.Rad2Deg;
	}

	
}
