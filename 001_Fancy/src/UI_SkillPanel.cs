/*
 * Skill picker: SelectSkill(Image) remembers which image to fill and opens the panel, item taps
 * move a highlight onto the chosen item, and confirming copies that item's sprite into the
 * remembered image before hiding.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;

public class UI_SkillPanel : MonoBehaviour {

	public Transform content;

	public GameObject _light_img;

	Image _curImage;
	UI_SkillItem _curSkillItem;
	public void SelectSkill(Image skillImage)
	{
		_curImage = skillImage;
		InitSkillItem ();
	}

	public void InitSkillItem()
	{
		// Items are built only on the first open; later opens reuse the existing children.
		if (content.childCount > 0) {
		} else {
			// One item is made per value of HeroSkillDic, in the dictionary's enumeration order.
			List<string> list = Configuration.HeroSkillDic.Values.ToList ();
			for (int i = 0; i < list.Count; i++) {
				GameObject g = Instantiate (Resources.Load ("Prefabs/UI/HeroEdit/UI_SkillItem") as GameObject, content, false);
				g.GetComponent<UI_SkillItem> ().InitSkill (list[i]);
			}
		}
		gameObject.SetActive (true);
	}

	internal void SelectSkill(UI_SkillItem item)
	{
		_curSkillItem = item;
		_light_img.transform.SetParent (_curSkillItem.transform, false);
		_light_img.transform.localPosition = Vector3.zero;
		// First sibling, so the highlight draws behind the item's own image.
		_light_img.transform.SetAsFirstSibling ();
		_light_img.SetActive (true);
	}

	void Hide()
	{
		_light_img.SetActive (false);
		// _curImage is kept here and is replaced only by the next SelectSkill(Image) call.
		_curSkillItem = null;
		gameObject.SetActive (false);
	}

	public void Btn_SelectSure()
	{
		if (_curSkillItem != null && _curImage != null) {
			_curImage.sprite = _curSkillItem.sp;
		}
		Hide ();
	}

	public void Btn_HideObj()
	{
		Hide ();
	}
}
