/*
 * Floating text that shows a minus-prefixed damage number at a world point's screen position and
 * then calls Destroy with a delay. The overloads add drift direction, speed and label color.
 */
using UnityEngine;

public class FloatingDamageValue : FloatingText
{
	public void DisplayDamageValueTagWorldPoint (Vector3 position,long DamageValue,float delay = 0.3f)
	{
		Vector3 point = Camera.main.WorldToScreenPoint (position);
		// The point goes through the main camera into screen space, then through the NGUI camera
		// back into UI world space.
		transform.position = Game.NGUICamera.ScreenToWorldPoint (new Vector3 (point.x, point.y, 0));
		Label.text = "-"+DamageValue;
		Destroy(delay);
	}
	
	//移动伤害值文本
	public void DisplayDamageValueTagWorldPoint(Vector3 position,long DamageValue,Vector3 direction,float velocity,float delay = 0.3f)
	{
		DisplayDamageValueTagWorldPoint(position,DamageValue,delay);
		mDirection = direction;
		mVelocity = velocity;
	}
	
	//移动伤害值文本并修颜色
	public void DisplayDamageValueTagWorldPoint(Vector3 position,long DamageValue,Vector3 direction,float velocity,Color color,float delay = 0.3f)
	{
		// The color is set before delegating, so the shared overload keeps it.
		Label.color = color;
		DisplayDamageValueTagWorldPoint(position,DamageValue,direction,velocity,delay );
	}
}
