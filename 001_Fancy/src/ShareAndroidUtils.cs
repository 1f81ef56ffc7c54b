/*
 * Forwards share requests from Unity to two Java classes through static calls, one bridge per
 * share target, held in a lazily created singleton.
 */
using UnityEngine;

public class ShareAndroidUtils
{
    private static ShareAndroidUtils _instance = null;

    /// <summary>
    /// The first call builds the instance and with it both AndroidJavaClass bridges, so the Java
    /// classes are looked up then rather than at startup.
    /// </summary>
    public static ShareAndroidUtils Instance()
    {
        if (_instance == null)
        {
            _instance = new ShareAndroidUtils();
        }

        return _instance;
    }

    //	- I : 分享的目标
    //  - Ex: QQ.WeiXin + bitmap, WeiXin, WeiXin + TimeLine, QQ, Sms etc..
    //        partner share.QQ, share.WeiXin;
    //	- S : 标题
    //	- S : 简介
    //	- S : 图片url(已经渲染过的url,打包后的url)可为unity图片,此处支持C盘，D盘，如果是unity图片，则只允许贴图设置可读可写模式.
    //	- S : 点击分享大图跳转的url地址
    //	- S : 分享的 Title
    private AndroidJavaClass shareToQQWBridge;
    private AndroidJavaClass shareToWXBridge;


    private ShareAndroidUtils()
    {
        shareToQQWBridge = new AndroidJavaClass("com.jalrovio.androidtools.QQFeature");
        shareToWXBridge = new AndroidJavaClass("com.jalrovio.androidtools.WeiXinFeature");
    }

    public void ShareToQQ(int shareType, string title, string summary, string imageUrl, string appName, string targetUrl)
    {
        // Arguments reach the Java static method in this exact order, so their order and types
        // must match its signature; nothing is returned.
        shareToQQWBridge.CallStatic("shareDefault", shareType, title, summary, imageUrl, appName, targetUrl);
    }

    public void ShareToWX(int shareTo, string title, string description, string webpageUrl, string imageFilePath, int r_drawable_id)
    {
        shareToWXBridge.CallStatic("shareWebPage", shareTo, title, description, webpageUrl, imageFilePath, r_drawable_id);
    }
}
