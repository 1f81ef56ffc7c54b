/*
 * Runs WWW requests in coroutines on a hidden runner object that is created on first use and kept
 * across scene loads. Post turns the dictionary into form fields, while Get sends a body-less
 * request with headers. IERequest waits for completion and then calls the callback once: Success
 * with the response text, or Fail with the error text. Because it runs as a coroutine, the
 * callback happens on Unity's main thread.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Http请求，在隐藏的常驻物体上用协程运行WWW，回调在主线程
/// </summary>
public static class Http
{
    public enum ResultType
    {
        Success,
        Fail,
    }

    public delegate void HttpCallback(ResultType resultType, string result);

    class Runner : MonoBehaviour
    {
    }

    private static Runner runner;

    private static Runner Inis
    {
        get
        {
            // The runner is recreated if its object was destroyed.
            if (runner == null)
            {
                var go = new GameObject("Http");
                go.hideFlags = HideFlags.HideInHierarchy;
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<Runner>();
            }
            return runner;
        }
    }

    /// <summary>
    /// POST表单
    /// </summary>
    public static void Post(string url, Dictionary<string, string> form, HttpCallback callback)
    {
        var wwwForm = new WWWForm();
        foreach (var pair in form)
        {
            wwwForm.AddField(pair.Key, pair.Value);
        }
        // The WWW object is made, and its request starts, before the coroutine is started.
        Inis.StartCoroutine(IERequest(new WWW(url, wwwForm), callback));
    }

    /// <summary>
    /// GET，附带请求头
    /// </summary>
    public static void Get(string url, Dictionary<string, string> headers, HttpCallback callback)
    {
        // Null post data makes this a GET.
        Inis.StartCoroutine(IERequest(new WWW(url, null, headers), callback));
    }

    static IEnumerator IERequest(WWW www, HttpCallback callback)
    {
        // Yielding a WWW suspends until the request has finished.
        yield return www;
        // 网络错误和非2xx的应答都带有error
        if (string.IsNullOrEmpty(www.error))
        {
            callback(ResultType.Success, www.text);
        }
        else
        {
            callback(ResultType.Fail, www.error);
        }
    }
}
