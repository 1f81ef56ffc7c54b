/*
 * Holds the input fields and images of the hero edit form that UI_HeroEditCompile reads and
 * writes, and turns head drag and click events into visual changes. Awake hands its handlers to
 * the parent's YD_UIDragEvent. Starting a drag dims the template to half alpha, ending it restores
 * full alpha, and clicking an empty head opens the head picker through the parent.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class UI_HeroEditCompileControl : MonoBehaviour
{
    public InputField _heroTitle_IF;
    public InputField _heroName_IF;
    public InputField _heroSec_IF;
    public InputField _Skill_1_Name_IF;
    public InputField _Skill_2_Name_IF;
    public InputField _Skill_3_Name_IF;
    public InputField _Skill_4_Name_IF;
    public InputField _Skill_1_Sec_IF;
    public InputField _Skill_2_Sec_IF;
    public InputField _Skill_3_Sec_IF;
    public InputField _Skill_4_Sec_IF;
    public Image _Skill_1_img;
    public Image _Skill_2_img;
    public Image _Skill_3_img;
    public Image _Skill_4_img;
    public Image _heroHead_img;
    public Image _heroTemplate_img;
    private UI_HeroEditCompile parEditCompile;
    void Awake()
    {
        // GetComponentInParent also searches this object, so a UI_HeroEditCompile with _headEvent
        // assigned must be on it or an ancestor. Plain assignment replaces any handlers set
        // earlier.
        YD_UIDragEvent headevent = GetComponentInParent<UI_HeroEditCompile>()._headEvent;
        headevent.beginDragEvent = HeadImageBeginDrag;
        headevent.endDragEvent = HeadImageEndDrag;
        headevent.clickEvent = HeadImageClick;
        headevent.newHeadEvent = NewHeadImageBeginDrag;
        parEditCompile = GetComponentInParent<UI_HeroEditCompile>();
    }
    public void SetValue()
    {

    }

    public void Btn_OpenSkillPanel(Image image)
    {
        parEditCompile._uiSkillPanel.SelectSkill(image);
    }
    void HeadImageClick()
    {
        // A click opens the picker only while no head sprite is shown; after that, clicks are
        // ignored.
        if (_heroHead_img.sprite != null)
        {
            return;
        }
        parEditCompile.Btn_Head();
    }
    void HeadImageBeginDrag()
    {
        var tempcolor = _heroTemplate_img.color;
        tempcolor.a = 0.5f;
        _heroTemplate_img.color = tempcolor;
    }
    void NewHeadImageBeginDrag()
    {
        // Brings a freshly captured head from the half alpha set in HeadImgEvent back to full
        // opacity.
        var tempcolor = _heroHead_img.color;
        tempcolor.a = 1;
        _heroHead_img.color = tempcolor;
    }
    /// <summary>
    /// Public because SetHeadImg calls it after restoring a saved head. It returns early when the
    /// template is already opaque.
    /// </summary>
    public void HeadImageEndDrag()
    {
        var tempcolor = _heroTemplate_img.color;
        if (tempcolor.a == 1)
        {
            return;
        }
        tempcolor.a = 1;
        _heroTemplate_img.color = tempcolor;
    }
}
