/*
 * Manages hero portrait images and saving hero data. Images from the native album arrive in
 * GetHeadImgPath and load through WWW in a coroutine. The texture goes to _curTex and a
 * timestamped png name to _curHeadData, and a preview sprite goes to HeadImgEvent. Nothing reaches
 * disk until SaveHeadTexInLocal, and GetHeadImgInLocal loads saved files back. SaveNewHeroData
 * places a hero in Configuration.HeroDataList and rewrites the JSON file.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using LitJson;
using Fancy;

public class HeroEditManager:MonoBehaviour
{
    public UI_HeroEditCompile uiHeroEditCompile;
    /// <summary>
    /// Receives only a preview sprite of the picked image; the png is written later by
    /// SaveHeadTexInLocal.
    /// </summary>
    public Action<Sprite> HeadImgEvent;

    internal HeroHeadData _curHeadData = null;
    internal Texture2D _curTex = null;
    /// <summary>
    /// Set true when a picked image replaces the current head; nothing shown here resets it.
    /// </summary>
    internal bool isNewHeadTex;

    /// <summary>
    /// Assigned in Awake, so the last instance to wake is the one referenced.
    /// </summary>
    public static HeroEditManager inis;

    private void Awake()
    {
        inis = this;
    }

    void Start()
    {
        // Pairs with the removal in OnDisable.
        NativeAlbumAndCamera.Instance.CallBack_PickImage += GetHeadImgPath;
    }

    public void OnDisable()
    {
        NativeAlbumAndCamera.Instance.CallBack_PickImage -= GetHeadImgPath;
    }

    public void WriteHeroEditeData()
    {
        // Serializes the entire list, presets included, and overwrites the file each time.
        string json = JsonMapper.ToJson(Configuration.HeroDataList);
        FileTools.WriteNewFile(Configuration.GameDataPath + Configuration.HeroEditorDataTxt, json);
    }

    public void GetHeadImgPath(string path)
    {
        StartCoroutine(IELoadHeadSp(path));
    }

    IEnumerator IELoadHeadSp(string path)
    {
        WWW www = new WWW("file://" + path);
        yield return www;
        // A load error leaves all current head state untouched.
        if(www.isDone && string.IsNullOrEmpty(www.error))
        {
            Texture2D tex = www.texture;
            if (tex != null)
            {
                // The image is dropped unless the compile UI has a current hero.
                if (uiHeroEditCompile._curHeroData != null)
                {
                    // The name is a fixed prefix plus local time to the second, so two picks in
                    // the same second get the same file name.
                    string pngName = "wz666"+System.DateTime.Now.ToString("yyyyMMddHHmmss")+".png";
                    // An existing head object is reused and only its head name replaced, so its
                    // position, rotation and scale values are kept.
                    if (_curHeadData == null)
                        _curHeadData = new HeroHeadData();
                    _curHeadData.head = pngName;
                    _curTex = tex;
                    Sprite sp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                    isNewHeadTex = true;
                    if (sp != null)
                    {
                        if (HeadImgEvent != null)
                            HeadImgEvent(sp);
                    }

                }
            }
        }
        // Runs whether or not the load succeeded and frees assets no longer referenced, such as
        // textures from earlier picks.
        Resources.UnloadUnusedAssets();
    }

    public void GetHeadImgInLocal(string path,Action<Sprite> sp)
    {
        StartCoroutine(IELoadImgInLocal(path, sp));
    }

    IEnumerator IELoadImgInLocal(string path, Action<Sprite> sp)
    {
        // The path is relative to GameDataPath, such as a head name saved by SaveHeadTexInLocal.
        WWW www = new WWW("file://" + Configuration.GameDataPath + path);
        yield return www;
        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            Texture2D tex = www.texture;
            if (tex != null)
            {
                Sprite spp = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));             
                if (spp != null)
                {
                    if (sp != null)
                        sp(spp);
                }

            }
        }
    }

    public void SaveHeadTexInLocal()
    {
        // Does nothing until an image has been picked, then writes it as PNG under the current
        // head name.
        if(_curTex!=null && _curHeadData!=null)
        {
            byte[] bytes = _curTex.EncodeToPNG();
            System.IO.File.WriteAllBytes(Configuration.GameDataPath + _curHeadData.head, bytes);
        }
    }

    public void DeleteHeadTexInLocal(string texPath)
    {
        // texPath is passed as given, without the GameDataPath prefix that loading adds.
        FileTools.DeleteFile(texPath);
    }
    
    public void SaveNewHeroData( HeroData data)
    {
        // HeroData has no Equals override, so this is reference equality: an object already in the
        // list keeps its position, and only the file is rewritten.
        if (Configuration.HeroDataList.Contains(data))
        {
            for (int i = 0; i < Configuration.HeroDataList.Count; i++)
            {
                if (Configuration.HeroDataList[i] == data)
                {
                    Configuration.HeroDataList[i] = data;
                }
            }
        }
        else
        {
            // A new hero goes just before the first Preset entry: [A, B, P1, P2] plus C gives [A,
            // B, C, P1, P2]. With no preset, it is appended.
            bool inserted = false;
            for (int i = 0; i < Configuration.HeroDataList.Count; i++)
            {
                if (Configuration.HeroDataList[i].type == HeroType.Preset)
                {
                    Configuration.HeroDataList.Insert(i, data);
                    inserted = true;
                    break;
                }
            }
            if (!inserted)
                Configuration.HeroDataList.Add(data);
        }
        WriteHeroEditeData();
    }
}
