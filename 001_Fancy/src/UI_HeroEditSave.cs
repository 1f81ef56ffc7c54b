/*
 * Lists the stored heroes from Configuration.HeroDataList as UI_HeroSaveItem rows under _content,
 * and keeps the rows in saveItemList so they can be reused. InitSaveItem rebuilds or refreshes the
 * rows. TurnToHeroEdit passes a chosen hero to the parent UI_HeroEdit. DelHeroSave removes a hero
 * from the list, writes the list through HeroEditManager, and then calls the row's Des.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_HeroEditSave : MonoBehaviour
{
    [HideInInspector]
    public List<UI_HeroSaveItem> saveItemList = new List<UI_HeroSaveItem>();
    public Transform _content;
    public GameObject _addItem_obj;
    void Start()
    {
    }

    public void InitSaveItem()
    {
        UpdateHeroSaveList();
    }
    void Update()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Btn_Back();
            }
        }
    }
    /// <summary>
    /// 创建存储信息
    /// </summary>
    void UpdateHeroSaveList()
    {
        // With one child or none under _content, a new row is built for each hero. Otherwise the
        // pooled rows are reused and grown or hidden to match the data count.
        if (_content.childCount > 1)
        {
            if (saveItemList.Count < Configuration.HeroDataList.Count)
            {
                // Example: 3 pooled rows and 5 heroes refresh rows 0 to 2, then needCount is 2,
                // and rows for heroes 3 and 4 are created and appended.
                int needCount = Configuration.HeroDataList.Count - saveItemList.Count;
                for (int i = 0; i < saveItemList.Count; i++)
                {
                    saveItemList[i].gameObject.SetActive(true);
                    saveItemList[i].InitHeroSaveItem(Configuration.HeroDataList[i]);
                }
                Debug.Log("needCount=" + needCount);
                int oldCount = saveItemList.Count;
                for (int i = 0; i < needCount; i++)
                {
                    var itemobj = Instantiate(Resources.Load("Prefabs/UI/HeroEdit/UI_HeroEditSaveItem") as GameObject, _content, false);
                    var item = itemobj.GetComponent<UI_HeroSaveItem>();
                    item.InitHeroSaveItem(Configuration.HeroDataList[i + oldCount]);
                    saveItemList.Add(item);
                }
            }
            else
            {
                // Example: 5 pooled rows and 3 heroes refresh rows 0 to 2 and deactivate rows 3
                // and 4, keeping them for later reuse.
                for (int i = 0; i < saveItemList.Count; i++)
                {
                    if (i < Configuration.HeroDataList.Count)
                    {
                        saveItemList[i].gameObject.SetActive(true);
                        saveItemList[i].InitHeroSaveItem(Configuration.HeroDataList[i]);
                    }
                    else
                    {
                        saveItemList[i].gameObject.SetActive(false);
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < Configuration.HeroDataList.Count; i++)
            {
                var itemobj = Instantiate(Resources.Load("Prefabs/UI/HeroEdit/UI_HeroEditSaveItem") as GameObject, _content, false);
                var item = itemobj.GetComponent<UI_HeroSaveItem>();
                item.InitHeroSaveItem(Configuration.HeroDataList[i]);
                saveItemList.Add(item);
            }
        }
    }
    /// <summary>
    /// 去HeroEdit里的编辑
    /// </summary>
    public void TurnToHeroEdit(HeroData data)
    {
        GetComponentInParent<UI_HeroEdit>().ToHeroEdit(data);
    }
    /// <summary>
    /// 删除存储的文件
    /// </summary>
    public void DelHeroSave(UI_HeroSaveItem item)
    {
        // Rows without data are ignored. The write and Des run only when the data is still in
        // Configuration.HeroDataList, so a repeated delete does nothing.
        if (item._curHeroData == null)
        {
            return;
        }
        if (Configuration.HeroDataList.Contains(item._curHeroData))
        {
            Configuration.HeroDataList.Remove(item._curHeroData);
            HeroEditManager.inis.WriteHeroEditeData();
            item.Des();
        }
    }
    public void Btn_Back()
    {
        // Back leaves the editor by loading the main scene.
        Scene.SceneManager.Instance.LoadScene(Scene.SceneManager.SceneEnum.Main);
    }
}
