using UnityEngine;

/// <summary>
/// Simple script that will change the color of the sprite based on the value set in the progress bar or slider.
/// </summary>

[AddComponentMenu("NGUI/Examples/Slider Colors")]
public class UISliderColors : MonoBehaviour
{
	/// <summary>
	/// Sprite that will have its color changed when the progress bar's value is changed.
	/// </summary>

	public UISprite sprite;

	/// <summary>
	/// Array of colors that will blended according to the current value.
	/// </summary>

	public Color[] colors = new Color[] { Color.yellow, Color.green };

	UIProgressBar mBar;
	UIBasicSprite mSprite;

	void Start ()
	{
		mBar = GetComponent<UIProgressBar>();
		mSprite = GetComponent<UIBasicSprite>();
		Update();
	}

	void Update ()
	{
		if (sprite == null || colors.Length == 0) return;

		// Without a progress bar this reads the fill of a sprite on the same object, which must
		// exist.
		float val = (mBar != null) ? mBar.value : mSprite.fillAmount;
		// With three colours, a value of 0.6 becomes 1.2, meaning segment 1 at a fraction of 0.2.
		val *= (colors.Length - 1);

		int index = Mathf.FloorToInt(val);
		Color c = colors[0];

		if (index >= 0)
		{
			if(index + 1 < colors.Length)
			{
				float f = val - index;
				// Blending only goes part of the way to the next colour, 35 or 50 percent at most.
				if (val < 0.7f)
					c = Color.Lerp(colors[index], colors[index + 1], f * 0.35f);
				else
					c = Color.Lerp(colors[index], colors[index + 1], f * 0.5f);

			}
			else if(index < colors.Length)
			{
				c = colors[index];
			}
			else
			{
				c = colors[colors.Length -1];
			}
		}
		
		// Keeps the sprite's own alpha so fades applied elsewhere are not overwritten.
		c.a = sprite.color.a;
		sprite.color = c;
	}
}
