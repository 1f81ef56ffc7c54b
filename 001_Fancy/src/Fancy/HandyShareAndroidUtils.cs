/*
 * Forwards share and register requests from C# to static methods of two Java classes through
 * Unity's AndroidJavaClass. One lazily created instance, reached through Instance, holds both
 * class handles. The QQ methods share one helper that adds the fixed arguments.
 */
using UnityEngine;
namespace Fancy
{
	class HandyShareAndroidUtils
	{
		/// <summary>
		/// Created on the first Instance call and returned by every later call.
		/// </summary>
		private static HandyShareAndroidUtils _instance = null;

		private AndroidJavaClass handyShareQQBridge;
		private AndroidJavaClass handyShareWXBridge;

		private HandyShareAndroidUtils()
		{
			// Both handles are created here, so they exist before any share or register call.
			handyShareQQBridge = new AndroidJavaClass("com.jalrovio.androidtools.QQFeature");
			handyShareWXBridge = new AndroidJavaClass("com.jalrovio.androidtools.WeiXinFeature");
		}
		public static HandyShareAndroidUtils Instance()
		{
			if(_instance == null)
			{
				_instance = new HandyShareAndroidUtils();
			}
			return _instance;
		}

		public void RegisterApp(HandyShare.RegisterPlatformType platformType, string appId)
		{
			// The enum value is sent to Java as its int value.
			handyShareWXBridge.CallStatic ("registerApp", (int)platformType, appId);
		}

		#region QQ share
		private void ShareToQQMethod(int shareType,string title, string summary, string imageUrl, string appName, string targetUrl)
		{
			handyShareQQBridge.CallStatic("shareDefault",shareType, title, summary, imageUrl, appName, targetUrl);
		}

		public void ShareWebPageQQ(string title, string description, string webURL)
		{
			// Web page shares pass share type 1, a null image and a fixed app name.
			ShareToQQMethod (1, title, description, null, "666", webURL);
		}

		public void ShareImageQQ(string title, string description, string imagePath)
		{
			
			// Image shares pass share type 5 and put the image path in the slot where web page
			// shares pass null.
			ShareToQQMethod (5, title, description, imagePath, "666", null);
		}
		#endregion

		#region WX share
		/**
		 * @r_drawable_id The resource ID of the drawable resource.
		 * */
		public void ShareWebPageWX(int shareTo, string title, string description, string webpageUrl, string imageFilePath, int r_drawable_id)
		{
			handyShareWXBridge.CallStatic ("shareWebPage", shareTo, title, description, webpageUrl, imageFilePath, r_drawable_id);
		}

		public void ShareImageWX(int shareTo, string imagePath)
		{
			
			handyShareWXBridge.CallStatic("shareImage", shareTo, imagePath);
		}
		#endregion

	}
}
