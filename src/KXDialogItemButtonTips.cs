/*
 * Colour-tag helpers and a three-button tip dialog. ColorString joins NGUI [rrggbb] colour
 * prefixes with text segments. SetStyle uses that to build its tip texts once, then chooses the
 * tip text, button sprites and which of the left, middle and right buttons are visible. Each
 * button click passes LEFT, MID or RIGHT to the dialog's delegate.
 */
using UnityEngine;

public struct ColorString
{
    public const string WHITE = "[ffffff]";
    public const string RED = "[ff0000]";
    public const string BLACK = "[000000]";
    public const string YELLOW = "[ffff00]";
    public const string YELLOW_1 = "[ffd200]";//gold color

    /// <summary>
    /// Prefixes each text with the colour at the same index and concatenates them, e.g. colors
    /// {WHITE, RED} with texts {"a", "b"} gives "[ffffff]a[ff0000]b"; null arrays or arrays of
    /// different lengths give an empty string.
    /// </summary>
    public static string BuildString(string[] colors, string[] texts)
    {
        if (colors == null || texts == null)
        {
            return string.Empty;
        }
        int length = colors.Length;
        int length1 = texts.Length;
        if (length != length1)
        {
            return string.Empty;
        }
        string result = string.Empty;
        for (int i = 0; i < length1; i++)
        {
            result += colors[i]+texts[i];
        }
        return result;
    }
}

public class KXDialogItemButtonTips : KXUI {


    public const int LEFT = 0;
    public const int MID = 1;
    public const int RIGHT = 2;

    public UILabel mTips;
    public UISprite mLeftBtn;
    public UISprite mMidBtn;
    public UISprite mRightBtn;

    /// <summary>
    /// Built on the first SetStyle call rather than at field initialisation.
    /// </summary>
    private string SUGGEST_CF_SHORTCOMINGS;
    private string LUCKY_DRAW;

    private string EXIT_GAME = "[ffffff]你确定要退出游戏吗？";

    public enum Style {
        SUGGEST_CF,
        EXIT_GAME,
        LUCKY_DRAW,
    }

    public void SetStyle(Style s) {

        if (StringUtil.IsNull(SUGGEST_CF_SHORTCOMINGS))
        {
            SUGGEST_CF_SHORTCOMINGS = ColorString.BuildString(new string[] { ColorString.WHITE, ColorString.RED, ColorString.WHITE, ColorString.YELLOW_1, ColorString.WHITE }, new string[] { "你的", "战力不足", ",可以通过", "升级", "提升" });
        }

        if (StringUtil.IsNull(LUCKY_DRAW))
        {
            LUCKY_DRAW = ColorString.BuildString(new string[] { ColorString.WHITE, ColorString.YELLOW_1, ColorString.WHITE, ColorString.YELLOW_1 }, new string[] { "通过", "寻宝", ",可以获得各种", "经验卡" });
        }

        // The power and exit tips use the left and right buttons and hide the middle one; the
        // lucky-draw tip shows only the middle button, so only its sprite is set.
        if (s == Style.SUGGEST_CF) {
            mTips.text = SUGGEST_CF_SHORTCOMINGS;
            Game.Singleton.SetSpriteName(mLeftBtn, "btn_Challenge");
            Game.Singleton.SetSpriteName(mRightBtn, "btn_Go2Enhance");
            SetGOActive(mLeftBtn.gameObject, true);
            SetGOActive(mMidBtn.gameObject, false);
            SetGOActive(mRightBtn.gameObject, true);
        } else if (s == Style.EXIT_GAME) {
            mTips.text = EXIT_GAME;
            Game.Singleton.SetSpriteName(mLeftBtn, "btn_Confirm_s");
            Game.Singleton.SetSpriteName(mRightBtn, "btn_Cancel_s");
            SetGOActive(mLeftBtn.gameObject, true);
            SetGOActive(mMidBtn.gameObject, false);
            SetGOActive(mRightBtn.gameObject, true);
        } else if (s == Style.LUCKY_DRAW) {
            mTips.text = LUCKY_DRAW;            
            Game.Singleton.SetSpriteName(mMidBtn, "btn_Go2DT");
            SetGOActive(mLeftBtn.gameObject, false);
            SetGOActive(mMidBtn.gameObject, true);
            SetGOActive(mRightBtn.gameObject, false);
        }
    }

    /// <summary>
    /// LEFT, MID and RIGHT are 0, 1 and 2, letting one delegate tell the buttons apart.
    /// </summary>
    public void LeftClick() {
        if (KXUIdelegate!=null) {
            KXUIdelegate(LEFT);
        }
    }

    public void MidClick() {
        if (KXUIdelegate != null) {
            KXUIdelegate(MID);
        }
    }

    public void RightClick() {
        if (KXUIdelegate != null) {
            KXUIdelegate(RIGHT);
        }
    }
}
