/*
 * Receives the native image picker's result. Awake stores the latest instance in Instance, and the
 * native side delivers the path by sending PickImageCallBack, which forwards it to
 * CallBack_PickImage only when a handler is set.
 */
using UnityEngine;
using System;

namespace Fancy
{
    /// <summary>
    /// 接收原生相机/相册的回调，物体名必须是NativeAlbumAndCamera
    /// </summary>
    public class NativeAlbumAndCamera : MonoBehaviour
    {
        /// <summary>
        /// Whichever instance woke last wins.
        /// </summary>
        public static NativeAlbumAndCamera Instance;

        /// <summary>
        /// 参数是图片路径，取消时是"Cancel"
        /// </summary>
        public Action<string> CallBack_PickImage;

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// 原生端通过UnitySendMessage调用
        /// </summary>
        public void PickImageCallBack(string path)
        {
            if (CallBack_PickImage != null)
                CallBack_PickImage(path);
        }
    }
}
