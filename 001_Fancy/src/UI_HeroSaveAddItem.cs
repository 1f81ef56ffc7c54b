using UnityEngine;

public class UI_HeroSaveAddItem : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Btn_AddItem()
	{
		// Every sub-object is created so that the editor receives no null head or skill fields.
		HeroData data = new HeroData ();
		data.heroHead = new HeroHeadData ();
		data.skill1 = new SkillData ();
		data.skill2 = new SkillData ();
		data.skill3 = new SkillData ();
		data.skill4 = new SkillData ();
		// HeroType.Empty marks the new hero as one that has not yet been saved.
		data.type = HeroType.Empty;
		GetComponentInParent<UI_HeroEditSave> ().TurnToHeroEdit (data);
	}
}
