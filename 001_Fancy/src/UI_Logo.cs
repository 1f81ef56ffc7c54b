/*
 * Startup screen that requests an account token and then loads the Main scene.
 */
using Fancy;
using UnityEngine;
using UnityEngine.UI;
using Scene;
public class UI_Logo : MonoBehaviour
{
    void Start()
    {
        Init();
    }
    void InitRes() {
        ResManager.Instance.Init();
        ResManager.Instance.InitHeroTemplateList();
        ResManager.Instance.InitHeroSkillDic();
    }
    private void Init()
    {
        AccountManager.Inis.GetToken();


        // Scheduled with Invoke, so GoToMain runs one second after Init whatever GetToken returns.
        Invoke("GoToMain",1);
    }

    void GoToMain() {
        SceneManager.Instance.LoadScene(SceneManager.SceneEnum.Main);
    }
}
