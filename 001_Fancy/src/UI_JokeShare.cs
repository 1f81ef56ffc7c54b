/*
 * Runs a share panel that slides in for one joke. It sends the joke's title, its text, a link
 * built from its id and a configured icon to QQ or WeChat through HandyShare, then slides out and
 * deactivates.
 */
using UnityEngine;
using Fancy;
public class UI_JokeShare : MonoBehaviour {
	public Transform _shareTransform;
	private JokeData _shareData;

	private Vector3 vector3;

	public void InitShare(JokeData data)
	{
		_shareData = data;
		vector3 = _shareTransform.localPosition;
		// Slides the panel to y = 200 over 0.3 seconds. Hide snaps it back to y = -312 with zero
		// duration.
		BTween.Move (0f,_shareTransform,new Vector3(0f,200f,0f),0.3f,false,BTween.EaseType.Linear);
	}

	private string GetTitle(string str)
	{
		string star = str;
		// Strings of ten or more characters are cut to their first nine, so a ten-character title
		// keeps nine.
		if (str.Length >= 10) 
		{
			star =  str.Substring(0,9);	
		}
		return star;
	}

	public void Btn_ShareToQQ()
	{
		if (_shareData != null) 
		{
			HandyShare.ShareWebContent (HandyShare.ShareTo.QQSession, _shareData.title, _shareData.sec, "http://www.jokes.example:666/share/" + _shareData.id, Configuration.GameDataPath + Configuration.shareIcon);
			Hide();
		}
	}

	public void Btn_ShareToWX()
	{
		if (_shareData != null) 
		{
			HandyShare.ShareWebContent (HandyShare.ShareTo.WeChatSession, _shareData.title, _shareData.sec, "http://www.jokes.example:666/share/" + _shareData.id, Configuration.GameDataPath + Configuration.shareIcon);
			Hide();
		}
	}

	public void Btn_ShareToWXPY()
	{
		if (_shareData != null) 
		{
			HandyShare.ShareWebContent (HandyShare.ShareTo.WeChatTimeline, _shareData.title, _shareData.sec, "http://www.jokes.example:666/share/" + _shareData.id, Configuration.GameDataPath + Configuration.shareIcon);
			Hide();
		}
	}

	private void Hide()
	{
		BTween.Move (0f,_shareTransform,new Vector3(0f,-312f,0f),0f,false);
		this.gameObject.SetActive (false);
	}

	public void Btn_Hide()
	{
		Hide ();
	}
}
