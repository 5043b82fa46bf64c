/*
 * Makes an actor wander around an anchor point for a set time. After Start, each UpdateMovement
 * call moves the actor's transform at constant speed, alternating between a random heading in the
 * x-z plane and a straight return to the anchor. Each leg lasts a computed slice of time.
 */
using System;

using UnityEngine;

public class DisturbMovement
{
	public const float MinDisturbSpeed = 0.3f;
	public const float MaxDisturbSpeed = 0.3f;
	public const float MinDisturbTimeSlice = 0.2f;

	private float mRadius = 0;
	private float mTimedout = 0;
	private float mDisturbTimedout = 0;

	private ActorPathMotor mMotor = null;
	private Vector3 mVeloc = new Vector3();
	private Vector3 mInitialPos = new Vector3();

	private float mSpeed = 0;

	public DisturbMovement()
	{

	}

	public void Start(ActorPathMotor apm, float r, float t, Vector3 initialPos, float sp = 0)
	{
		mMotor = apm;
		mRadius = r;
		mTimedout = t;
		mInitialPos = initialPos;
		mDisturbTimedout = 0;
		// Both bounds are 0.3, so when no speed is given it is 0.3.
		mSpeed = sp <= 0 ? UnityEngine.Random.Range(MinDisturbSpeed, MaxDisturbSpeed) : sp;

		// A duration under 0.2 is set to zero, so UpdateMovement then does nothing.
		if (mTimedout < MinDisturbTimeSlice)
		{
			KXDebug.LogError("扰动时间小于MinDisturbTimeSlice");
			mTimedout = 0;
		}
	}

	private void RandomTarget2Move()
	{
		Vector3 delta = mInitialPos - mMotor.GameObject_.transform.position;
		float distance = delta.magnitude;
		if (distance > 0.01f)
		{
			mDisturbTimedout = distance / mSpeed;
			mVeloc = delta.normalized * mSpeed;
			return;
		}

		if (mTimedout >= MinDisturbTimeSlice)
		{
			// A leg lasts half of a random value between 0.2 and the smaller of the remaining time
			// and 2r/speed. With r = 1, a speed of 0.3 and 3 s left, that gives 0.1 to 1.5 s.
			float timeout = mRadius * 2 / mSpeed;
			timeout = Mathf.Min(mTimedout, timeout);

			mDisturbTimedout = UnityEngine.Random.Range(MinDisturbTimeSlice, timeout) * 0.5f;

			float angle = UnityEngine.Random.Range(0.0f, Mathf.PI * 2);
			mVeloc = Vector3.zero;
			mVeloc.x = Mathf.Cos(angle);
			mVeloc.z = Mathf.Sin(angle);
			mVeloc = mVeloc * mSpeed;

			return;
		}
		mTimedout = 0;
	}

	public void UpdateMovement(float dt)
	{
		if (mTimedout > 0)
		{
			if (mDisturbTimedout <= 0)
			{
				RandomTarget2Move();
			}

			// The step is capped at what remains of the leg, so a return leg stops exactly on the
			// anchor.
			float timescale = mDisturbTimedout > dt ? dt : mDisturbTimedout;
            Vector3 position = mMotor.GameObject_.transform.position;
			position += mVeloc * timescale;
			mMotor.GameObject_.transform.position = position;

			mTimedout -= dt;
			mDisturbTimedout -= dt;
		}
	}
}
