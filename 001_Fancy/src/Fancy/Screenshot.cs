/*
 * Writes the image bytes to the game data folder and asks a native Android class to add the file
 * to the gallery. The object is passed by name with a method name, so the native side can send
 * back its result.
 */
using UnityEngine;
using System.IO;

namespace Fancy
{
    /// <summary>
    /// 保存图片到手机相册，完成后原生端调用obj上的method
    /// </summary>
    public class Screenshot
    {
        public static void SaveToPhotoLibrary(byte[] bytes, string name, GameObject obj, string method)
        {
            // The file name is the given name plus a local timestamp to the second, then ".jpg".
            string path = Configuration.GameDataPath + name + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg";
            File.WriteAllBytes(path, bytes);
            new AndroidJavaClass("com.jalrovio.androidtools.PhotoLibraryFeature").CallStatic("saveImageToGallery", path, name, obj.name, method);
        }
    }
}
