/*
 * One saved-hero slot: InitHeroSaveItem shows the name and a small picture, the edit button opens
 * the hero in the parent UI_HeroEditSave, and delete asks for confirmation before the parent
 * removes this slot.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;
using System.Xml.Schema;

public class UI_HeroSaveItem : MonoBehaviour {

	public Image _pic_img;
	public Text _name_tx;

	internal HeroData _curHeroData;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void InitHeroSaveItem(HeroData data)
	{
		_curHeroData = data;
		_name_tx.text = data.heroName;
		LoadImg ();
	}

	void LoadImg()
	{
		if (_curHeroData != null) {
			// The small picture is found by swapping every "_b" in the template name for "_l", so
			// "knight_b" loads HeroTempLittle + "knight_l"; the image is hidden when no sprite
			// exists.
			string _path = _curHeroData.template.Replace ("_b", "_l");
			Sprite sp = Resources.Load (Configuration.HeroTempLittle + _path, typeof(Sprite)) as Sprite;
			if (sp != null) {
				_pic_img.sprite = sp;
				_pic_img.gameObject.SetActive (true);
			} else {
				_pic_img.gameObject.SetActive (false);
			}
		}
	}

	public void Btn_ToHeroEdite()
	{
		if (_curHeroData == null) {
			return;
		}
		GetComponentInParent<UI_HeroEditSave> ().TurnToHeroEdit (_curHeroData);
	}

	public void Btn_Del()
	{
		DialogConfirm.Show (Resources.Load (Configuration.DialogConfirm), GetComponentInParent<UI_HeroEditSave> ().transform, "确定删除？", delegate {
			GetComponentInParent<UI_HeroEditSave>().DelHeroSave(this);
		});
	}

	public void Des()
	{
		gameObject.SetActive (false);
	}
}
