/*
 * Shows a health bar in colored layers: Foreground carries the current layer's color and
 * Background the next one below, both taken from the colors table. SetMaxIndex chooses how many
 * layers remain and ChangeColor peels one off, so the colors step down toward the first entry;
 * SetValue only stores the amount.
 */
using UnityEngine;

/// <summary>
/// 血条基类
/// </summary>
public class Lifebar : MonoBehaviour
{
    public UISprite Background;  //血槽后面的景
    public UISprite Foreground;  //血槽前面的景

    //血量颜色表
    public Color[] colors = new Color[] { Color.red, Color.yellow, Color.cyan
        , Color.blue, Color.magenta };

    protected int mIndex;		//当前血条颜色索引
    protected int mMaxIndex;	//最大颜色索引

    private float mValue;		//血条值

	/// <summary>
	/// 游戏初始化
	/// </summary>
	public virtual void OnGameInitialize()
    {
        if (Background == null)
        {
            KXDebug.LogError(name + "丢失Background组件！");
            return;
        }

        if (Foreground == null)
        {
			KXDebug.LogError(name + "丢失Foreground组件！");
            return;
        }

        Foreground.color = colors[0];
        // One layer ends at index 0 after ChangeColor: red foreground, with the background hidden.
        SetMaxIndex(1);
    }


    /// <summary>
    /// 获得现在血量长度
    /// </summary>
    public float value { get { return mValue; } }

    /// <summary>
    /// 获得血条颜色索引
    /// </summary>
    public int Index
    {
        get
        {
            return mIndex;
        }
    }
    public int MaxIndex { get { return mMaxIndex; } }

	/// <summary>
	/// 设置当前血量
	/// </summary>
	/// <param name="value"></param>
    public virtual void SetValue(float value)
    {
        mValue = value;
    }

	/// <summary>
	/// 设置血量最大颜色索引
	/// </summary>
	/// <param name="index"></param>
    public void SetMaxIndex(int index)
    {
        // The index is clamped to the table size, then ChangeColor drops one: SetMaxIndex(3) shows
        // cyan over yellow, and 10 with five colors shows magenta over blue.
        mMaxIndex = index <= colors.Length ? index : colors.Length;
        mIndex = mMaxIndex;
        ChangeColor();

        if (mIndex >= 1 && !Background.enabled)
        {
            Background.enabled = true;
        }
    }

	/// <summary>
	/// 更换血条颜色 
	/// </summary>
	/// <returns></returns>
    public virtual bool ChangeColor()
    {
        // Returns false once the last layer is shown, so callers know none remain.
        if (mIndex <= 0)
        {
            return false;
        }

        mIndex--;
        if (mIndex >= 1)
        {
            Background.color = colors[mIndex - 1];
            Foreground.color = colors[mIndex];
        }
        else
        {
            Background.enabled = false;
            Foreground.color = colors[0];
        }
        return true;
    }
}
