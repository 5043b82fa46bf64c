// NGUI stand-in: UITexture keeps the texture it shows; nothing is drawn.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
}
