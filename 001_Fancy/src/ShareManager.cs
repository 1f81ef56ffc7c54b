/*
 * Static helpers that forward web-link shares to the Android share utility, passing QQ a fixed
 * first argument plus the app name.
 */
using UnityEngine;

public class ShareManager
{
    public enum ShareType
    {
        url = 1,
        img = 5,
    }

    public enum ShareToWX
    {
        WeChatSession = 0,
        WeChatTimeline = 1,
    }

    public static void ShareWebToQQ(string title, string summary, string targetUrl)
    {
        ShareAndroidUtils.Instance().ShareToQQ(1, title, summary, string.Empty, Configuration.appName, targetUrl);
    }

    public static void ShareWebToWX(ShareToWX shareTo, string title, string description, string webpageUrl)
    {
        // The cast sends 0 for a chat session and 1 for timeline.
        ShareAndroidUtils.Instance().ShareToWX((int)shareTo, title, description, webpageUrl, null, 0);
    }
}
