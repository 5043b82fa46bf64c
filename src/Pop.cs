/*
 * Acts as a bubble that sticks to one aircraft. Once the target has a positive behaviour, the
 * bubble stores that behaviour and forces the target into Dazed (bosses) or Idle (others). Each
 * tick the bubble follows the target. Explode ends the bubble: it releases the lock, restores the
 * stored behaviour and applies damage.
 */
using UnityEngine;
using System.Collections.Generic;

public class Pop : Projectile
{
	SkeletonAnimation anim;
	TweenScale mTweenScale;
	Aircraft mTarget;
	float mTargetLength;

	/// <summary>
	/// -1 means no behaviour has been captured yet. The check for a negative value ensures the
	/// capture happens only once.
	/// </summary>
	int mPrevBehavior = -1;

	void Start()
	{
		anim = transform.Find("body").GetComponent<SkeletonAnimation>();
	}

	public override void OnGameUpdate (float dt)
	{
		if(mTarget == null)
		{
			// If the target disappears, before or after a capture, the bubble bursts.
			Explode();
			return;
		}

		// Invincible targets are never frozen.
		if(!mTarget.Invincible && mPrevBehavior < 0 && mTarget.BehaviorFSM.CurrentBehavior > 0)
		{
			Boss boss = mTarget as Boss;
			mPrevBehavior = mTarget.BehaviorFSM.CurrentBehavior;
			mTarget.SwitchBehaviorFSM(boss != null ? (int)Boss.BehaviorType.Dazed : (int)Aircraft.BehaviorType.Idle);
		}

		transform.position = mTarget.transform.position + Vector3.up * 0.5f;
		if(anim != null)
		{
			anim.timeScale = GameScene.Singleton.GameTimeScale;
		}
	}

	public override void Explode ()
	{
		// This calls the Projectile removal. Die is overridden below as empty, so nothing else
		// ends the bubble.
		base.Die();

		if(mTarget != null)
		{
			// The burst effect spawns only when the target still carries the PopLocking flag, and
			// the flag is cleared here.
			if(mTarget.value.ContainsKey("PopLocking"))
			{
				mTarget.value.Remove("PopLocking");
				CreateBombEffect(mTarget);
			}
		}

		if(mTarget == null)
		{
			return;
		}

		// The stored behaviour is not restored if the target has entered its death behaviour.
		if(mPrevBehavior >= 0 && mTarget.BehaviorFSM.CurrentBehavior != (int)Boss.BehaviorType.Die)
		{
			mTarget.SwitchBehaviorFSM(mPrevBehavior);
		}

		double dmg = GameScene.Singleton.mGang.Damage(Force, mTarget.Def, mTarget.ParameterId, GameScene.Singleton.RecommendCombatPower);
		if(dmg != 0)
		{
			mTarget.OnHit(dmg);
		}
	}

	void CreateFloatingLabel(Vector3 position, string text) 
	{		
		GameObject label =  AssetsManager.Singleton.LoadGameObjectByResType("FloatingText",  AssetsManager.RestType2PathName(AssetsManager.ResType.UIObject), AssetsManager.ResType.UIObject);
		FloatingText floatText = label.GetComponent<FloatingText>();
		
		if(floatText != null)
		{
			floatText.DisplayTextTagWorldPoint(position, text, Vector3.up, 1f, 0.5f);		
		}
	}
	
	public virtual void CreateBombEffect(Aircraft otherAc)
	{
		// The effect is destroyed after one second. Size and speed of the root particles and of
		// each direct child's particles are scaled by the target length.
		GameObject bomb = AssetsManager.Singleton.LoadGameObjectByResType(DieEffect, AssetsManager.RestType2PathName(AssetsManager.ResType.Effect), AssetsManager.ResType.Effect);
		if(bomb != null)
		{
			bomb.transform.position = otherAc.transform.position;
			bomb.transform.rotation = transform.rotation;
			GameObject.Destroy(bomb,1f);
			bomb.particleSystem.startSize *= mTargetLength;
			bomb.particleSystem.startSpeed *= mTargetLength;
			foreach(Transform item in bomb.transform)
			{
				ParticleSystem temp = item.particleSystem;
				if(temp != null)
				{
					temp.startSize *= mTargetLength;
					temp.startSpeed *= mTargetLength;
					temp.Play();
				}
			}
		}
	}

	public void SetTarget(Aircraft target)
	{
		mTarget = target;
        Vector3 bound = mTarget.collider.bounds.size;
        // The target length is the smaller of the collider's X and Z sizes. For example, bounds of
        // 2 × 3 give 2, and the bubble tweens up to a scale of 2.
        mTargetLength = bound.x < bound.z ? bound.x : bound.z;
		mTweenScale = GetComponent<TweenScale>();
		mTweenScale.enabled = true;
		mTweenScale.to = Vector3.one * mTargetLength;
		mTweenScale.PlayForward();
	}

	public override void Die ()
	{
	}
}
