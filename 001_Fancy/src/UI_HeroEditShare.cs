/*
 * Builds a share card for a hero: Init hides the editor's head controls, fills the texts and four
 * skill rows, and clones the head with its touch scripts off; a coroutine then renders the card
 * and captures the camera. Once FinishCapture stores the texture, the button row appears, the save
 * button encodes that texture and the share buttons send the captured file through native sharing.
 * Btn_Back restores the editor controls and clears the card.
 */
using System.Collections;
using System.Collections.Generic;
using Fancy;
using UnityEngine;
using UnityEngine.UI;

public class UI_HeroEditShare : MonoBehaviour
{
    public Text _top_tx;
    public Text _title_tx;
    public Text _name_tx;
    public Text _sec_tx;

    public Transform _headTransform;

    internal GameObject copyObj;

    public Camera _camera;

    public GameObject _child_obj;

    public GameObject _buttonContent_obj;

    public Transform _shareButton_trm;

    public GameObject _zhezao_obj;

    internal UI_HeroEditCompile uiHeroEditCompile;

    public List<UI_HeroEditShareSkillItem> skillList;

    internal HeroData curData;
    Texture2D _shareTex;

    void Awake ()
    {
        // The panel must sit under a UI_HeroEditCompile, whose fields Init and Btn_Back both
        // change.
        uiHeroEditCompile = GetComponentInParent<UI_HeroEditCompile> ();
    }

    public void Init(HeroData data, GameObject headobj)
    {
        uiHeroEditCompile._headBottom_obj.SetActive (false);
        uiHeroEditCompile._headEvent.SetStopChange ();
        curData = data;
        SetTopTx ();
        _title_tx.text = curData.heroTitle;
        _name_tx.text = curData.heroName;
        _sec_tx.text = curData.sec;

        skillList [0].Init (curData.skill1);
        skillList [1].Init (curData.skill2);
        skillList [2].Init (curData.skill3);
        skillList [3].Init (curData.skill4);
        SetHeroHeadTemp (headobj);

        // The coroutine runs only up to its first wait here, so the next line hides the editor
        // head before anything is captured.
        StartCoroutine (IEWaitRendering ());
        uiHeroEditCompile._headEvent.transform.parent.gameObject.SetActive (false);
    }

    void SetTopTx()
    {
        // Ordinal shown on the card: a hero not yet in HeroDataList counts as one more, a saved
        // one keeps the list size; with three saved heroes a new one shows 4 and an existing one
        // 3.
        int count = Configuration.HeroDataList.Count + 1;
        if (Configuration.HeroDataList.Contains (curData)) {
            count = count - 1;
        }
        _top_tx.text = string.Format ("我的第 <color=#DCFF00FF><size=70>{0}</size></color> 个英雄，快来和我一起开黑吧!", count);
    }

    void SetHeroHeadTemp(GameObject obj)
    {
        // Cloned under _headTransform keeping its local layout; drag, rotate, move and scale
        // scripts are disabled so the copy on the card can't be moved.
        copyObj = Instantiate (obj, _headTransform, false);
        copyObj.GetComponentInChildren<YD_UIDragEvent> ().enabled = false;
        copyObj.GetComponentInChildren<YD_RotByTwoFinger> ().enabled = false;
        copyObj.GetComponentInChildren<YD_MoveByOneFinger> ().enabled = false;
        copyObj.GetComponentInChildren<YD_ScaleByTwoFingers> ().enabled = false;
    }

    IEnumerator IEWaitRendering()
    {
        // One frame end passes before _child_obj is shown and another before capture, so the card
        // has been drawn once when the camera is read.
        yield return new WaitForEndOfFrame ();
        _child_obj.SetActive (true);
        yield return new WaitForEndOfFrame ();
        // Captures the full screen rect through _camera, with the same file path the share buttons
        // later pass on, and hands the texture to FinishCapture.
        RenderTextureCapture.RenderTextureCaptureByCamera (_camera, 
            new Rect (0, 0, Screen.width, Screen.height), 
            Configuration.GameDataPath + Configuration.ShareTex, 
            FinishCapture);
    }

    void FinishCapture(Texture2D texture2d)
    {
        _shareTex = texture2d;

        _buttonContent_obj.SetActive (true);
    }

    void Clear()
    {
        _top_tx.text = string.Empty;
        _title_tx.text = string.Empty;
        _name_tx.text = string.Empty;
        _sec_tx.text = string.Empty;

        SkillData newSkillData = new SkillData ();
        skillList [0].Init (newSkillData);
        skillList [1].Init (newSkillData);
        skillList [2].Init (newSkillData);
        skillList [3].Init (newSkillData);
        if (copyObj != null) {
            Destroy (copyObj);
            copyObj = null;
        }
    }

    void CopyTextToClipboard()
    {
        // 复制到剪切板
        DialogFloating.Show (Resources.Load ("Prefabs/UI/Dialog/DialogFloating"), transform, "已经复制英雄所有文字描述到剪切板！");
        // Only rows still active add text, so rows hidden as empty or lacking an icon are left
        // out; the number follows the row's position, not a running count.
        string shareText = "我的新英雄:" + curData.heroName;
        shareText+= GetSkillText (skillList [0], 1);
        shareText+= GetSkillText (skillList [1], 2);
        shareText+= GetSkillText (skillList [2], 3);
        shareText+= GetSkillText (skillList [3], 4);

        Fancy.CopyToClipboard.Copy (shareText);
    }

    string GetSkillText(UI_HeroEditShareSkillItem data, int num)
    {
        string str = string.Empty;
        if (data.gameObject.activeSelf) {
            str = string.Format ("\n技能{0}名字:{1}\n技能{0}描述:{2}",num, data.curSkillData.skillName, data.curSkillData.sec);
        }
        return str;
    }

    #region BTN

    public void Btn_SaveToAlbum()
    {
        if (_shareTex != null) {
            Debug.Log ("保存分享截图到相册");
            byte[] _jpgbytes = _shareTex.EncodeToJPG ();
            // Passes this object and the method name NativeMessage as the reply target; the
            // success dialog is shown right away, not on that reply.
            Fancy.Screenshot.SaveToPhotoLibrary (_jpgbytes, "WZ666Share", this.gameObject, "NativeMessage");
            DialogFloating.Show (Resources.Load ("Prefabs/UI/Dialog/DialogFloating"), transform.GetComponentInParent<Canvas> ().transform, "保存成功！");
        }
    }

    internal void NativeMessage()
    {
        
    }

    public void Btn_ShareTo()
    {
        _zhezao_obj.gameObject.SetActive (true);
        // Slides the share buttons to the zero position over 0.3s and copies the hero text to the
        // clipboard at once; Btn_CancleShare slides them back to y -320.
        BTween.Move (0, _shareButton_trm, Vector3.zero, 0.3f);
        CopyTextToClipboard ();
    }

    public void Btn_ShareToPy()
    {
        // 微信朋友圈
        Fancy.HandyShare.ShareImage (Fancy.HandyShare.ShareTo.WeChatTimeline, Configuration.GameDataPath + Configuration.ShareTex, "666");
    }

    public void Btn_ShareToWX()
    {
        // 微信会话
        Fancy.HandyShare.ShareImage (Fancy.HandyShare.ShareTo.WeChatSession, Configuration.GameDataPath + Configuration.ShareTex, "666");
    }

    public void Btn_ShareToQQ()
    {
        // QQ会话
        Fancy.HandyShare.ShareImage (Fancy.HandyShare.ShareTo.QQSession, Configuration.GameDataPath + Configuration.ShareTex, "666");
    }

    public void Btn_CancleShare()
    {
        _zhezao_obj.gameObject.SetActive (false);
        BTween.Move (0, _shareButton_trm, new Vector3 (0, -320, 0), 0.3f);
    }

    public void Btn_Back()
    {
        // Undoes Init: shows the editor head controls again, restarts head changes, clears the
        // card and hides both the card and the button row.
        uiHeroEditCompile._headBottom_obj.SetActive (true);
        uiHeroEditCompile._headEvent.transform.parent.gameObject.SetActive (true);
        uiHeroEditCompile._headEvent.SetStartChange ();
        Clear ();
        _child_obj.SetActive (false);
        _buttonContent_obj.SetActive (false);
    }

    #endregion


    public void NativeMessage( string str )
    {
        Debug.Log("FancyDebug: image saved and callback OK!");
    }
}
