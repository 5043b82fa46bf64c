/*
 * Stand-in for the tutorial bubble prefab the tutorial data uses (Prefabs/Tutorial/DialogueBubble),
 * which the Unity project kept as an asset: built in code with the children DialogueBubble looks
 * up, then registered so KXTutorial.LoadBubble can instantiate it. No art.
 */
using UnityEngine;

public static partial class Program
{
	public static void RegisterTutorialBubbles()
	{
		GameObject dialogue = new GameObject("DialogueBubble");
		NewChild(dialogue.transform, "Label").AddComponent<UILabel>();
		NewChild(dialogue.transform, "SamplePic").AddComponent<UISprite>();
		NewChild(NewChild(dialogue.transform, "Portrait").transform, "Sprite").AddComponent<UISprite>();
		NewChild(dialogue.transform, "Name").AddComponent<UILabel>();
		dialogue.AddComponent<DialogueBubble>();
		Resources.Register(KXTutorial.BUBBLE_PATH + "DialogueBubble", dialogue);
	}

	private static GameObject NewChild(Transform parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go;
	}
}
