/*
 * Bottom sheet for picking a photo source: static Show uses the instance stored in Awake to show
 * the background and slide the buttons in, and each button slides them to y -320 over 0.3s, hiding
 * the background only when that tween ends.
 */
using UnityEngine;

public class UI_ShowCameraLandScape : MonoBehaviour {

	public GameObject camera_bg;
	public Transform btn_tra;

	public static UI_ShowCameraLandScape inis;

	static BTween.EndHandler dg;

	void Awake()
	{
		inis = this;
	}

	public void Btn_OpenCamera()
	{
		Fancy.NativeCameraHelper.OpenCamera (true);
		Hide ();
	}

	public void Btn_OpenLis()
	{
		Fancy.NativeCameraHelper.OpenPhotoLibrary (true);
		Hide ();
	}

	public void Btn_Cancle()
	{
		Hide ();
	}

	void Hide()
	{
		BTween.Move (0, inis.btn_tra, new Vector3 (0, -320, 0), 0.3f, false, BTween.EaseType.Linear, delegate {
			inis.camera_bg.SetActive(false);
		});
	}

	public static void Show()
	{
		inis.camera_bg.SetActive (true);
		BTween.Move (0, inis.btn_tra, Vector3.zero, 0.3f);
	}
}
