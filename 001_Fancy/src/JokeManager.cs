/*
 * Fetches joke pages from the server through AccountManager and parses them into JokeData lists
 * keyed by page number. It keeps the raw JSON of the highest page seen so it can be saved to disk,
 * and on startup it can load that file back. GetJokeList stores one callback and requests a page.
 * GetJokePageCallBack parses and stores the result, then invokes that callback once with the page
 * number. WriteJokeData reads the file that SaveNewJokeData writes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;

public class JokeManager : MonoBehaviour
{

    internal static JokeManager self;
    /// <summary>
    /// Maps a page number to its jokes; fetching the page again replaces its list.
    /// </summary>
    public Dictionary<int, List<JokeData>> JokeDataDic = new Dictionary<int, List<JokeData>>();

    /// <summary>
    /// A single slot: a second GetJokeList before the first reply replaces the callback, and the
    /// first reply then calls the newer one and clears it.
    /// </summary>
    private Action<int> jokelistAction;

    private string _newJokeJsonData;

    /// <summary>
    /// Highest page stored so far; _serverMaxPage holds last_page from the latest response.
    /// </summary>
    internal int _curMaxPage;

    internal int _serverMaxPage;

    void Awake()
    {
        self = this;
    }

    public void GetJokeList(int page, Action<int> callback)
    {
        jokelistAction = callback;
        AccountManager.Inis.GetJokeDataList(page, GetJokePageCallBack);
    }

    void GetJokePageCallBack(Http.ResultType resultType, string result)
    {
        // On failure the pending callback is kept, not called.
        if (resultType != Http.ResultType.Success)
        {
            Debug.LogError("服务器错误");
            return;
        }
        Debug.Log(result);
        JsonData json = JsonMapper.ToObject(result) ;
        JsonData jsonDatas = json["data"];
        int curPage = YD_Utils.GetIntFromJsonData(json, "current_page");
        _serverMaxPage = YD_Utils.GetIntFromJsonData(json, "last_page");
        List<JokeData> dataList = AnalysisJson(jsonDatas);
        // An empty page stores nothing and does not invoke the callback, though _serverMaxPage has
        // already been updated.
        if (dataList.Count > 0)
        {
            if (JokeDataDic.ContainsKey(curPage))
            {
                JokeDataDic[curPage] = dataList;
            }
            else
            {
                JokeDataDic.Add(curPage, dataList);
            }
            if (jokelistAction != null)
            {
                jokelistAction(curPage);
                jokelistAction = null;
            }
            // Uses >= so that refetching the top page refreshes the saved text. After fetching
            // pages 1, 2 and then 1, _curMaxPage stays 2.
            if (curPage >= _curMaxPage)
            {
                _curMaxPage = curPage;
                _newJokeJsonData = result;
            }
        }
    }

    public void SaveNewJokeData()
    {
        // Nothing is written until a non-empty page has been fetched.
        if(!string.IsNullOrEmpty(_newJokeJsonData))
        {
            FileTools.WriteNewFile(Configuration.GameDataPath + Configuration.JokeDataTxt, _newJokeJsonData);    
        }
    }

    /// <summary>
    /// 预先写入笑料数据
    /// </summary>
    public void WriteJokeData()
    {
         // An empty read means no page has been saved yet, so nothing is loaded.
         string jokeData=FileTools.ReadFileToString(Configuration.GameDataPath + Configuration.JokeDataTxt);
        if (string.IsNullOrEmpty(jokeData))
            return;
        JsonData json = JsonMapper.ToObject(jokeData);
        JsonData jsonDatas = json["data"];
        int curPage = YD_Utils.GetIntFromJsonData(json, "current_page");
        _serverMaxPage = YD_Utils.GetIntFromJsonData(json, "last_page");
        _curMaxPage = curPage;
        List<JokeData> dataList = AnalysisJson(jsonDatas);
        // Dictionary.Add throws if the page is already present, so this must run before that page
        // is fetched.
        JokeDataDic.Add(curPage, dataList);        
    }

    /// <summary>
    /// Turns each element of the "data" array into a JokeData, in order.
    /// </summary>
    List<JokeData> AnalysisJson(JsonData data)
    {
        List<JokeData> jokeDataList = new List<JokeData>();
        for (int i = 0; i < data.Count; i++)
        {
            JsonData temp = data[i];
            JokeData jokeData = new JokeData();
            jokeData.id = YD_Utils.GetIntFromJsonData(temp, "id");
            jokeData.title = YD_Utils.GetStringFromJsonData(temp, "title");
            jokeData.sec = YD_Utils.GetStringFromJsonData(temp, "desc");
            jokeData.creatTime = YD_Utils.GetStringFromJsonData(temp, "created_at");
            jokeData.headurl = YD_Utils.GetStringFromJsonData(temp, "headurl");
            jokeData.nickname = YD_Utils.GetStringFromJsonData(temp, "nickname");

            // Only the first entry of pic_url is used, and only if it has fields; an empty list
            // leaves picture null.
            JsonData picUrl = temp["pic_url"];
            if (picUrl != null)
            {
                if (picUrl.Count > 0)
                {
                    if (picUrl[0] != null)
                    {
                        JsonData picUrlData = picUrl[0];
                        if (picUrlData.Count > 0)
                        {
                            JokePic jokePic = new JokePic();
                            jokePic.picName = YD_Utils.GetStringFromJsonData(picUrlData, "name");
                            jokePic.url = YD_Utils.GetStringFromJsonData(picUrlData, "url");
                            jokePic.uid = YD_Utils.GetLongFromJsonData(picUrlData, "uid");
                            jokePic.status = YD_Utils.GetStringFromJsonData(picUrlData, "status");
                            jokeData.picture = jokePic;
                        }
                    }
                }
            }
            else
            {
                jokeData.picture = null;
            }
            jokeDataList.Add(jokeData);
        }
        return jokeDataList;
    }
}
