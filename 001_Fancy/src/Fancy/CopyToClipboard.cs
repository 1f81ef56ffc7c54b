/*
 * Passes the text to a static method of an Android Java class through Unity's Java bridge.
 */
using UnityEngine;

namespace Fancy
{
    /// <summary>
    /// 复制文字到剪切板
    /// </summary>
    public class CopyToClipboard
    {
        public static void Copy(string text)
        {
            new AndroidJavaClass("com.jalrovio.androidtools.ClipboardFeature").CallStatic("copyTextToClipboard", text);
        }
    }
}
