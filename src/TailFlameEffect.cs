/*
 * Particle effect with a Speed setting, whose Start and Update do nothing.
 */
using UnityEngine;

/// <summary>
/// 带轨迹尾焰的特效
/// </summary>
public class TailFlameEffect : ParticleEffect
{
	public float Speed;

	public TailFlameEffect()
	{

	}

	void Start ()
	{
		
	}

	void Update ()
	{
	}
}
