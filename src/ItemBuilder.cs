/*
 * Inspector-driven tool: ticking Build makes the next Update clone Go Num times in a ring of
 * radius Dist around Go's position, with every clone parented under this object.
 */
using UnityEngine;

public class ItemBuilder : MonoBehaviour {

	/// <summary>
	///构建对象
	/// </summary>
	[Tooltip("构建对象")]
	public GameObject Go;

	/// <summary>
	///构建形状
	/// </summary>
	[Tooltip("构建形状")]
	public Shape shape;

	public enum Shape{
		Round,
		}

	public bool Build;

	/// <summary>
	///数量
	/// </summary>
	[Tooltip("数量")]
	public int Num = 8;

	/// <summary>
	///距离
	/// </summary>
	[Tooltip("距离")]
	public int Dist = 5;

	void Update () {
		if(Build){
			// Cleared before building, so one tick of the box builds exactly one ring.
			Build = false;
			BuildShape(shape);
		}
	}

	private void BuildShape(Shape shape){
		switch (shape)
		{
		case Shape.Round:
		{
			for(int i = 0; i < Num;i ++){
				// Angles step by 360/Num degrees, so Num 8 gives 0, 45, 90 and so on up to 315
				// degrees; a Num of zero never enters the loop.
				Vector3 pos = PolarProjection(Go.transform.position ,Dist,360f/Num * i);
				GameObject item = GameObject.Instantiate(Go,pos,Go.transform.rotation) as GameObject;
				item.transform.parent = transform;
			}
		}break;
		}
	}

	private Vector3 PolarProjection(Vector3 source,float dist,float angle){
		// Sine goes on x and cosine on z, so angle 0 points along +z; with dist 5 and angle 90 the
		// point is 5 units along +x, and y is kept.
		float x = source.x + dist * Mathf.Sin(angle * Mathf.Deg2Rad);
		float z = source.z + dist * Mathf.Cos(angle * Mathf.Deg2Rad);
		return new Vector3(x,source.y,z);
	}
}
