/*
 * Wraps a popup GameObject: the constructor looks up and caches its title label, positive and
 * negative buttons, checkbox and checkbox label by child path, and the setters and Show act on
 * those cached components.
 */
using UnityEngine;

public class BuyPopupWindow {

	private GameObject mPopupWindow;
	private UILabel mTitle;
	private UIButton mPositive;
	private UIButton mNegative;
	private UIToggle mCheckbox;
	private UILabel mCheckboxTitle;
	
	public BuyPopupWindow( GameObject PopupWindow ) {
		this.mPopupWindow = PopupWindow;
		this.mTitle = FindComponentInChildren<UILabel>( "Label" );
		this.mPositive = FindComponentInChildren<UIButton>( "Positive" );
		this.mNegative = FindComponentInChildren<UIButton>( "Negative" );
		this.mCheckbox = FindComponentInChildren<UIToggle>( "Check_box" );
		this.mCheckboxTitle = FindComponentInChildren<UILabel>( "Check_box/Label" );
	}
	
	public UILabel Title {
		get { return mTitle; }
	}
	
	/// <summary>
	/// Find takes a path relative to the popup root, with '/' for nested children as in
	/// "Check_box/Label"; a missing child makes Find return null, so each path must exist in the
	/// prefab.
	/// </summary>
	public T FindComponentInChildren<T>( string name ) where T : Component {
		Transform component = mPopupWindow.transform.Find( name );
		return component.GetComponent<T>();
	}
	
	public delegate void OnClickListener();
	
	public event OnClickListener PositiveListener;
	public event OnClickListener NegativeListener;
	public event OnClickListener CheckboxListener;
	
	public UIButton Positive {
		get { return mPositive; }
	}
	
	public UIButton Negative {
		get { return mNegative; }
	}
	
	public UIToggle Checkbox {
		get { return mCheckbox; }
	}
	
	public void SetTitle( string text ) {
		this.mTitle.text = text;
	}
	
	public void SetCheckboxTitle( string text ) {
		this.mCheckboxTitle.text = text;
	}
	
	public void Show( bool b ) {
		this.mPopupWindow.SetActive( b );
	}
}
