// Stands in for the Java side of the app's Android plugin (com.jalrovio.androidtools) and for
// UnityPlayer.UnitySendMessage: sharing prints what is shared; the camera and the photo library
// act as the device, with the files named by ANDROID_PHOTO and ANDROID_PHOTO_LIBRARY.
using System;
using System.IO;
using UnityEngine;

namespace com.jalrovio.androidtools;

internal static class UnityPlayer
{
    /// <summary>Queued, then at the start of the next frame GameObject.Find(gameObject).SendMessage(methodName, message).</summary>
    internal static void UnitySendMessage(string gameObject, string methodName, string message)
        => EngineHost.messages.Enqueue((gameObject, methodName, message));
}

internal static class QQFeature
{
    private static void shareDefault(int shareType, string title, string summary, string imageUrl, string appName, string targetUrl)
        => Debug.Log($"[QQ] share {(shareType == 5 ? "image" : "web page")}: title={title}, summary={summary}, imageUrl={imageUrl}, appName={appName}, targetUrl={targetUrl}");
}

internal static class WeiXinFeature
{
    private static string To(int shareTo) => shareTo == 1 ? "timeline" : "session";

    private static void registerApp(int platformType, string appId) => Debug.Log("[WeiXin] registerApp " + platformType + " " + appId);

    private static void shareWebPage(int shareTo, string title, string description, string webpageUrl, string imageFilePath, int r_drawable_id)
        => Debug.Log($"[WeiXin] share web page to {To(shareTo)}: title={title}, description={description}, url={webpageUrl}, image={imageFilePath}");

    private static void shareImage(int shareTo, string imagePath) => Debug.Log("[WeiXin] share image to " + To(shareTo) + ": " + imagePath);
}

/// <summary>The camera and album: hand back a copy of ANDROID_PHOTO, or "Cancel" when it is empty or names no file.</summary>
internal static class CameraFeature
{
    private static void openCamera(bool allowsEditing) => Pick("openCamera");
    private static void openPhotoLibrary(bool allowsEditing) => Pick("openPhotoLibrary");
    private static void openPhotoAlbums(bool allowsEditing) => Pick("openPhotoAlbums");
    private static void showActionSheet() => Pick("showActionSheet");

    private static void Pick(string how)
    {
        string photo = Environment.GetEnvironmentVariable("ANDROID_PHOTO"), result = "Cancel";
        if (File.Exists(photo))
        {
            string dir = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "cache")).FullName;
            result = Path.Combine(dir, "IMG_" + Guid.NewGuid().ToString("N").Substring(0, 12) + Path.GetExtension(photo));
            File.Copy(photo, result);
        }
        Debug.Log("[camera] " + how + " -> " + result);
        UnityPlayer.UnitySendMessage("NativeAlbumAndCamera", "PickImageCallBack", result);
    }
}

/// <summary>Saves into ANDROID_PHOTO_LIBRARY (default persistentDataPath/DCIM) and answers with the saved path.</summary>
internal static class PhotoLibraryFeature
{
    private static void saveImageToGallery(string filePath, string name, string objectName, string methodName)
    {
        string dir = Environment.GetEnvironmentVariable("ANDROID_PHOTO_LIBRARY");
        dir = Directory.CreateDirectory(string.IsNullOrEmpty(dir) ? Path.Combine(Application.persistentDataPath, "DCIM") : dir).FullName;
        string dest = Path.Combine(dir, Path.GetFileName(filePath));
        File.Copy(filePath, dest, true);
        Debug.Log("[photos] saved " + dest);
        UnityPlayer.UnitySendMessage(objectName, methodName, dest);
    }
}
