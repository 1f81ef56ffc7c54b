/*
 * Shows one skill row on the share card; Init hides the row when icon, name and description are
 * all empty, or when no sprite loads from HeroSkill + icon, though the name is set first.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_HeroEditShareSkillItem : MonoBehaviour {

	public Image _icon_img;
	public Text _skillName_tx;

	internal SkillData curSkillData;

	public void Init(SkillData skilldata)
	{
		curSkillData = skilldata;
		if (string.IsNullOrEmpty (curSkillData.icon) && string.IsNullOrEmpty (curSkillData.skillName) && string.IsNullOrEmpty (curSkillData.sec)) {
			gameObject.SetActive(false);
			return;	
		}
		gameObject.SetActive(true);
		_skillName_tx.text = curSkillData.skillName;
		Sprite sprite = Resources.Load(Configuration.HeroSkill+curSkillData.icon ,typeof(Sprite)) as Sprite;
		if (sprite == null) {
			gameObject.SetActive(false);
		}
		_icon_img.sprite = sprite;
	}
}
