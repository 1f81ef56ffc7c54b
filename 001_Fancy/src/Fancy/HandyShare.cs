using System.IO;

namespace Fancy
{
    /// <summary>
    /// 分享到微信、朋友圈、QQ
    /// </summary>
    public class HandyShare
    {
        /// <summary>
        /// 微信的两个值就是微信插件接收的数字
        /// </summary>
        public enum ShareTo
        {
            WeChatSession = 0,
            WeChatTimeline = 1,
            QQSession = 2,
        }

        public enum RegisterPlatformType
        {
            WeChat,
            QQ,
        }

        /// <summary>
        /// 分享网页链接
        /// </summary>
        public static void ShareWebContent(ShareTo shareTo, string title, string description, string url, string imagePath)
        {
#if UNITY_ANDROID
            if (shareTo == ShareTo.QQSession)
                HandyShareAndroidUtils.Instance().ShareWebPageQQ(title, description, url);
            else
                HandyShareAndroidUtils.Instance().ShareWebPageWX((int)shareTo, title, description, url, imagePath, 0);
#endif
        }

        /// <summary>
        /// 分享本地图片
        /// </summary>
        public static void ShareImage(ShareTo shareTo, string imagePath, string title)
        {
#if UNITY_ANDROID
            if (shareTo == ShareTo.QQSession)
                HandyShareAndroidUtils.Instance().ShareImageQQ(title, string.Empty, imagePath);
            else
                HandyShareAndroidUtils.Instance().ShareImageWX((int)shareTo, imagePath);
#endif
        }

        /// <summary>
        /// 先把图片数据写入文件再分享
        /// </summary>
        public static void ShareImageRawData(ShareTo shareTo, byte[] data, string title)
        {
            string path = Configuration.GameDataPath + "ShareImage.jpg";
            File.WriteAllBytes(path, data);
            ShareImage(shareTo, path, title);
        }
    }
}
