/*
 * Runs the photo-editing scene: the user takes or picks a photo through a native helper, places
 * and transforms stickers on it, then saves or shares a crop of the screen. The chosen file path
 * arrives in OnTakePhotoCallBack, which clears the stickers and starts ShowOriginImage to load and
 * size the photo. Taps in the sticker panel come back through StickerDidAdd. Save and share hide
 * the UI, capture the photo's screen rectangle at the end of the frame in DoCropAndSave, and
 * ScreenshotFinish then restores the UI and saves or opens the share sheet. The static instance
 * lets stickers and the scale handler reach this controller.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Fancy;
using DG.Tweening;

public class LuBanController : MonoBehaviour
{
	public GameObject sharePanel; //分享面板
	public GameObject cameraActionPanel;
	public GameObject cameraActionDialog;
	public GameObject[] uiElements; //需要隐藏的ui
	public Image photo;

	//Sticker manager functionality
	public StickersContainer stickersContainer;

	//Stickers matters
	private Stickers stickerManager;
	private GameObject stickerPrefab;

	//环图位置
	private Rect imageRect;

	/// <summary>
	/// Last captured crop, kept so it can be encoded once the share sheet returns a target.
	/// </summary>
	private Texture2D _screenshot;
	public StickerPanelController stickerSpritesPanelController;

	/// <summary>
	/// Stays null until a photo is chosen; while it is null, the share, save and sticker buttons
	/// reopen the photo source dialog instead.
	/// </summary>
	private string imagePath;

	private static LuBanController _instance = null;

	public static LuBanController instance
	{ 
		get { return _instance; }
	}

	void Awake ()
	{
		Screen.orientation = ScreenOrientation.Portrait;
		// Set in Awake, so other components' Start methods can already read instance; cleared in
		// OnDestroy.
		_instance = this;
	}

	void Start ()
	{
		RegisterNativeCallBack ();

		OnAlbumBtnClick();
		//===================================================
		SetupStickersMatters ();

		sharePanel.GetComponent<ShareAction> ().shareActionDelegate = ShareActionDidTrigger;
	}

	void OnDestroy ()
	{
		// In the editor this holds a web address, which File.Exists reports as missing, so only
		// local files are deleted.
		if (File.Exists (imagePath)) {
			File.Delete (imagePath);
		}
		UnRegisterNativeCallBack ();

		stickersContainer.Clear ();
		stickersContainer = null;
		stickerManager = null;

		_instance = null;
	}

	/// <summary>
	/// 选择图片button点击事件
	/// </summary>
	public void OnAlbumBtnClick ()
	{
		ShowCameraActionDialog (true);
	}

	/// <summary>
	/// 分享button点击事件
	/// </summary>
	public void OnShareBtnClick ()
	{
		if (imagePath == null) {
			OnAlbumBtnClick ();
		} else {
			HideUIElements (true);
			StartCoroutine (DoCropAndSave (false));
		}
	}

	public void OnSaveBtnClick ()
	{
		if (imagePath == null) {
			OnAlbumBtnClick ();
		} else {
			HideUIElements (true);
			StartCoroutine (DoCropAndSave (true));
		}
	}

	public void OnStickerBtnClick ()
	{
		if (imagePath == null) {
			OnAlbumBtnClick ();
		} else {
			stickerSpritesPanelController.hide = !stickerSpritesPanelController.hide;
			// Deselecting means the next tapped thumbnail creates a new sticker in StickerDidAdd
			// rather than replacing the selected sticker's image.
			if (stickersContainer.selectedSticker) {
				stickersContainer.selectedSticker.selected = false;
			}
		}
	}

	/// <summary>
	/// 清空sticker button点击事件
	/// </summary>
	public void OnClearBtnClick ()
	{
		stickersContainer.Clear ();
	}

	public void OnClosePanelBtnClick ()
	{
		OnStickerBtnClick ();
	}

	public void OnBackBtnClick ()
	{
		SceneManager.LoadScene ("Main");
	}

	public void OnBGViewClick ()
	{
		stickersContainer.UnselectSticker (stickersContainer.selectedSticker);
	}
	//========================================================================================================
	/// <summary>
	/// camera action panel
	/// </summary>
	public void Dismiss ()
	{
		// The dialog cannot be dismissed until a photo has been chosen.
		if (imagePath != null) {
			ShowCameraActionDialog (false);
		}
	}

	public void OpenCamera ()
	{
		// The editor has no native picker, so a fixed test image is loaded instead.
		if (Application.isEditor) {
			imagePath = "http://language.chinadaily.com.cn/images/attachement/jpg/site1/20150416/00221910993f1699666c1a.jpg";
			StartCoroutine (ShowOriginImage ());
		} else {
			NativeCameraHelper.OpenCamera (false);
		}
		ShowCameraActionDialog (false);
	}

	public void OpenPhotoLibrary ()
	{
		if (Application.isEditor) {
			imagePath = "http://language.chinadaily.com.cn/images/attachement/jpg/site1/20150416/00221910993f1699666c1a.jpg";
			StartCoroutine (ShowOriginImage ());
		} else {
			NativeCameraHelper.OpenPhotoLibrary (false);
		}
		ShowCameraActionDialog (false);
	}


	//=========================================================================================
	IEnumerator ShowOriginImage ()
	{
		string url = imagePath;
		Texture2D originPhoto = null;
		// On a device the path is read as a local file; in the editor, or when the path is null,
		// the fixed test image is downloaded.
		if (url != null && !Application.isEditor) {
			url = "file://" + url;
			Debug.Log ("FancyDebug: file path = " + url);
			WWW www = new WWW (url);
			yield return www;
			if (www.isDone && string.IsNullOrEmpty (www.error)) {
				originPhoto = www.texture;
			} else {
				Debug.LogError ("FancyError: " + www.error);
				// On failure the coroutine stops, leaving the previous photo and imageRect
				// unchanged.
				yield break;
			}
		}
		else {
			url = "http://language.chinadaily.com.cn/images/attachement/jpg/site1/20150416/00221910993f1699666c1a.jpg";
			Debug.Log ("FancyDebug: test url path = " + url);
			WWW www = new WWW (url);
			yield return www;

			originPhoto = www.texture;
		}

		imageRect = GenerateImageRectForTexture (originPhoto);

		// imageRect is in screen pixels, and multiplying by 1080/Screen.width converts it to a
		// 1080-wide layout: a 720x1080 pixel rect on a 720-wide screen becomes 1080x1620.
		photo.rectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Horizontal, imageRect.width * 1080f / Screen.width);
		photo.rectTransform.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, imageRect.height * 1080f / Screen.width);

		if (Application.platform == RuntimePlatform.WP8Player) {
			photo.sprite = ConvertTextureToSprite (originPhoto);
		} else {
			photo.canvasRenderer.SetTexture (originPhoto);
		}

		if (stickerSpritesPanelController.hide)
			OnStickerBtnClick ();
	}

	Texture2D HandleTexture (Texture2D srcTexture)
	{
		return null;
	}

	void StickerDidAdd (StickerIndex index)
	{

		Sprite sprite = Resources.Load<Sprite> (stickerManager.stickerPathAtIndex (index));

		// With a sticker selected, the tapped thumbnail replaces its image; otherwise a new
		// sticker is created at the photo's centre and registered for touch and delete callbacks.
		if (stickersContainer.selectedSticker != null) {
			stickersContainer.selectedSticker.SetStickerImage (sprite);
		} else {
			GameObject stickerGO = Instantiate (stickerPrefab);
			stickerGO.transform.parent = photo.transform;
			stickerGO.transform.localPosition = Vector3.zero;
			stickerGO.transform.localScale = Vector3.one;

			StickerController stc = stickerGO.GetComponent<StickerController> ();
			stc.touchDelegate = StickerTouched;
			stc.deleteDelegate = DeleteSticker;
			stc.SetStickerImage (sprite);

			stickersContainer.AddSticker (stc);
		}
	}

	public void StickerTouched (StickerController stc)
	{
		stickersContainer.SelectSticker (stc);
	}

	public void DeleteSticker (StickerController stc)
	{
		stickersContainer.RemoveSticker (stc);
	}

	Rect GenerateImageRectForTexture (Texture2D tex)
	{
		float width = Screen.width;
		// Fills the screen width and keeps the texture's aspect ratio; the height is computed in
		// integer arithmetic before it becomes a float. A 720-wide screen and a 1000x1500 texture
		// give 1080, centred vertically.
		float height = Screen.width * tex.height / tex.width;

		Debug.Log ("FancyDebug: screen width = " + Screen.width + "--height = " + Screen.height);
		Debug.Log ("FancyDebug: texture width = " + tex.width + "--height = " + tex.height);

		Rect res = new Rect ((Screen.width - width) / 2.0f, (Screen.height - height) / 2.0f, width, height);
		Debug.Log ("FancyDebug: image rect = " + res);
		return res;
	}

	void HideUIElements(bool hide)
	{
		string message = string.Empty;
		if (hide) {
			message = "Hide";
		} else {
			message = "UNHide";
		}
		Debug.Log ("FancyDebug: Hide or Display Some UI -----" + message);

		// Deselecting hides the selected sticker's hints so they are not captured.
		if (stickersContainer.selectedSticker != null) {
			stickersContainer.UnselectSticker (stickersContainer.selectedSticker);
		}
		foreach (GameObject g in uiElements) {
			Debug.Log ("FancyDebug: Hide or Display Some UI -----" + g.name);
			g.SetActive (!hide);
			if (hide) {
				Debug.Log ("FancyDebug: hide game object before taking screenshot ---> " + g.name);
			} else {
				Debug.Log ("FancyDebug: display game object after taking screenshot ---> " + g.name);
			}
		}
	}

	IEnumerator DoCropAndSave (bool needSave)
	{
		// Waits until rendering finishes, so ReadPixels sees this frame with the UI already
		// hidden.
		yield return new WaitForEndOfFrame ();

		Rect rectToCrop = imageRect;

		Texture2D screenshot = new Texture2D ((int)rectToCrop.width, (int)rectToCrop.height, TextureFormat.RGB24, false);

		Debug.Log ("FancyDebug: rect to crop: " + rectToCrop);
		// Copies the screen pixels inside imageRect, the photo's on-screen rectangle, into the new
		// texture.
		screenshot.ReadPixels (rectToCrop, 0, 0);

		screenshot.Apply ();

		// Destroys the previous capture so repeated saves do not keep piling up textures.
		if (_screenshot != null)
			Destroy (_screenshot);
		_screenshot = screenshot;

		Debug.Log ("FancyDebug: screen shot: " + screenshot);

		yield return screenshot;

		ScreenshotFinish (needSave);
	}

	void ScreenshotFinish (bool needSave)
	{
		HideUIElements (false);

		if (!Application.isEditor) {
			if (needSave) {
				byte[] bytes = _screenshot.EncodeToJPG ();
				
				if (bytes == null) {
					Debug.LogError ("FancyError: error happened when save image");
				} else {
					// The native save reports back by sending NativeMessage to this GameObject.
					Screenshot.SaveToPhotoLibrary (bytes, string.Empty,
                        gameObject, "NativeMessage");
				}
			} else {
				// The chosen share target comes back through ShareActionDidTrigger, which encodes
				// _screenshot.
				ShareAction.ShowShareActionSheet ();
			}
		} else {
			// In the editor, a simulated success alert is shown after both save and share.
			if (!needSave) {
				ShareAction.ShowShareActionSheet ();
			}
			Debug.Log ("FancyDebug: Do nothing after screenshot");

			GameObject dialogPrefab = Resources.Load ("Prefabs/UI/Dialog/DialogAlert") as GameObject;
			DialogAlert.Show (dialogPrefab, "提示", "保存成功（假的，模拟）");
		}
	}

	public void ShareActionDidTrigger (HandyShare.ShareTo shareTo)
	{
		if (!Application.isEditor) {
			byte[] bytes = _screenshot.EncodeToJPG ();
			HandyShare.ShareImageRawData (shareTo, bytes, "666");
		} else {
			Debug.Log ("FancyDebug: Do nothing when application is editor.");
		}
	}

	//===========================================================================================
	void RegisterNativeCallBack ()
	{
		GameObject nativeAndCam = GameObject.Find ("NativeAlbumAndCamera");
		if (nativeAndCam == null) {
			GameObject nativeAndCamPrefab = Resources.Load ("Prefabs/Common/NativeAlbumAndCamera") as GameObject;
			nativeAndCam = Instantiate (nativeAndCamPrefab);
			nativeAndCam.name = "NativeAlbumAndCamera";
			// Reuses an existing helper object found by name, or creates one and gives it that
			// name so later lookups find it.
			nativeAndCam.transform.SetParent (transform.parent);
		}

		// UnRegisterNativeCallBack, called from OnDestroy, removes this handler again.
		NativeAlbumAndCamera.Instance.CallBack_PickImage += OnTakePhotoCallBack;
	}

	void UnRegisterNativeCallBack ()
	{
		NativeAlbumAndCamera.Instance.CallBack_PickImage -= OnTakePhotoCallBack;
	}

	void SetupStickersMatters ()
	{
		stickerPrefab = Resources.Load ("Prefabs/UI/LuBan/sticker") as GameObject;
		stickersContainer = new StickersContainer ();
		stickerManager = new Stickers ();

		// The panel is found among this object's children, and its cells report taps to
		// StickerDidAdd.
		stickerSpritesPanelController = GetComponentInChildren<StickerPanelController>();
		stickerSpritesPanelController.stickerPanelDelegate = StickerDidAdd;
		stickerSpritesPanelController.LoadStickers(stickerManager);
	}
	void ShowCameraActionDialog(bool show)
	{
		// When shown, the dialog is reset to zero scale and zero size at the centre, then animated
		// by BTween.Scale toward Vector3.one.
		cameraActionDialog.transform.localScale = Vector3.zero;
		if (show)
		{
			cameraActionPanel.SetActive(true);
			cameraActionDialog.transform.localPosition = Vector3.zero;
			cameraActionDialog.transform.localScale = Vector3.one;
			cameraActionDialog.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
			cameraActionDialog.transform.localScale = Vector3.zero;
			BTween.Scale(0f, cameraActionDialog.transform, Vector3.one, 0.2f, BTween.EaseType.BackEaseOut, null);
		}
		else
		{
			cameraActionPanel.SetActive(false);
		}
	}
	//===========================================================================================
	void OnTakePhotoCallBack (string pathStr)
	{
		if (pathStr == null) {
			Debug.LogError ("FancyError: NO IMAGE");
			return;
		} 
		// Cancelling the picker reopens the source dialog; a new photo clears all existing
		// stickers first.
		if (pathStr.Equals ("Cancel")) {
			OnAlbumBtnClick ();
		} else {
			OnClearBtnClick ();

			imagePath = pathStr;

			StartCoroutine (ShowOriginImage ());
		}
	}

	Sprite ConvertTextureToSprite (Texture2D texture)
	{
		if (texture != null) {
			return Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (.5f, .5f));
		}
		return null;
	}

	public void NativeMessage (string str)
	{
		Debug.Log ("FancyDebug: image saved and callback OK!");

		GameObject dialogPrefab = Resources.Load ("Prefabs/UI/Dialog/DialogAlert") as GameObject;

		DialogAlert.Show (dialogPrefab, "提示", "保存成功");
	}
}
