/*
 * Runs a loading screen that locks the app to portrait and bounces its title letters one at a
 * time. It also logs in when a default user is configured. A successful login stores the user id
 * and sets m_loadEnd, and the bounce coroutine then loads and activates the next scene. A refused
 * login, or bouncing that ends without m_loadEnd, shows a dialog whose OK quits the application.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System.Net.NetworkInformation;
using System;
using System.Net.Sockets;
using UnityEngine.UI;
public class loadingTextChange : MonoBehaviour {
	public string m_LoadSceneName = "MainScene";//要跳转的场景名
	private float m_jumpHeigh = 6;
	public GameObject[] m_listJumpTxt;//跳动的文字对象
	private bool m_loadEnd = false;
	private float m_jumpTime = 0.8f;//跳动文字总时间(秒)
	private int index = 0;
		
	void Awake(){
		Screen.orientation = ScreenOrientation.Portrait;
		Screen.autorotateToLandscapeLeft = false;
		Screen.autorotateToLandscapeRight = false;
		Screen.autorotateToPortrait = true;
		Screen.autorotateToPortraitUpsideDown = false;
	}
	
	/// <summary>
	/// Any button quits; the dialogs here show only OK.
	/// </summary>
	void OnConfirm(ConfirmDlg.ButtonType type){
		Application.Quit();
	}

	// Use this for initialization
	void Start () {
		m_loadEnd = false;
		StartCoroutine(loadingTxtJump());
		// With no configured user no login is sent, so m_loadEnd stays false and the timeout
		// dialog follows.
		if(!string.Equals(ConfigManager.config.default_user,string.Empty)){
			HttpHelper.doLogin(ConfigManager.config.default_user,ConfigManager.config.default_pass,onResponse);
		}
	}

	void HideTitle(){
		for (int i=0; i<m_listJumpTxt.Length; i++){
			m_listJumpTxt[i].SetActive(false);
		}
	}
	
	#region "==HttpResponse"
	void onResponse(LitJson.JsonData json){
		int option = MyHelper.getJsonIntValue(json,"option");
		bool ret = MyHelper.getJsonBoolValue(json,"result");
		int error = MyHelper.getJsonIntValue(json,"error");
		if(!ret){
			// A refusal stops the letters, so its text is not replaced by the timeout dialog; with
			// no answer at all the timeout dialog still follows.
			if(json != null)
				StopAllCoroutines();
			HideTitle();
			string txt = GlobalDefine.getErrorInfo(error);
			ConfirmDlg.instance.Show(txt,true,false,OnConfirm);
			return;
		}
		GlobalVariables.UserId = MyHelper.getJsonIntValue(json,"userid");
		m_loadEnd = true;
	}
	void OnGetProjectResResponse(LitJson.JsonData json){
		int option = MyHelper.getJsonIntValue(json,"option");
		bool ret = MyHelper.getJsonBoolValue(json,"result");
		int error = MyHelper.getJsonIntValue(json,"error");
		if(!ret){
			ConfirmDlg.instance.Show("获取项目资源列表失败",true,false,OnConfirm);
			return;
		}
		LitJson.JsonData list = json["res"];
		for(int i = 0; i <list.Count; i ++){
			int projid = MyHelper.getJsonIntValue(json,"PROJECTID");
			int resID = MyHelper.getJsonIntValue(json,"ID");
			int version = MyHelper.getJsonIntValue(json,"Version");
		}
	}
	#endregion

    /**
     * 文字跳动
     */
	IEnumerator loadingTxtJump(){
		AsyncOperation async = null;
		// Each letter stays up m_jumpTime divided by the letter count, e.g. 0.8 s over 4 letters
		// is 0.2 s.
		float letterCount = m_listJumpTxt.Length;
		float eachTime = m_jumpTime / letterCount;
		int i=0;
		// At most 20 letter steps; from the 12th step on (i above 10) the loop also stops as soon
		// as login has succeeded.
		while (i < 20)
		{	
			//文字往上跳
			Vector3 pos = m_listJumpTxt[index].transform.localPosition;
			pos.y = m_jumpHeigh;
			m_listJumpTxt[index].transform.localPosition = pos;
			//等待每个字跳完
			yield return new WaitForSeconds(eachTime);
			
			//文字回原来的位置
			pos.y = 0;
			m_listJumpTxt[index].transform.localPosition = pos;
			// After the last letter there is one extra letter-time pause before starting over at
			// the first.
			if (++index > letterCount - 1) {
				yield return new WaitForSeconds(eachTime);
				index = 0;
			}
			if(i>10 && m_loadEnd){
				async = Application.LoadLevelAsync(m_LoadSceneName);
                // Set back to true just after the loop, which lets the loaded scene activate.
                async.allowSceneActivation = false;
				break;
			}
			i++;
		}
		// Reached after 20 steps with no successful login.
		if (!m_loadEnd) {
			HideTitle();
			ConfirmDlg.instance.Show("连接超时,请确认网络环境",true,false,OnConfirm);
			yield return 0;
		}else if(async!=null){
			async.allowSceneActivation = true;
		}
	}


}
