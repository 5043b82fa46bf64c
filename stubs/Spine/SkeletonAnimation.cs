/*
 * Stand-in for the Spine runtime's SkeletonRenderer/SkeletonAnimation components. It is a renderer
 * without skeleton data: the animation named by AnimationName (or state.SetAnimation) "plays" with
 * no length, so a non-looping one ends on the next Update and raises state.End;
 * a looping one keeps playing.
 */
using UnityEngine;

public class SkeletonRenderer : MonoBehaviour
{
	public SkeletonDataAsset skeletonDataAsset;
	public Spine.Skeleton skeleton = new Spine.Skeleton();

	public virtual void Reset()
	{
	}
}

public class SkeletonAnimation : SkeletonRenderer
{
	public bool loop;
	public float timeScale = 1;
	public Spine.AnimationState state;
	[SerializeField]
	private string _animationName;

	public string AnimationName
	{
		get
		{
			return _animationName;
		}
		set
		{
			if (_animationName == value)
				return;
			_animationName = value;
			if (state == null)
				return;
			if (string.IsNullOrEmpty(value))
				state.ClearTrack(0);
			else
				state.SetAnimation(0, value, loop);
		}
	}

	void Awake()
	{
		Reset();
	}

	/// <summary>A fresh state (handlers dropped) playing AnimationName from the start.</summary>
	public override void Reset()
	{
		base.Reset();
		state = new Spine.AnimationState();
		if (!string.IsNullOrEmpty(_animationName))
			state.SetAnimation(0, _animationName, loop);
	}

	void Update()
	{
		if (state != null)
			state.Update(Time.deltaTime * timeScale);
	}
}

public class SkeletonDataAsset : ScriptableObject
{
}
