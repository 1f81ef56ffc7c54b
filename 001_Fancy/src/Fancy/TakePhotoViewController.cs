using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Fancy
{
    //TakePhoto界面支持一下功能
    //打开相机拍照
    //打开相册
    //打开图片选择器（可以选择照相和相册）
    //打开原生图片选择器
    //控制界面调用
    public class TakePhotoViewController : MonoBehaviour
    {
        //图片控件
        private Image image;
        // Use this for initialization
        void Start()
        {
            // Assignment replaces any earlier callback, so only the latest started controller gets
            // picked images.
            NativeAlbumAndCamera.Instance.CallBack_PickImage = PickImageCallBack;
            // First Image in this object or its children; loadImage draws on it.
            image = GetComponentInChildren<Image>();
        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// 从相册加载图片
        /// </summary>
        public void OnLoadAlbumBtnClick()
        {
            NativeCameraHelper.OpenPhotoAlbums(false);
        }
        /// <summary>
        /// 打开图片选择器
        /// </summary>
        public void OnLoadPhotoBtnClick()
        {
            NativeCameraHelper.OpenPhotoLibrary(false);
        }
        /// <summary>
        /// 打开相机
        /// </summary>
        public void OnLoadCameraBtnClick()
        {
            NativeCameraHelper.OpenCamera(false);
        }
        /// <summary>
        /// 打开选择器
        /// </summary>
        public void OnShowActionBtnClick()
        {
            NativeCameraHelper.ShowActionSheet();
        }

        //获取图片的路径
        private void PickImageCallBack(string path)
        {
            StartCoroutine(loadImage(path));
        }
        //载入图片显示在Image上
        IEnumerator loadImage(string path)
        {
            string url = "file://" + path;
            WWW www = new WWW(url);
            yield return www;
            // Runs only after the load completes, and sets the renderer texture rather than the
            // Image sprite.
            image.canvasRenderer.SetTexture(www.texture);
        }
    }
}
