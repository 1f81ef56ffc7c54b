/*
 * One template thumbnail, filled either by name through InitTemp, which loads only the small
 * picture, or by HeroTemplateData through InitTemplate, which also loads the title image; tapping
 * passes the data's big picture name to the parent UI_HeroEditCompile.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_TemplateItem : MonoBehaviour {
	
	public Image _temp_img;
	public Image _title_img;

	string _temp;
	internal HeroTemplateData _curData;

	// Use this for initialization
	void Start () {
	
	}

	public void InitTemp(string tempName)
	{
		if (string.IsNullOrEmpty (tempName)) {
			return;
		}
		_temp = tempName;
		Sprite sp = Resources.Load(Configuration.HeroTempLittle+_temp ,typeof(Sprite)) as Sprite;
		_temp_img.sprite = sp;
	}

	public void InitTemplate(HeroTemplateData data)
	{
		_curData = data;
		LoadImage ();
	}

	void LoadImage()
	{
		if (_curData != null) {
			Sprite sp = Resources.Load (Configuration.HeroTempLittle + _curData.littlePicName, typeof(Sprite)) as Sprite;
			_temp_img.sprite = sp;

			Sprite sp2 = Resources.Load (Configuration.HeroTempTitle + _curData.tempTitle, typeof(Sprite)) as Sprite;
			_title_img.sprite = sp2;
		}
	}

	public void Btn_Select()
	{
		// Items filled only through InitTemp have no data, so tapping them does nothing.
		if (_curData == null) {
			return;
		}
		GetComponentInParent<UI_HeroEditCompile> ().SetTemp(_curData.bigPicName);
	}
}
