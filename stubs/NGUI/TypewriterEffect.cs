// NGUI stand-in: TypewriterEffect reveals its label's text a few characters a second; it keeps
// how many are shown (nothing is drawn).
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 20;
	public int shownChars;
	float mTime;

	public void ResetToBeginning()
	{
		shownChars = 0;
		mTime = 0f;
	}

	void Update()
	{
		UILabel label = GetComponent<UILabel>();
		if (label == null || label.text == null) return;
		mTime += Time.deltaTime;
		shownChars = Mathf.Min(label.text.Length, (int)(mTime * charsPerSecond));
	}
}
