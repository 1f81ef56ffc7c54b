/*
 * Loads hero configuration at startup and fills the shared lists and dictionary held by
 * Configuration. Init runs once through the lazy singleton. It parses the template and skill JSON
 * assets and reads the bundled preset heroes. It then takes the hero list from the external editor
 * data file, or from copies of the presets when that file is absent. Only after the hero data is
 * in place does it build the template list and skill dictionary from the already parsed JSON and
 * request a token. AnalysisHeroDataJson turns each JSON hero object into a HeroData with a head
 * and four skills.
 */
using LitJson;
using UnityEngine;

public class ResManager
{
    /// <summary>
    /// Created on first access to Instance; the private constructor stops any other instance being
    /// made.
    /// </summary>
    private static ResManager instance;

    /// <summary>
    /// Both config fields are parsed in Init and read by InitHeroTemplateList and InitHeroSkillDic;
    /// they stay null until Init has run.
    /// </summary>
    private JsonData herotemplatesConfig;
    private JsonData heroskillConfig;

    private ResManager()
    {
    }

    internal static ResManager Instance
    {
        get { return instance ?? (instance = new ResManager()); }
    }

    /// <summary>
    /// Set only after every step of Init finishes, so a later Init call returns at once and the
    /// Configuration lists are not filled twice.
    /// </summary>
    internal bool hasInit { get; private set; }

    internal void Init()
    {
        if (hasInit) return;

        //读取Resources
        var templatesAsset = Resources.Load("Configs/herotemplate") as TextAsset;
        herotemplatesConfig = JsonMapper.ToObject(templatesAsset.text);
        var skillAsset = Resources.Load("Configs/heroskill") as TextAsset;
        heroskillConfig = JsonMapper.ToObject(skillAsset.text);

        //读取Resources预设数据
        ReadHeroEditePreinstallData();
	    //读取外置HeroEditorData.txt文件
	    if (!System.IO.File.Exists(Configuration.GameDataPath + Configuration.HeroEditorDataTxt))
	    {
            //HeroEditorData.txt 文件不存在，手动创建一个
	        var list = new System.Collections.Generic.List<HeroData>();
            // Presets were read just above, so when the file is missing the hero list starts as
            // one copy per preset, in preset order, held only in memory at this point.
            for (int i = 0; i < Configuration.HeroDataPresetList.Count; i++)
            {
                // A copy, so that editing a hero leaves its preset as bundled for a reset.
                var data = JsonMapper.ToObject<HeroData>(JsonMapper.ToJson(Configuration.HeroDataPresetList[i]));
                list.Add(data);
            }
            Configuration.HeroDataList.AddRange(list);
	    }
        else
	    {
            //存在，读取数据
            ReadHeroEditeData();
	    }
        
        // Runs after the hero data is loaded and uses the JSON parsed at the top of Init, so the
        // null checks inside only fire if that parse gave null.
        InitHeroTemplateList();
        InitHeroSkillDic();

        AccountManager.Inis.GetToken();

        hasInit = true;
    }
    /// <summary>  
    /// 初始化所有英雄模板列表  
    /// </summary>  
    internal void InitHeroTemplateList()
    {
        // Guards direct calls made before Init; the method appends to HeroTemplateList without
        // clearing it, so each call adds another full set.
        if (herotemplatesConfig == null)
        {
            Debug.LogError("ResManager未初始化");
            return;
        }

        var length = herotemplatesConfig.Count;
        for (int i = 0; i < length; i++)
        {
            JsonData temp = herotemplatesConfig[i];
            var tempData = new HeroTemplateData();
            // Each array element becomes one HeroTemplateData, added in file order.
            tempData.id = YD_Utils.GetIntFromJsonData(temp, "id");
            tempData.bigPicName = YD_Utils.GetStringFromJsonData(temp, "bigpic");
            tempData.littlePicName = YD_Utils.GetStringFromJsonData(temp, "littlepic");
            tempData.tempTitle = YD_Utils.GetStringFromJsonData(temp, "title");

            Configuration.HeroTemplateList.Add(tempData);
        }
    }
    /// <summary>   
    /// 初始化所有英雄技能列表   
    /// </summary>   
    internal void InitHeroSkillDic()
    {
        // Same guard as the template list; each entry maps a skill id to the name in its pic
        // field.
        if (heroskillConfig == null)
        {
            Debug.LogError("ResManager未初始化");
            return;
        }

        var length = heroskillConfig.Count;
        for (int i = 0; i < length; i++)
        {
            JsonData temp = heroskillConfig[i];
            var id = YD_Utils.GetIntFromJsonData(temp, "id");
            var icon = YD_Utils.GetStringFromJsonData(temp, "pic");
            Configuration.HeroSkillDic.Add(id, icon);
        }
    }
    /// <summary>
    /// 读取预设数据
    /// </summary>
    public void ReadHeroEditePreinstallData()
    {
        // Reads the bundled preset asset; a null parse result or an empty array leaves
        // HeroDataPresetList unchanged.
        var asset = Resources.Load("Configs/HeroEditorPreinstallData") as TextAsset;
        var jsonData = JsonMapper.ToObject(asset.text);

        if (jsonData == null) return;
        var len = jsonData.Count;
        if (len > 0)
        {
            for (int i = 0; i < len; i++)
            {
                var data = AnalysisHeroDataJson(jsonData[i]);
                // Overwrites any parsed heroPresetName with the hero's own name, so every preset
                // carries its name as its preset name.
                data.heroPresetName = data.heroName;
                Configuration.HeroDataPresetList.Add(data);
            }
        }
    }


    /// <summary>
    /// 读取HeroEditorData.txt 文件
    /// </summary>
    public void ReadHeroEditeData()
    {
        var json = FileTools.ReadFileToString(Configuration.GameDataPath + Configuration.HeroEditorDataTxt);
        // An empty or null read returns with HeroDataList empty; unlike the missing file path, no
        // preset copies are added.
        if (string.IsNullOrEmpty (json))
        {
            return;
        }
        var jsonData = JsonMapper.ToObject(json);
        var len = jsonData.Count;
        if (len > 0)
        {
            var presetList = new System.Collections.Generic.List<HeroData>();
            for (int i = 0; i < len; i++)
            {
                var data = AnalysisHeroDataJson(jsonData[i]);
                // Example: file order P1, C1, P2, C2 (P meaning type Preset) ends as C1, C2, P1,
                // P2, and each group keeps its file order.
                if (data.type == HeroType.Preset)
                {
                    presetList.Add(data);
                }
                else
                {
                    Configuration.HeroDataList.Add(data);
                }
            }
            //最后添加预设数据保证在最下方显示
            if (presetList.Count > 0)
            {
                Configuration.HeroDataList.AddRange(presetList);    
            }            
        }
    }
    /// <summary>
    /// 解析Json数据成HeroData
    /// </summary>
    /// <param name="data">json数据</param>
    /// <returns></returns>
    private HeroData AnalysisHeroDataJson(JsonData data)
    {
        // Expects each hero object to hold heroHead with posVec3, rotVec3 and scaVec3 objects of
        // x, y and z, plus skill1 to skill4 objects with icon, sec and skillName.
        var heroHead = data["heroHead"];//头部json数据
        var heroHeadPosVec3 = heroHead["posVec3"];
        var heroHeadRotVec3 = heroHead["rotVec3"];
        var heroHeadScaVec3 = heroHead["scaVec3"];
        var heroSkill1 = data["skill1"];//技能1json
        var heroSkill2 = data["skill2"];
        var heroSkill3 = data["skill3"];
        var heroSkill4 = data["skill4"];

        var tempData = new HeroData();
        var tempHeroHeadData = new HeroHeadData();
        var tempSkill1 = new SkillData();
        var tempSkill2 = new SkillData();
        var tempSkill3 = new SkillData();
        var tempSkill4 = new SkillData();

        //HeroData
        tempData.heroName = YD_Utils.GetStringFromJsonData(data, "heroName");
        tempData.heroTitle = YD_Utils.GetStringFromJsonData(data, "heroTitle");
        tempData.sec = YD_Utils.GetStringFromJsonData(data, "sec");
        tempData.template = YD_Utils.GetStringFromJsonData(data, "template");
        // The stored integer is cast straight to HeroType; ReadHeroEditeData uses this value to
        // move presets to the end.
        tempData.type = (HeroType)YD_Utils.GetIntFromJsonData(data, "type");
        tempData.heroPresetName = YD_Utils.GetStringFromJsonData(data, "heroPresetName");
        //HeroHeadData
        tempHeroHeadData.head = YD_Utils.GetStringFromJsonData(heroHead, "head");
        tempHeroHeadData.posVec3.x = YD_Utils.GetDoubleFromJsonData(heroHeadPosVec3, "x");
        tempHeroHeadData.posVec3.y = YD_Utils.GetDoubleFromJsonData(heroHeadPosVec3, "y");
        tempHeroHeadData.posVec3.z = YD_Utils.GetDoubleFromJsonData(heroHeadPosVec3, "z");
        tempHeroHeadData.rotVec3.x = YD_Utils.GetDoubleFromJsonData(heroHeadRotVec3, "x");
        tempHeroHeadData.rotVec3.y = YD_Utils.GetDoubleFromJsonData(heroHeadRotVec3, "y");
        tempHeroHeadData.rotVec3.z = YD_Utils.GetDoubleFromJsonData(heroHeadRotVec3, "z");
        // Only scale goes through GetDouble: scaVec3 {x: 0, y: 2, z: 0} becomes (1, 2, 1), while
        // zero position and rotation values stay 0.
        tempHeroHeadData.scaVec3.x = GetDouble(YD_Utils.GetDoubleFromJsonData(heroHeadScaVec3, "x"));
        tempHeroHeadData.scaVec3.y = GetDouble(YD_Utils.GetDoubleFromJsonData(heroHeadScaVec3, "y"));
        tempHeroHeadData.scaVec3.z = GetDouble(YD_Utils.GetDoubleFromJsonData(heroHeadScaVec3, "z"));
        //SkillData
        tempSkill1.icon = YD_Utils.GetStringFromJsonData(heroSkill1, "icon");
        tempSkill1.sec = YD_Utils.GetStringFromJsonData(heroSkill1, "sec");
        tempSkill1.skillName = YD_Utils.GetStringFromJsonData(heroSkill1, "skillName");
        tempSkill2.icon = YD_Utils.GetStringFromJsonData(heroSkill2, "icon");
        tempSkill2.sec = YD_Utils.GetStringFromJsonData(heroSkill2, "sec");
        tempSkill2.skillName = YD_Utils.GetStringFromJsonData(heroSkill2, "skillName");
        tempSkill3.icon = YD_Utils.GetStringFromJsonData(heroSkill3, "icon");
        tempSkill3.sec = YD_Utils.GetStringFromJsonData(heroSkill3, "sec");
        tempSkill3.skillName = YD_Utils.GetStringFromJsonData(heroSkill3, "skillName");
        tempSkill4.icon = YD_Utils.GetStringFromJsonData(heroSkill4, "icon");
        tempSkill4.sec = YD_Utils.GetStringFromJsonData(heroSkill4, "sec");
        tempSkill4.skillName = YD_Utils.GetStringFromJsonData(heroSkill4, "skillName");

        tempData.heroHead = tempHeroHeadData;
        tempData.skill1 = tempSkill1;
        tempData.skill2 = tempSkill2;
        tempData.skill3 = tempSkill3;
        tempData.skill4 = tempSkill4;
        return tempData;
    }
    /// <summary>
    /// 如果为 0 返回1
    /// </summary>
    /// <param name="d">The d.</param>
    /// <returns></returns>
    private double GetDouble(double d)
    {
        // Exact comparison with 0.0, so a small nonzero value such as 0.001 is returned unchanged.
        if (d == 0.0)
        {
            return 1.0;
        }
        return d;
    }
}
