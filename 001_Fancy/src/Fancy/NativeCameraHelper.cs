/*
 * Static wrappers that ask a native Android class to open the camera, the photo library, the
 * albums, or a choice sheet. The Java class object is created on first use and reused afterwards.
 */
using UnityEngine;

namespace Fancy
{
    /// <summary>
    /// 调用原生相机、图库、相册，结果回调到NativeAlbumAndCamera
    /// </summary>
    public class NativeCameraHelper
    {
        private static AndroidJavaClass cameraBridge;

        private static AndroidJavaClass Bridge
        {
            // The ?? operator creates the bridge only while the cached field is null.
            get { return cameraBridge ?? (cameraBridge = new AndroidJavaClass("com.jalrovio.androidtools.CameraFeature")); }
        }

        public static void OpenCamera(bool allowsEditing)
        {
            // allowsEditing is passed straight to the native method. The chosen image arrives
            // later, not as a return value.
            Bridge.CallStatic("openCamera", allowsEditing);
        }

        public static void OpenPhotoLibrary(bool allowsEditing)
        {
            Bridge.CallStatic("openPhotoLibrary", allowsEditing);
        }

        public static void OpenPhotoAlbums(bool allowsEditing)
        {
            Bridge.CallStatic("openPhotoAlbums", allowsEditing);
        }

        /// <summary>
        /// 原生的选择器（拍照或相册）
        /// </summary>
        public static void ShowActionSheet()
        {
            Bridge.CallStatic("showActionSheet");
        }
    }
}
