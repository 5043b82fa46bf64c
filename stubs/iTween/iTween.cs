// iTween stand-in (animation plug-in): ShakePosition shakes an object's position by up to
// 'amount' for 'time' seconds, easing out, then puts it back.
using UnityEngine;

public class iTween : MonoBehaviour
{
	Vector3 mOrigin;
	Vector3 mAmount;
	float mTime;
	float mElapsed;

	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		iTween shake = target.AddComponent<iTween>();
		shake.mOrigin = target.transform.position;
		shake.mAmount = amount;
		shake.mTime = time;
	}

	void Update()
	{
		mElapsed += Time.deltaTime;
		if (mElapsed >= mTime)
		{
			transform.position = mOrigin;
			Destroy(this);
			return;
		}
		float k = 1f - mElapsed / mTime;
		transform.position = mOrigin + new Vector3(Random.Range(-mAmount.x, mAmount.x) * k, Random.Range(-mAmount.y, mAmount.y) * k, Random.Range(-mAmount.z, mAmount.z) * k);
	}
}
