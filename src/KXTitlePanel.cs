/*
 * Title bundles what the lobby's title bar shows: a sprite name for the heading and whether the
 * back and close buttons are visible. KXTitlePanel receives one as PanelParams when shown, applies
 * the sprite at its atlas size and toggles the buttons. Its two button handlers forward to the
 * lobby.
 */
using UnityEngine;

/// <summary>
/// 界面title类
/// </summary>
public class Title {
    // 抽奖
    public const string LUCKY_DRAW = "title_DrawTreasures";

    // 神龟登陆界面title
    public const string LOGIN = "title_LoginReward";

    // 抽奖结果
    public const string LUCKY_DRAW_RESULT = "title_DTResult_";

    // 神龟二选一显示界面title
    public const string CHAR_SELECT = "title_SelectChar";

    // 神龟升级界面title
    public const string UPGRADE = "title_Upgrade";

    // 任务界面
    public const string TASK = "title_TaskList";

    // 进度选择界面
    public const string STAGE_SELECT = "title_LevelMap";

    // 关卡结算界面
    public const string RESULT = "title_GameResult";

    // 关卡结算界面战利品页签滑动而出的神龟卡片
    public const string RESULT_REWARD_CARD = "title_LVCReward";

    // 宠物信息界面title
    public const string PET_INFO = "title_PetsInfo";

    // 装甲信息界面title
    public const string ARMOR_INFO = "title_ArmorInfo";

    // 商店界面
    public const string SHOP = "title_Shop";

    /// <summary>
    /// Used as a sprite name in TextUISprite's atlas, not as displayed text.
    /// </summary>
    public string text;
    public bool backStatus;
    public bool closeStatus;

    /// <summary>
    /// cs defaults to false, so the close button stays hidden unless asked for.
    /// </summary>
    public Title(bool bs, string text, bool cs = false) {
        backStatus = bs;
        this.text = text;
        closeStatus = cs;
    }
}

/// <summary>
/// 提供界面标题的设计界面，原则上除了首页界面使用外，其他UI界面都包含此界面
/// </summary>
public class KXTitlePanel : KXPanel {
    public GameObject BackBtnGo;
    public UISprite TextUISprite;
    public GameObject CloaseBtnGo;

    Title currentTitle;

    protected override void PanelShow() {
        // Any PanelParams that is not a Title leaves the bar as it was.
        if(PanelParams != null) {
            Title title = PanelParams as Title;
            if(title != null) {
                currentTitle = title;
                Game.Singleton.SetSpriteName(TextUISprite, title.text);
                // The sprite is resized to the atlas entry's width and height; a name missing from
                // the atlas keeps the previous size.
                UISpriteData usd = TextUISprite.atlas.GetSprite(title.text);
                if(usd != null) {
                    TextUISprite.width = usd.width;
                    TextUISprite.height = usd.height;
                }
                Game.Singleton.SetSpriteName(TextUISprite, title.text);
                SetGOActive(BackBtnGo, title.backStatus);
                SetGOActive(CloaseBtnGo, title.closeStatus);
            }
        }
    }

    public void Back() {
        mLobby.Back();
    }

    public void Close() {
        mLobby.Close();
    }
}
