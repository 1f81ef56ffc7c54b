/*
 * Steps through a three-page first-run guide: Init shows the first page, and each page's button
 * calls Btn_NextGuide with its own number to hide that page and show the next.
 */
using UnityEngine;

public class UI_Guide : MonoBehaviour
{
    public GameObject guide1;
    public GameObject guide2;
    public GameObject guide3;

    void Start()
    {
    }

    //初始化
    public void Init()
    {
        guide1.SetActive(true);
    }

    //下一个
    public void Btn_NextGuide(int index)
    {
        switch (index)
        {
            case 1:
                guide1.SetActive(false);
                guide2.SetActive(true);
                break;
            case 2:
                guide2.SetActive(false);
                guide3.SetActive(true);
                break;
            case 3:
                // Stores the marker that UI_Main checks, so the guide is not shown again, then
                // hides the guide.
                PlayerPrefs.SetString("WZ666Guide", "guide");
                guide3.SetActive(false);
                gameObject.SetActive(false);
                break;

            default: break;

        }
    }
}
