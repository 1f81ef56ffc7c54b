/*
 * Requests an OAuth password-grant token from the server and then uses it as a Bearer header when
 * fetching pages of joke data. The component is a lazily created singleton that survives scene
 * loads. GetToken must finish first: only HttpCallback sets token, and GetJokeDataList reads
 * Inis.token when it builds its header.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using LitJson;

public class AccountManager : MonoBehaviour
{
	/// <summary>
	/// Cleared in OnDestroy so that the next Inis access builds a fresh object.
	/// </summary>
	private static AccountManager _inis;
    internal static AccountManager Inis
    {
        get
        {
            // Unity's bool conversion is false for a destroyed component as well as for null, so a
            // destroyed instance is also replaced.
            if (!_inis)
            {
                var go = new GameObject("AccountManager");
                // Keeps the object across scene loads, so token outlives any one scene.
                DontDestroyOnLoad(go);
                _inis = go.AddComponent<AccountManager>();
            }
            return _inis;
        }
    }

    /// <summary>
    /// Stays null until a successful token response arrives, and is only written by HttpCallback.
    /// </summary>
    public string token { get; private set; }
    public string refreshToken { get; private set; }

    void OnDestroy ()
    {
		_inis = null;
    }

    public void GetToken()
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("grant_type", "password");
        dic.Add("client_id", "4");
        dic.Add("client_secret", "YOUR_CLIENT_SECRET");
        dic.Add("password", "YOUR_PASSWORD");
        dic.Add("username", "user@mail.example");

        Http.Post(Configuration.serverUrl+"/oauth/token", dic, HttpCallback);
    }

    /// <summary>
    /// On a non-success result it logs and returns, leaving any earlier token unchanged; on success
    /// it parses the body and takes access_token and refresh_token.
    /// </summary>
    void HttpCallback(Http.ResultType resultType, string result)
    {
        if (resultType != Http.ResultType.Success)
        {
            Debug.LogError("读取失败");
            return;
        }
        JsonData json = JsonMapper.ToObject(result);
        token = json["access_token"].ToString();
        Debug.Log("Token received");
        refreshToken = json["refresh_token"].ToString();
    }

    public void GetJokeDataList(int page, Http.HttpCallback GetActiveResultCallback)
    {
        // If no token has arrived yet, concatenating null yields just "Bearer ".
        Dictionary<string, string> dic = new Dictionary<string, string>()
            {
               { "Authorization", "Bearer " + Inis.token}
            };
        // The page number goes into the query string: page 3 requests "/api/get_satin?page=3". The
        // caller's callback receives the raw result.
        Http.Get(Configuration.serverUrl + "/api/get_satin?page="+page, dic, GetActiveResultCallback);
    }
    
}
