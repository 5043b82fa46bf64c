// NGUI stand-in: UICenterOnChild (with the project's onCenter1, told which child was centred
// by object and index). Centring follows a drag, which the stand-in has none of.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback1(GameObject centeredObject, int index);

	public OnCenterCallback1 onCenter1;
}
