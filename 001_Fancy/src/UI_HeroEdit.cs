/*
 * Landscape screen that switches between a saved-hero list and a card editor, keeping one of the
 * two panels active and rebuilding the list each time it is shown.
 */
using UnityEngine;

public class UI_HeroEdit : MonoBehaviour
{
    public UI_HeroEditSave uiHeroEditSave;
    public UI_HeroEditCompile uiHeroEditCompile;


    void Awake()
    {
        Screen.orientation = ScreenOrientation.LandscapeLeft;
    }

    void Start()
    {
        Init();
    }


    void Init()
    {
        // 保存列表初始化
        uiHeroEditSave.gameObject.SetActive(true);
        uiHeroEditSave.InitSaveItem();

        // 卡牌编辑界面隐藏
        uiHeroEditCompile.gameObject.SetActive(false);
    }

    /// <summary>
    /// 跳转到卡编辑界面
    /// </summary>
    public void ToHeroEdit(HeroData data)
    {
        uiHeroEditSave.gameObject.SetActive(false);
        uiHeroEditCompile.gameObject.SetActive(true);
        // Init runs after activation, so the editor's Awake has already run when the data arrives.
        uiHeroEditCompile.Init(data);
    }

    /// <summary>
    /// 跳转到保存列表
    /// </summary>
    public void ToHeroSave()
    {
        uiHeroEditSave.gameObject.SetActive(true);
        uiHeroEditSave.InitSaveItem();
        uiHeroEditCompile.gameObject.SetActive(false);
    }

}
