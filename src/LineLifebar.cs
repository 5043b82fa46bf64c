using UnityEngine;

public class LineLifebar : Lifebar
{
    public UISlider Life;

	/// <summary>
	/// 游戏初始化
	/// </summary>
    public override void OnGameInitialize()
    {
        base.OnGameInitialize();
    }

	/// <summary>
	/// 设置血量
	/// </summary>
	/// <param name="value"></param>
    public override void SetValue(float value)
    {
        base.SetValue(value);
        // The slider's value is expected to lie from 0 to 1.
        Life.value = value;
    }
}
