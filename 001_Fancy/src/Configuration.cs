/*
 * Holds app-wide settings: the server URL, the local data folder and file names, path prefixes,
 * and static lists that several managers share by reference. It also declares the serializable
 * records for heroes, head pictures, templates, skills, jokes and joke pictures. HeroEditManager
 * writes HeroDataList to HeroEditorDataTxt, and JokeManager fills JokeData from server JSON.
 */
using UnityEngine;
using System.Collections.Generic;

public class Configuration : MonoBehaviour
{
    private static Configuration _inis;
    internal static Configuration Inis
    {
        get
        {
            // Builds a new GameObject on first access. Unlike AccountManager it is not kept across
            // scene loads.
            if (_inis == null)
                _inis = new GameObject("Configuration").AddComponent<Configuration>();
            return _inis;
        }
    }

    /// <summary>
    /// A const, so its value is compiled into callers, which append paths such as "/oauth/token".
    /// </summary>
    public const string serverUrl = "http://api.server.example:666";



    public static string appName = Application.productName;
    /// <summary>
    /// Ends in "/" so file names can be appended directly, as in GameDataPath + JokeDataTxt.
    /// </summary>
    public static string GameDataPath = Application.persistentDataPath + "/";
    public static string shareIcon = "Icon.png";
    public const string jokeShareUrl = "/share/";

    //本地文件名
    public const string JokeDataTxt = "JokeData.txt";
    public const string HeroEditorDataTxt = "HeroEditorData.txt";
    /// <summary>
    /// Prefixes to which a file name is appended.
    /// </summary>
    public const string HeroTempBig = "UI/HeroEdit/Template/Big/";
    public const string HeroTempLittle = "UI/HeroEdit/Template/Little/";
    public const string HeroTempTitle = "UI/HeroEdit/Template/title/";
    public const string HeroSkill = "UI/HeroEdit/Skill/";
    public const string HeroHead = "UI/HeroEdit/head/";
    public const string ShareTex = "ShareTex.png";
    public const string DialogConfirm = "Prefabs/UI/Dialog/DialogConfirm";

    

    public static List<HeroTemplateData> HeroTemplateList = new List<HeroTemplateData>();
    public static Dictionary<int, string> HeroSkillDic = new Dictionary<int, string>();

    /// <summary>
    /// HeroEditManager serializes this whole list to disk and keeps user-made heroes ahead of the
    /// first Preset entry.
    /// </summary>
    public static List<HeroData> HeroDataList = new List<HeroData>();
    public static List<HeroData> HeroDataPresetList = new List<HeroData>();
}

/// <summary>
/// Serialized to JSON with the rest of HeroDataList. heroHead.head holds the png file name that
/// SaveHeadTexInLocal writes under GameDataPath.
/// </summary>
[System.Serializable]
public class HeroData
{
    public string heroName;
    public string heroTitle;
    public HeroHeadData heroHead;
    public string template;
    public string sec;
    public SkillData skill1;
    public SkillData skill2;
    public SkillData skill3;
    public SkillData skill4;
    public HeroType type;
    public string heroPresetName;
}

[System.Serializable]
public class HeroHeadData
{
    public string head;
    public Vec3 posVec3;
    public Vec3 rotVec3;
    public Vec3 scaVec3;
}



[System.Serializable]
public class HeroTemplateData
{
    public int id;
    public string tempName;
    public string tempTitle;
    public string littlePicName;
    public string bigPicName;
}

/// <summary>
/// Built by JokeManager.AnalysisJson: sec comes from "desc" and creatTime from "created_at", and
/// picture may stay null.
/// </summary>
[System.Serializable]
public class JokeData
{
    public int id;
    public string title;
    public string sec;
    public JokePic picture;
    public string creatTime;
    public string headurl;
    public string nickname;
}

[System.Serializable]
public class JokePic
{
    public string picName;
    public string url;
    /// <summary>
    /// A long because it is read with GetLongFromJsonData.
    /// </summary>
    public long uid;
    public string status;
}

[System.Serializable]
public class SkillData
{
    public string skillName;
    public string icon;
    public string sec;
}
