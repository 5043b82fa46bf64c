// NGUI stand-in: UIWrapContent (with the project's ReSet) lays its children out in a row, one
// item apart, from the first child.
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
	public int itemSize = 100;

	public void ReSet()
	{
		for (int i = 0; i < transform.childCount; i++)
			transform.GetChild(i).localPosition = new Vector3(i * itemSize, 0f, 0f);
	}
}
