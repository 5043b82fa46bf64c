/*
 * Exp card picker: each card's click goes to ItemClick, which highlights the chosen card and
 * forwards its Exp to the dialog's delegate, or forwards null when the player has none of that
 * card.
 */
using UnityEngine;
using System.Collections.Generic;

public class KXDialogItemExpCardSelect : KXUI {

    public List<KXExpCard> Cards;

    protected override void UIStart() {
        for (int i = 0; i < Cards.Count; i++) {
            Cards[i].KXUIdelegate = ItemClick;
        }
    }

    private List<Exp> mExpList;
    /// <summary>
    /// expList needs at least Cards.Count entries; each Exp is given its position as Index before
    /// being handed to the matching card.
    /// </summary>
    public void SetExpCardList(List<Exp> expList) {
        mExpList = expList;
        for (int i = 0; i < Cards.Count;i++ ) {
            expList[i].Index = i;
            Cards[i].setExp(expList[i]);
        }
    }

    public void UpdateState(Exp exp) {
        for (int i = 0; i < Cards.Count; i++) {
            // Cards are matched by position in mExpList, so SetExpCardList must have run first.
            if (mExpList[i].Id == exp.Id) {
                Cards[i].SetState(true);
            } else {
                Cards[i].SetState(false);
            }
        }
    }

    private void ItemClick(object o) {
        Exp exp = o as Exp;
        if (exp != null) {
            if (KXUIdelegate != null) {
                if (exp.Qty > 0) {//数量大于0才能装备
                    UpdateState(exp);
                    KXUIdelegate(exp);
                } else {//数量为0提示异常
                    KXUIdelegate(null);
                }
            } else {
                KXDebug.LogError("showDialog的时候没有实现回调");
            }
        } else {
            KXDebug.LogError("类型转换错误,请去KXExpCard.KXUIdelegate检查回调参数类型");
        }
        
    }
}
