/*
 * Fills the about dialog's notice and version label on UI start, using the longer notice only when
 * IsDianxin returns true.
 */
using UnityEngine;

public class KXDialogItemAbout : KXUI {

	public UILabel gameVersionLabel;
	public UILabel infoLabel;
	
	protected override void UIStart(){
        string infoStr = "本游戏版权归样例工作室所有，游戏中的文字、图片等内容均为游戏版权所有者的个人态度或立场，炫彩互动（中国电信）对此不承担任何法律责任。";
        if (!Game.Singleton.IsDianxin())
        {
            infoStr = "本游戏版权归样例工作室所有，游戏中的文字、图片等内容均为游戏版权所有者的个人态度或立场。";
        }
        infoLabel.text = infoStr;
		gameVersionLabel.text = "单机射击游戏    版本：V"+Game.Singleton.GetVersionName();
	}
}
