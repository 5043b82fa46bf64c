/*
 * Pause-and-buy window for battle. Start fills the embedded purchase list with the diamond offers
 * and sends a card click to a paid purchase. Show freezes game time and raises the shade. Close
 * restores time, copies bomb and shield totals back to the battle character and hides both the
 * shade and the window.
 */
using UnityEngine;

public class BattlePurchase : MonoBehaviour {
    public KXDialogItemPurchase KXPurchase;

    private float mPrevTimeScale;

    void Start() {
        if ( KXPurchase != null ) {
            KXPurchase.SetItems( GameData.Singleton.DiamondList );
            KXPurchase.KXUIdelegate = new KXUI.UIdelegate( delegate( object o ) {
                // The clicked object is the card item; its o field carries the Diamond the card
                // was filled with, and that Diamond's PId identifies the payment.
                KXPurchaseCardItem c = ( KXPurchaseCardItem )o;
                Diamond d = ( Diamond )c.o;
                RMBPurchase( d.PId );
            } );
        }
    }



    private void RMBPurchase( int pId ) {
        Game.Singleton.RMBPay( pId, delegate( int payResult, BigGiftBag bag ) {
            // Only a result of 0 grants the bag and shows its success text; any other result does
            // nothing here.
            if ( payResult == 0 ) {
                bag.Buy();
                ShowToast( bag.BuySucString );
            }
        } );
    }


    public void Show() {
        GameScene scene = GameScene.Singleton;

        mPrevTimeScale = scene.GameTimeScale;
        scene.SetGameTimeScale(0.0f);

        scene.mBattle.Shade.SetActive( true );
        gameObject.SetActive( true );
    }
    public void Close() {
        GameScene scene = GameScene.Singleton;

        scene.SetGameTimeScale(1f);

        if(scene.mSuperMan != null) {
            // The bomb and shield counts are copied from the player's totals, so counts bought
            // while the window was open reach the battle character.
            scene.mSuperMan.BombNum = PlayerInfo.Singleton.TotalBomb;
            scene.mSuperMan.ShieldNum = PlayerInfo.Singleton.TotalShield;
            BasicSuperManBehaviors.RestoreGlobalBehaviorParams(true);
        }

        scene.mBattle.Shade.SetActive( false );
        gameObject.SetActive( false );
    }

    private void ShowToast( string text ) {
        GameObject toast = AssetsManager.Singleton.LoadGameObjectByResType( "Toast", AssetsManager.RestType2PathName( AssetsManager.ResType.UIObject ), AssetsManager.ResType.UIObject, true, false );
        if ( toast != null ) {
            toast.transform.parent = Game.NGUICamera.transform.parent;
            toast.transform.localScale = Vector3.one;
            Toast t = toast.GetComponent<Toast>();
            if ( t != null ) {
                t.ShowText( text );
            }
            toast.SetActive( true );
        }
    }
}
