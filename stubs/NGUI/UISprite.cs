// NGUI stand-in: UISprite keeps its sprite name and atlas; nothing is drawn.
public class UISprite : UIBasicSprite
{
	public UIAtlas atlas = new UIAtlas();
	public string spriteName;

	// Takes the size of the sprite's atlas entry, if the atlas has one.
	public override void MakePixelPerfect()
	{
		UISpriteData sd = atlas != null ? atlas.GetSprite(spriteName) : null;
		if (sd != null)
		{
			width = sd.width;
			height = sd.height;
		}
	}
}
