/*
 * Sets up the main menu: it forces portrait, initializes resources, writes the share icon file
 * once, and shows the first-run guide unless it was finished. Buttons load the other scenes.
 */
using UnityEngine;
using UnityEngine.UI;
using Scene;
using System.IO;

public class UI_Main : MonoBehaviour
{
    public Texture2D iconTex;
    public UI_Guide UiGuide;

    // Use this for initialization
    void Start()
    {
        if (Screen.orientation != ScreenOrientation.Portrait)
        {
            Screen.orientation = ScreenOrientation.Portrait;
        }

        ResManager.Instance.Init();

        SetShareIcon();

        InitGuide();
    }

    // Update is called once per frame
    void Update()
    {
        // Unity also reports the Android back button as Escape.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            QuitTip.Show();
        }
    }
    //初始化指引
    void InitGuide()
    {
        string guideDate = PlayerPrefs.GetString("WZ666Guide", string.Empty);

        // Any value other than the one UI_Guide stores on its last page, including the empty
        // default, shows the guide.
        if (guideDate != "guide")
        {
            UiGuide.gameObject.SetActive(true);
            UiGuide.Init();
        }
    }

    //点击 跳转到文字笑话页面
    public void Btn_GoJoke()
    {
        SceneManager.Instance.LoadScene(SceneManager.SceneEnum.Joke);
    }

    //点击 跳转到为帅哥美女编译页面
    public void Btn_GoHeroEdite()
    {
        SceneManager.Instance.LoadScene(SceneManager.SceneEnum.HeroEdit);

    }

    private void SetShareIcon()
    {
        string shareIconPath =  Configuration.GameDataPath + Configuration.shareIcon;

        // The icon is written only when the file is missing; iconTex must be readable for
        // EncodeToPNG to work.
        if (!System.IO.File.Exists(shareIconPath))
        {
            byte[] bytes = iconTex.EncodeToPNG();

            System.IO.File.WriteAllBytes(shareIconPath, bytes);
        }
    }
}
