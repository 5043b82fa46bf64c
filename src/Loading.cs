/*
 * Shows or hides its GameObject on request, logging each change.
 */
using UnityEngine;
public class Loading : MonoBehaviour
{
	void Start()
	{
	}
	
	public void Show()
	{
		KXDebug.Log("loading show");
		this.gameObject.SetActive(true);	
	}

	public void Hide()
	{
		KXDebug.Log("loading hide");
		this.gameObject.SetActive(false);
	}
}
