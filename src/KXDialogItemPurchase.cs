/*
 * Row of purchase cards. UIAwake sends every card's click to ItemClick, which passes the clicked
 * object unchanged to this dialog's delegate. The SetItems overloads fill card i from entry i of
 * an Exp, Diamond or Coin list.
 */
using UnityEngine;
using System.Collections.Generic;

public class KXDialogItemPurchase : KXUI {

    public List<KXPurchaseCardItem> CardItems;

    protected override void UIAwake() {
        foreach (KXPurchaseCardItem cardItem in CardItems) {
            cardItem.KXUIdelegate = ItemClick;
        }
    }

    private void ItemClick(object o) {
        if (KXUIdelegate != null) {
            KXUIdelegate(o);
        }
    }

    public void SetItems(List<Exp> expList) {
        // The list must have at least as many entries as CardItems; extra entries are ignored.
        int count = CardItems.Count;
        for (int i = 0; i < count; i++) {
            CardItems[i].SetExp(expList[i]);
        }
    }

    public void SetItems(List<Diamond> diamondList) {
        int count = CardItems.Count;
        for (int i = 0; i < count; i++) {
            CardItems[i].SetDiamond(diamondList[i]);
        }
    }

    public void SetItems(List<Coin> coinList) {
        int count = CardItems.Count;
        for (int i = 0; i < count; i++) {
            CardItems[i].SetCoin(coinList[i]);
        }
    }
}
