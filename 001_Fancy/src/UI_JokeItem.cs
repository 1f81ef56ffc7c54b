/*
 * Binds one joke onto a pooled feed view. Text fields are set at once, while the picture and the
 * avatar are downloaded by coroutines and turned into centre-pivot sprites. Buttons hand the
 * current joke, or its loaded picture, to the enclosing UI_Joke for sharing or for the full-size
 * view.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
public class UI_JokeItem: MonoBehaviour{

	public Text _secText;
	public Image _image;
	public Image _head_image;
	public Text _time_tx;
	public Text _name_tx;

	private JokeData _currentData;
	private Sprite _sp;

	void Awake()
	{
	}

	public void InitJokeItem(JokeData data)
	{
		// Stopping coroutines first keeps downloads started for the previously bound joke from
		// landing in this reused view. Clearing _sp keeps the big-picture button inert until the
		// new picture loads.
		StopAllCoroutines ();
		_sp = null;
		_head_image.sprite = null;
		_currentData = data;

		_secText.text = _currentData.sec;

		_time_tx.text = _currentData.creatTime;

		_name_tx.text = _currentData.nickname;

		this._image.gameObject.SetActive (false);

		LoadSp ();
		LoadHeadSp ();
	}

	private void LoadHeadSp()
	{
		if (!string.IsNullOrEmpty(_currentData.headurl )) 
		{
			StartCoroutine (IELoadheadSp(_currentData.headurl));
		} 
	}

	private IEnumerator IELoadheadSp(string picUrl)
	{
		// Backslashes in the stored path become forward slashes before the path is appended to the
		// fixed server base.
		picUrl = picUrl.Replace ('\\', '/');
		Debug.Log (picUrl);
		WWW www = new WWW ("http://www.jokes.example:666" + picUrl);
		yield return www;

		if (www.isDone && string.IsNullOrEmpty (www.error)) 
		{
			Texture2D t = www.texture;
			if (t != null) 
			{
				Sprite sp = Sprite.Create (t, new Rect (0, 0, t.width, t.height), new Vector2 (0.5f, 0.5f));
				if (sp != null) 
				{
					_head_image.sprite = sp;
				}
			}
		}
	}

	public void LoadSp()
	{
		if (_currentData.picture != null) 
		{
			if (!string.IsNullOrEmpty (_currentData.picture.url)) 
			{
				StartCoroutine (IELoadSp(_currentData.picture.url));
			} else 
			{
				_image.gameObject.SetActive (false);
			}
		} else 
		{
			_image.gameObject.SetActive (false);
		}
	}

	private IEnumerator IELoadSp(string picUrl)
	{
		picUrl = picUrl.Replace ('\\', '/');
		WWW www = new WWW ("http://www.jokes.example:666" + picUrl);
		yield return www;

		if (www.isDone && string.IsNullOrEmpty(www.error) ) 
		{
			Texture2D t = www.texture;

			if (t != null) 
			{
				Sprite sp = Sprite.Create (t, new Rect (0, 0, t.width, t.height), new Vector2 (0.5f, 0.5f));
				if (sp != null) 
				{
					// Width is fixed at 980 and height follows the aspect ratio taken from the
					// pixel pivot. A 400x300 picture has pivot (200,150), giving 4.9 * 150 = 735.
					float currentX = 980 / sp.pivot.x;
					_image.sprite = sp;
					_image.rectTransform.sizeDelta = new Vector2 (980, currentX * sp.pivot.y);
					_image.gameObject.SetActive (true);
					_sp = sp;
				}
				else 
				{
					_image.gameObject.SetActive (false);
				}
			}
			else 
			{
				_image.gameObject.SetActive (false);
			}
		}
		else
		{
			_image.gameObject.SetActive (false);
		}

		Resources.UnloadUnusedAssets ();
	}

	public void Btn_Share()
	{
		Debug.Log("分享段子");

		if (_currentData != null) {
			GetComponentInParent<UI_Joke> ().ShareAll (_currentData);
		}
	}

	public void Btn_ShowBigPic()
	{
		if (_sp != null)
		{
			GetComponentInParent<UI_Joke> ().ShowBigPic (_sp);
		}
	}
}
