/*
 * Modal message box with an OK and a Cancel button. Awake makes it the shared instance, wires both
 * buttons and hides it. Show fills the text, picks which buttons appear and lays them out. Either
 * click hides the box and then passes the pressed button to the callback from the latest Show,
 * which replaces any earlier callback.
 */
using UnityEngine;

using UnityEngine.UI;
public class ConfirmDlg : MonoBehaviour {
    public enum ButtonType
    {
        btOK = 0,
        btCancel = 1,
    }

    public delegate void OnClickDelegate(ButtonType type);
	public Text ConfirmText;//加载信息提示
	public Button btnOK;//上传完提示OK的按钮
	public Button btnCancel;//取消上传
	
	/// <summary>
	/// Set in Awake; callers reach the box through this, so it stays null until this object has
	/// awoken.
	/// </summary>
	public static ConfirmDlg instance;
    OnClickDelegate OnClickEvent = null;

	void Awake(){
		instance = this;
		btnOK.onClick.AddListener(OnClickOK);
		btnCancel.onClick.AddListener(OnClickCancel);
		this.gameObject.SetActive(false);
	}

    public void SetOnClickEvent(OnClickDelegate ev)
    {
        OnClickEvent = ev;
    }

	public void Show(string title, bool showOK = false, bool showCancel = false, OnClickDelegate ev = null){
        SetOnClickEvent(ev);
		this.gameObject.SetActive(true);
		btnOK.gameObject.SetActive(showOK);
		btnCancel.gameObject.SetActive(showCancel);
		ConfirmText.text = title;
		// With both buttons they sit 100 units apart at y -40, and a single button is centred at x
		// 0.
		if (showOK && showCancel) {
			btnOK.transform.localPosition = new Vector3(50f, -40, 0);
			btnCancel.transform.localPosition = new Vector3(-50f,-40,0);
		}else if (showOK) {
			btnOK.transform.localPosition = new Vector3(0, -40, 0);
		}else if (showCancel) {
			btnCancel.transform.localPosition = new Vector3(0, -40, 0);
		}
	}
	
	void dismiss(){
		this.gameObject.SetActive(false);
	}

	void OnClickOK(){
		// Hiding comes before the callback, so a callback that calls Show again leaves the box
		// visible.
		dismiss();
	    if (OnClickEvent != null) {
		    OnClickEvent(ButtonType.btOK);
	    }
    }
	void OnClickCancel(){
		dismiss();
        if (OnClickEvent != null) {
            OnClickEvent(ButtonType.btCancel);
        }
	}
}
