/*
 * Drives the hero edit screen by copying a HeroData into the input fields and images held by
 * uiHECC, and copying them back when the user saves or shares. Init fills the UI through
 * SetHeroUIValue, which splits into the head, template and four skill setters. SaveValue reads the
 * widgets back into _curHeroData and hands it to HeroEditManager.inis, which also holds the
 * pending head texture state that Init and Btn_Reset clear. Head images arrive asynchronously,
 * either through the manager's HeadImgEvent (subscribed in Start) or through the GetHeadImgInLocal
 * callback. The button handlers check that a template, name or head is set before saving, sharing,
 * opening the head picker or leaving.
 */
using UnityEngine;
using UnityEngine.UI;
public class UI_HeroEditCompile : MonoBehaviour
{
    public UI_HeroEditCompileControl uiHECC;
    public Sprite skillDefaultIcon;
    public UI_Template _tempLittle;
    public UI_Template _tempBig;
    public UI_SkillPanel _uiSkillPanel;
    public YD_UIDragEvent _headEvent;
    public UI_HeroEditShare _uiHeroEditShare;
    public GameObject _headdata_obj;
    public GameObject _headBottom_obj;
    [HideInInspector]
    internal HeroData _curHeroData;
    private HeroData _oldHeroData;
    /// <summary>
    /// Local position the head image goes back to whenever it is cleared or given a fresh sprite;
    /// rotation and scale reset to zero and one at the same time.
    /// </summary>
    private Vector3 headDefaultVector3 = new Vector3(-165, 35, 0);
    private void Start()
    {
        // Subscribed here and removed in OnDestroy, so sprites from the manager reach this screen
        // only while it exists.
        HeroEditManager.inis.HeadImgEvent += HeadImgEvent;
        _tempLittle.InitTemp();
        _tempBig.InitTemp();
    }
    public void OnDestroy()
    {
        HeroEditManager.inis.HeadImgEvent -= HeadImgEvent;
    }
    private void Update()
    {
        // Escape works as a back key only when running in the Windows editor.
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Btn_back();
            }
        }
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    /// <param name="data"></param>
    public void Init(HeroData data)
    {
        _curHeroData = data;
        // Only preset heroes keep this reference; custom heroes leave _oldHeroData as it was.
        if (_curHeroData.type == HeroType.Preset)
        {
            _oldHeroData = _curHeroData;
        }
        // Clearing the manager's pending head data keeps SaveValue from adopting a head picked in
        // an earlier session, and it also stops HeadImgEvent from treating the next sprite as a
        // new one.
        HeroEditManager.inis._curHeadData = null;
        HeroEditManager.inis._curTex = null;
        HeroEditManager.inis.isNewHeadTex = false;
        StartHeadChange(false);
        SetHeroUIValue(_curHeroData.heroTitle, _curHeroData.heroName, _curHeroData.sec, _curHeroData.heroHead,
            _curHeroData.template, _curHeroData.skill1, _curHeroData.skill2, _curHeroData.skill3, _curHeroData.skill4);
        _tempLittle.InitTemp();
        _tempBig.InitTemp();
    }

    private void SetHeroUIValue(string heroTitle, string heroName, string sec, HeroHeadData headData, string temp,
        SkillData skill1, SkillData skill2, SkillData skill3, SkillData skill4)
    {
        uiHECC._heroTitle_IF.text = heroTitle;
        uiHECC._heroName_IF.text = heroName;
        uiHECC._heroSec_IF.text = sec;
        //头像
        SetHeadImg(headData);
        //模板
        SetTemp(temp);
        //技能
        SetSkillData(skill1, uiHECC._Skill_1_Name_IF, uiHECC._Skill_1_Sec_IF, uiHECC._Skill_1_img);
        SetSkillData(skill2, uiHECC._Skill_2_Name_IF, uiHECC._Skill_2_Sec_IF, uiHECC._Skill_2_img);
        SetSkillData(skill3, uiHECC._Skill_3_Name_IF, uiHECC._Skill_3_Sec_IF, uiHECC._Skill_3_img);
        SetSkillData(skill4, uiHECC._Skill_4_Name_IF, uiHECC._Skill_4_Sec_IF, uiHECC._Skill_4_img);
    }
    /// <summary>
    /// 设置头像值
    /// </summary>
    /// <param name="headData"></param>
    public void SetHeadImg(HeroHeadData headData)
    {
        if (headData != null && !string.IsNullOrEmpty(headData.head))
        {
            // The sprite comes back through a callback, so the saved transform is applied only
            // after HeadImgEvent has set the sprite.
            HeroEditManager.inis.GetHeadImgInLocal(headData.head, (sp) =>
            {
                // HeadImgEvent resets position, rotation and scale to the defaults, so the saved
                // values must be written after this call or they would be lost.
                HeadImgEvent(sp);
                Vector3 headpos = new Vector3((float)headData.posVec3.x, (float)headData.posVec3.y, (float)headData.posVec3.z);
                Vector3 headrot = new Vector3((float)headData.rotVec3.x, (float)headData.rotVec3.y, (float)headData.rotVec3.z);
                Vector3 headsca = new Vector3((float)headData.scaVec3.x, (float)headData.scaVec3.y, (float)headData.scaVec3.z);
                uiHECC._heroHead_img.transform.localPosition = headpos;
                uiHECC._heroHead_img.transform.localEulerAngles = headrot;
                uiHECC._heroHead_img.transform.localScale = headsca;
                var tempcolor = uiHECC._heroHead_img.color;
                tempcolor.a = 1;
                uiHECC._heroHead_img.color = tempcolor;
                // Sets the template back to full alpha in case a drag left it dimmed.
                uiHECC.HeadImageEndDrag();
            });
        }
        else
        {
            uiHECC._heroHead_img.sprite = null;
            var tempcolor = uiHECC._heroHead_img.color;
            tempcolor.a = 0;
            uiHECC._heroHead_img.color = tempcolor;
            uiHECC._heroHead_img.transform.localPosition = headDefaultVector3;
            uiHECC._heroHead_img.transform.localEulerAngles = Vector3.zero;
            uiHECC._heroHead_img.transform.localScale = Vector3.one;
            _headEvent.SetHeadEventFalse();
        }
    }
    /// <summary>
    /// Shared by the manager event and SetHeadImg. A non-null sprite is shown at native size with
    /// drag enabled, null hides it, and in both cases the transform is reset.
    /// </summary>
    private void HeadImgEvent(Sprite sp)
    {
        if (sp != null)
        {
            uiHECC._heroHead_img.gameObject.SetActive(true);
            uiHECC._heroHead_img.sprite = sp;
            var tempcolor = uiHECC._heroHead_img.color;
            tempcolor.a = 1;
            uiHECC._heroHead_img.color = tempcolor;
            _headEvent.SetHeadEventTrue();
            uiHECC._heroHead_img.SetNativeSize();
        }
        else
        {
            uiHECC._heroHead_img.sprite = null;
            var tempcolor = uiHECC._heroHead_img.color;
            tempcolor.a = 0;
            uiHECC._heroHead_img.color = tempcolor;
            _headEvent.SetHeadEventFalse();
        }
        uiHECC._heroHead_img.transform.localPosition = headDefaultVector3;
        uiHECC._heroHead_img.transform.localEulerAngles = Vector3.zero;
        uiHECC._heroHead_img.transform.localScale = Vector3.one;
        // The manager's flag marks a freshly captured head. The template moves to first sibling so
        // it draws behind the other children, and the head shows at half alpha until
        // NewHeadImageBeginDrag makes it opaque. The flag is then cleared, so this branch runs
        // once per new texture.
        if (HeroEditManager.inis.isNewHeadTex)
        {
            uiHECC._heroTemplate_img.transform.SetAsFirstSibling();
            var tempcolor = uiHECC._heroHead_img.color;
            tempcolor.a = 0.5f;
            uiHECC._heroHead_img.color = tempcolor;
            _headEvent.isNewHead = true;
            HeroEditManager.inis.isNewHeadTex = false;
        }
    }
    /// <summary>
    /// 设置模板
    /// </summary>
    /// <param name="temp"></param>
    public void SetTemp(string temp)
    {
        // The sprite is loaded from Configuration.HeroTempBig plus the name. The template shows
        // only when the name is non-empty and the sprite loaded; otherwise it is hidden and
        // _headBottom_obj is turned off.
        var tempSp = ResLoadSprite(Configuration.HeroTempBig + temp);
        if (!string.IsNullOrEmpty(temp) && tempSp != null)
        {
            uiHECC._heroTemplate_img.sprite = tempSp;
            var tempcolor = uiHECC._heroTemplate_img.color;
            tempcolor.a = 1;
            uiHECC._heroTemplate_img.color = tempcolor;
            // Marks the matching entry in both the small and the large template lists.
            _tempLittle.SelectItem(temp);
            _tempBig.SelectItem(temp);
            _headBottom_obj.SetActive(true);
        }
        else
        {
            uiHECC._heroTemplate_img.sprite = null;
            var tempcolor = uiHECC._heroTemplate_img.color;
            tempcolor.a = 0;
            uiHECC._heroTemplate_img.color = tempcolor;
            _headBottom_obj.SetActive(false);
        }
    }
    /// <summary>
    /// A null skill blanks both fields and shows skillDefaultIcon. An empty icon name also shows
    /// the default. A named icon that fails to load leaves the image's current sprite in place.
    /// </summary>
    private void SetSkillData(SkillData skill, InputField nameText, InputField secText, Image spImage)
    {
        if (skill != null)
        {
            nameText.text = skill.skillName;
            secText.text = skill.sec;
            if (!string.IsNullOrEmpty(skill.icon))
            {
                var sp = ResLoadSprite(Configuration.HeroSkill + skill.icon);
                if (sp != null)
                {
                    spImage.sprite = sp;
                }
            }
            else
            {
                spImage.sprite = skillDefaultIcon;
            }
        }
        else
        {
            nameText.text = string.Empty;
            secText.text = string.Empty;
            spImage.sprite = skillDefaultIcon;
        }
    }
    /// <summary>
    /// Writes the widgets into _curHeroData, stores it through SaveNewHeroData, and then calls
    /// saveSuccessCallBack synchronously once that call returns.
    /// </summary>
    private void SaveValue(System.Action saveSuccessCallBack = null)
    {
        _curHeroData.heroTitle = uiHECC._heroTitle_IF.text;
        _curHeroData.heroName = uiHECC._heroName_IF.text;
        _curHeroData.sec = uiHECC._heroSec_IF.text;
        //头像名字
        if (uiHECC._heroHead_img.sprite != null)
        {
            if (HeroEditManager.inis._curHeadData != null && !string.IsNullOrEmpty(HeroEditManager.inis._curHeadData.head))
            {//如果切换了头像的话将上个保存在本地的头像删除
                if (!string.IsNullOrEmpty(_curHeroData.heroHead.head))
                {
                    string path = Configuration.GameDataPath + _curHeroData.heroHead.head;
                    HeroEditManager.inis.DeleteHeadTexInLocal(path);
                }
                _curHeroData.heroHead.head = HeroEditManager.inis._curHeadData.head;
                HeroEditManager.inis.SaveHeadTexInLocal();
            }
            //位置信息
            _curHeroData.heroHead.posVec3.x = uiHECC._heroHead_img.transform.localPosition.x;
            _curHeroData.heroHead.posVec3.y = uiHECC._heroHead_img.transform.localPosition.y;
            _curHeroData.heroHead.posVec3.z = uiHECC._heroHead_img.transform.localPosition.z;
            _curHeroData.heroHead.rotVec3.x = uiHECC._heroHead_img.transform.localEulerAngles.x;
            _curHeroData.heroHead.rotVec3.y = uiHECC._heroHead_img.transform.localEulerAngles.y;
            _curHeroData.heroHead.rotVec3.z = uiHECC._heroHead_img.transform.localEulerAngles.z;
            _curHeroData.heroHead.scaVec3.x = uiHECC._heroHead_img.transform.localScale.x;
            _curHeroData.heroHead.scaVec3.y = uiHECC._heroHead_img.transform.localScale.y;
            _curHeroData.heroHead.scaVec3.z = uiHECC._heroHead_img.transform.localScale.z;
        }
        //模板
        if (uiHECC._heroTemplate_img.sprite != null)
        {
            // Only the sprite name is stored. SetTemp later reloads it as
            // Configuration.HeroTempBig plus this name, so the name must match the resource file
            // name.
            _curHeroData.template = uiHECC._heroTemplate_img.sprite.name;
        }
        //技能
        _curHeroData.skill1.skillName = uiHECC._Skill_1_Name_IF.text;
        _curHeroData.skill2.skillName = uiHECC._Skill_2_Name_IF.text;
        _curHeroData.skill3.skillName = uiHECC._Skill_3_Name_IF.text;
        _curHeroData.skill4.skillName = uiHECC._Skill_4_Name_IF.text;
        _curHeroData.skill1.sec = uiHECC._Skill_1_Sec_IF.text;
        _curHeroData.skill2.sec = uiHECC._Skill_2_Sec_IF.text;
        _curHeroData.skill3.sec = uiHECC._Skill_3_Sec_IF.text;
        _curHeroData.skill4.sec = uiHECC._Skill_4_Sec_IF.text;
        // The sprite name is saved even when skillDefaultIcon is shown, so an unset skill stores
        // the default icon's name.
        if (uiHECC._Skill_1_img.sprite != null)
        {
            _curHeroData.skill1.icon = uiHECC._Skill_1_img.sprite.name;
        }
        if (uiHECC._Skill_2_img.sprite != null)
        {
            _curHeroData.skill2.icon = uiHECC._Skill_2_img.sprite.name;
        }
        if (uiHECC._Skill_3_img.sprite != null)
        {
            _curHeroData.skill3.icon = uiHECC._Skill_3_img.sprite.name;
        }
        if (uiHECC._Skill_4_img.sprite != null)
        {
            _curHeroData.skill4.icon = uiHECC._Skill_4_img.sprite.name;
        }
        //保存到数据
        HeroEditManager.inis.SaveNewHeroData(_curHeroData);
        if (saveSuccessCallBack != null)
            saveSuccessCallBack();
    }
    /// <summary>
    /// 开始编辑头像
    /// </summary>
    /// <param name="boolean"></param>
    public void StartHeadChange(bool boolean)
    {
    }


    public void Btn_Save()
    {
        // Save needs a template first and then a hero name. Each missing item shows an alert and
        // stops before SaveValue.
        if (uiHECC._heroTemplate_img.sprite == null)
        {
            DialogAlert.Show(Object.Instantiate(Resources.Load("Prefabs/UI/Dialog/DialogAlert")), GetComponentInParent<UI_HeroEditCompile>().transform, "提示", "请选择模板再保存！");
            return;
        }
        if (string.IsNullOrEmpty(uiHECC._heroName_IF.text))
        {
            DialogAlert.Show(Object.Instantiate(Resources.Load("Prefabs/UI/Dialog/DialogAlert")), GetComponentInParent<UI_HeroEditCompile>().transform, "提示", "请写上英雄名后再保存！");
            return;
        }
        SaveValue(() =>
        {
            DialogAlert.Show(Object.Instantiate(Resources.Load("Prefabs/UI/Dialog/DialogAlert")), GetComponentInParent<UI_HeroEditCompile>().transform, "保存成功！");
        });
    }
    public void Btn_Reset()
    {
        // A preset reloads its values from every entry in Configuration.HeroDataPresetList whose
        // heroPresetName matches, and the last match wins. The head is passed as null, so it is
        // cleared. A custom hero has every field emptied. Nothing is saved in either case.
        if (_curHeroData.type == HeroType.Preset)
        {
            //重置预设的信息
            HeroEditManager.inis._curHeadData = null;
            HeroEditManager.inis._curTex = null;
            HeroEditManager.inis.isNewHeadTex = false;
            for (int i = 0; i < Configuration.HeroDataPresetList.Count; i++)
            {
                if (Configuration.HeroDataPresetList[i].heroPresetName == _curHeroData.heroPresetName)
                {
                    var newHero = Configuration.HeroDataPresetList[i];
                    SetHeroUIValue(newHero.heroTitle, newHero.heroName, newHero.sec, null, newHero.template, newHero.skill1, newHero.skill2, newHero.skill3, newHero.skill4);
                }
            }
        }
        else
        {
            //重置自定义的信息-重置为空
            SetHeroUIValue(string.Empty, string.Empty, string.Empty, null, string.Empty, null, null, null, null);
        }
    }
    public void Btn_ShowTemp()
    {
        // Exactly one of the two template lists is active after each call.
        if (_tempBig.gameObject.activeSelf)
        {
            _tempBig.gameObject.SetActive(false);
            _tempLittle.gameObject.SetActive(true);
        }
        else
        {
            _tempBig.gameObject.SetActive(true);
            _tempLittle.gameObject.SetActive(false);
        }
    }
    public void Btn_Head()
    {
        // The head picker opens only after a template has been chosen.
        if (uiHECC._heroTemplate_img.sprite == null)
        {
            DialogAlert.Show(Object.Instantiate(Resources.Load("Prefabs/UI/Dialog/DialogAlert")), GetComponentInParent<UI_HeroEditCompile>().transform, "提示", "请先选择模板！");
            return;
        }
        UI_ShowCameraLandScape.Show();
    }
    public void Btn_share()
    {
        // Sharing checks the head, then the template, then the name, and opens the share panel
        // only from the save callback, so it gets the data as just saved.
        if (uiHECC._heroHead_img.sprite == null)
        {
            DialogAlert.Show(Object.Instantiate(Resources.Load("Prefabs/UI/Dialog/DialogAlert")), GetComponentInParent<UI_HeroEditCompile>().transform, "提示", "请编辑头像后再分享！");
            return;
        }
        if (uiHECC._heroTemplate_img.sprite == null)
        {
            DialogAlert.Show(Object.Instantiate(Resources.Load("Prefabs/UI/Dialog/DialogAlert")), GetComponentInParent<UI_HeroEditCompile>().transform, "提示", "请选择模板后再分享！");
            return;
        }
        if (string.IsNullOrEmpty(uiHECC._heroName_IF.text))
        {
            DialogAlert.Show(Object.Instantiate(Resources.Load("Prefabs/UI/Dialog/DialogAlert")), GetComponentInParent<UI_HeroEditCompile>().transform, "提示", "请写上英雄名后再分享！");
            return;
        }
        SaveValue(() =>
        {
            _uiHeroEditShare.Init(_curHeroData, _headdata_obj);
        });
    }
    public void Btn_back()
    {
        // Without both a template and a name, the screen clears and leaves without prompting, and
        // _curHeroData stays set.
        if (uiHECC._heroTemplate_img.sprite != null && !string.IsNullOrEmpty(uiHECC._heroName_IF.text))
        {
            // Only the template name and hero name are compared with the stored data. Example:
            // template sprite "A" with stored template "A" and the same name leaves without a
            // dialog, even if skills were edited.
            if (uiHECC._heroTemplate_img.sprite.name != _curHeroData.template || uiHECC._heroName_IF.text != _curHeroData.heroName)
            {
                // The first callback saves and then leaves. The second leaves without saving. Both
                // null _curHeroData before clearing the fields.
                DialogHeroEdit.Show(transform, () =>
                {
                    SaveValue(() =>
                    {
                        _curHeroData = null;
                        SetHeroUIValue(string.Empty, string.Empty, string.Empty, null, string.Empty, null, null, null, null);
                        GetComponentInParent<UI_HeroEdit>().ToHeroSave();
                    });
                }, () =>
                {
                    _curHeroData = null;
                    SetHeroUIValue(string.Empty, string.Empty, string.Empty, null, string.Empty, null, null, null, null);
                    GetComponentInParent<UI_HeroEdit>().ToHeroSave();
                });
            }
            else
            {
                _curHeroData = null;
                SetHeroUIValue(string.Empty, string.Empty, string.Empty, null, string.Empty, null, null, null, null);
                GetComponentInParent<UI_HeroEdit>().ToHeroSave();
            }
        }
        else
        {
            SetHeroUIValue(string.Empty, string.Empty, string.Empty, null, string.Empty, null, null, null, null);
            GetComponentInParent<UI_HeroEdit>().ToHeroSave();
        }
    }
    /// <summary>
    /// 通过Resources加载项目内Sprite，path是sprite的路径
    /// </summary>
    private Sprite ResLoadSprite(string path)
    {
        // Returns null for an empty path. A missing resource or one that is not a Sprite also
        // gives null through the as cast.
        if (string.IsNullOrEmpty(path))
        {
            return null;
        }
        return Resources.Load(path, typeof(Sprite)) as Sprite;
    }
}
