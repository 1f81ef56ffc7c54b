/*
 * One icon in the skill picker: InitSkill loads the sprite from HeroSkill + name, leaving the
 * image untouched for an empty name, and Btn_Select forwards to the parent panel only when a
 * sprite loaded.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_SkillItem : MonoBehaviour {

	public Image _image;

	public GameObject select_img;

	internal Sprite sp;


	string _curSkillName;
	public void InitSkill(string skillName)
	{
		_curSkillName = skillName;
		if (string.IsNullOrEmpty (_curSkillName)) {
			return;
		}
		sp = Resources.Load(Configuration.HeroSkill+_curSkillName ,typeof(Sprite)) as Sprite;
		_image.sprite = sp;
	}

	public void Btn_Select()
	{
		if (!string.IsNullOrEmpty (_curSkillName) && sp != null) {
			GetComponentInParent<UI_SkillPanel> ().SelectSkill (this);
		}
	}

	public void ShowSelect(UI_TemplateItem item)
	{

	}
}
