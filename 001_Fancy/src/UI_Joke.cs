/*
 * Drives a paged joke feed. Drag callbacks from the scroll event component trigger paging. Pages
 * come from JokeManager's JokeDataDic cache or are fetched with GetJokeList, and
 * UpdateJokeListData binds each page onto ten pooled UI_JokeItem views. The isUpdatingList flag
 * gates paging and is cleared by IEUpdateScroll or HideLoading. Items call back into ShowBigPic
 * and ShareAll to open the full-size picture overlay and the share panel. The Android back key and
 * Btn_Back save new joke data through JokeManager before returning to the Main scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Fancy;
/// <summary>
/// Joke feed screen that recycles a fixed pool of item views and swaps in one page of jokes at a
/// time, tracking the shown page in _currentIndex.
/// </summary>
public class UI_Joke : MonoBehaviour {
	public Transform _content;
	public Transform _bigPicContent;
	public UI_ScrollChangeEvent _scrollChangeEvent;
	public JokeBigPicEvent _jokeBigPicEvent;
	public GameObject _loadingObj;
	public GameObject ShareGameObject;
	public Image _Update_btn;

	private ScrollRect scroll;
	private int _currentIndex;
	/// <summary>
	/// Starts true, so drags made before the first page is bound are ignored.
	/// </summary>
	private bool isUpdatingList = true;
	private bool isBtnUpdate = false;

	private List<UI_JokeItem> jokeItemList = new List<UI_JokeItem>();

	void Awake()
	{
		InitDeploy ();
	}

	void Start()
	{
		InitData ();
	}

	void Update()
	{
		// On Android the hardware back key arrives as KeyCode.Escape.
		if (Application.platform == RuntimePlatform.Android) {
			if (Input.GetKeyDown (KeyCode.Escape)) {
				Btn_Back ();
			}
		}
	}

	private void InitDeploy()
	{
		// A down-drag end pages forward and an up-drag end pages backward. The "Over" callbacks
		// only change the loading prompt, and any drag end clears the busy flag through
		// HideLoading.
		_scrollChangeEvent.DownDragEnd = DownDrag;
		_scrollChangeEvent.UpDragEnd = UpDrag;
		_scrollChangeEvent.DownDragOver = DownDragOver;
		_scrollChangeEvent.UpDragOver = UpDragOver;
		_scrollChangeEvent.DragEnd = HideLoading;
		_scrollChangeEvent.OnDragEvent = OnDragEvent;
		_scrollChangeEvent.EndDragEvent = OnEndDragEvent;

		_jokeBigPicEvent.onPointerUp = Btn_HideBigPic;

		// The ScrollRect is looked up from _content's parents and is switched off while items are
		// rebound.
		scroll = _content.GetComponentInParent<ScrollRect>();
	}

	private void InitData()
	{
		CreateJokeItem ();

		// LoadJokeItemList runs 0.1 seconds after WriteJokeData, so it sees JokeDataDic as that
		// call left it.
		JokeManager.self.WriteJokeData ();

		Invoke ("LoadJokeItemList",0.1f);
	}

	/// <summary>
	/// 从WebData中读取出段子列表初始化
	/// </summary>
	private void LoadJokeItemList()
	{
		//检测需不需要创建 UI_JokeItem
		if (JokeManager.self.JokeDataDic.Count > 0) {
			// With pages already cached, the feed opens on JokeManager's _curMaxPage rather than
			// page 1.
			_currentIndex = JokeManager.self._curMaxPage;
			UpdateJokeListData(JokeManager.self.JokeDataDic[_currentIndex]);
		} 
		else 
		{
			_currentIndex = 1;
			// With an empty cache, page 1 is fetched. The callback reads it back from JokeDataDic,
			// relying on GetJokeList having stored it under that page key.
			JokeManager.self.GetJokeList (_currentIndex, page => 
			{
				List<JokeData> list = JokeManager.self.JokeDataDic [page];
				UpdateJokeListData (list);
			});
		}
	}

	/// <summary>
	/// 第一次打开时创建 UI_JokeItem
	/// </summary>
	private void CreateJokeItem()
	{
		// Ten views are made. UpdateJokeListData binds list[i] to view i, so a page is expected to
		// hold at most ten jokes.
		for (int i = 0; i < 10; i++) {
			GameObject GO = GameObject.Instantiate (Resources.Load ("Prefabs/UI/Joke/JokeItem") as GameObject, _content, false);
			GO.transform.localScale = Vector3.one;

			UI_JokeItem jokeitem = GO.GetComponent<UI_JokeItem> ();
			jokeItemList.Add (jokeitem);
		}
	}

	/// <summary>
	/// 下拉拉到底时加载新段子
	/// </summary>
	private void DownDrag()
	{
		if(IsUpdatingList())return;

		// The flag is set before the 0.5 s delay, so a second drag during the wait is rejected by
		// IsUpdatingList.
		isUpdatingList = true;

		ShowLoading (true,true);

		vp_Timer.In (0.5f, delegate ()
		{
			UpdateJokeList(true);
		});
	}

	/// <summary>
	/// 上拉拉到底时加载新段子
	/// </summary>
	private void UpDrag()
	{
		if(IsUpdatingList())return;

		isUpdatingList = true;

		ShowLoading (false,true);

		vp_Timer.In (0.5f, delegate ()
		{
			UpdateJokeList(false);
		});
	}

	private void DownDragOver()
	{
		ShowLoading (true,false);
	}

	private void UpDragOver()
	{
		ShowLoading (false,false);
	}

	/// <summary>
	/// 判断当前是否可以加载
	/// </summary>
	/// <returns><c>true</c>, if updating list was ised, <c>false</c> otherwise.</returns>
	private bool IsUpdatingList()
	{
		if (isUpdatingList) 
		{
			Debug.Log ("正在加载段子，请稍后重试");
		}
		return isUpdatingList;
	}

	private void UpdateJokeList(bool isNew)
	{
		Debug.Log ("JokeManager.self._serverMaxPage" + JokeManager.self._serverMaxPage);
		if(isNew)
		{
			List<JokeData> list = null;
			// A cached next page is used first; the server is only asked when the page is within
			// _serverMaxPage.
			if(JokeManager.self.JokeDataDic.ContainsKey(_currentIndex + 1))
			{
				_currentIndex ++;
				list = JokeManager.self.JokeDataDic[_currentIndex];
				UpdateJokeListData(list);
			}
			else if(_currentIndex + 1 <= JokeManager.self._serverMaxPage)
			{
				JokeManager.self.GetJokeList(_currentIndex + 1, page => 
					{
						list = JokeManager.self.JokeDataDic[page];
						// An empty page leaves _currentIndex unchanged so the next pull retries
						// the same number.
						if(list.Count > 0)
						{
							_currentIndex = page;
							UpdateJokeListData(list);
						}
					}
				);
			}
			else
			{
				// Nothing is cached beyond _serverMaxPage, so the loading state is cleared and a
				// floating notice is shown instead of paging.
				HideLoading();
					DialogFloating.Show (Resources.Load ("Prefabs/UI/Dialog/DialogFloating"), GetComponentInChildren<Canvas> ().transform, "没有最新段子！");
				
			}
		}else
		{
			List<JokeData> list =null;
			// Backward paging mirrors the forward branch with page 1 as the lower bound. At page 3
			// with page 2 uncached, page 2 is fetched. At page 1, the end-of-list notice is shown.
			if(JokeManager.self.JokeDataDic.ContainsKey(_currentIndex - 1))
			{
				_currentIndex--;
				list = JokeManager.self.JokeDataDic[_currentIndex];
				UpdateJokeListData(list);
			}
			else if(_currentIndex - 1 >= 1)
			{
				JokeManager.self.GetJokeList(_currentIndex - 1, page => 
					{
						list = JokeManager.self.JokeDataDic[page];
						if(list.Count > 0)
						{
							_currentIndex = page;
							UpdateJokeListData(list);
						}
					}
				);
			}else
			{
				HideLoading();
					DialogFloating.Show (Resources.Load ("Prefabs/UI/Dialog/DialogFloating"), GetComponentInChildren<Canvas> ().transform, "没有更多段子了，点击刷新试一下吧！");
			}
		}
	}

	/// <summary>
	/// 更新段子内容
	/// </summary>
	/// <param name="list">List.</param>
	private void UpdateJokeListData(List<JokeData> list)
	{
		if (list != null) {
			// The ScrollRect stays off while views are rebound and is turned back on in
			// IEUpdateScroll once the frame ends.
			scroll.enabled = false;

			if (jokeItemList.Count >= 10) 
			{
				for (int i = 0; i < list.Count; i++) 
				{
					jokeItemList [i].gameObject.SetActive (true);
					jokeItemList [i].InitJokeItem (list [i]);
					// After the last joke, every remaining pooled view is hidden. A 7-joke page
					// shows views 0 to 6 and hides views 7 to 9.
					if (i == list.Count - 1 && jokeItemList.Count > list.Count) 
					{
						for (int x = i + 1; x < jokeItemList.Count; x++)
						{
							jokeItemList[x].gameObject.SetActive(false);
						}
					}
				}
			} 

			StartCoroutine (IEUpdateScroll ());
		}
	}

	/// <summary>
	/// 更新Scroll
	/// </summary>
	/// <returns>The update scroll.</returns>
	private IEnumerator IEUpdateScroll()
	{
		RectTransform contentRT = _content.GetComponent<RectTransform>();
		// Waiting for end of frame lets layout resize _content for the new page before its
		// position is reset.
		yield return new WaitForEndOfFrame ();
		scroll.enabled = true;
		// A y of 0 returns the list to its top. The busy flag is cleared here only after the page
		// is visible.
		contentRT.anchoredPosition = new Vector2(contentRT.sizeDelta.x,0);
		Debug.Log ("_currentIndex=" + _currentIndex);
		HideLoading ();
		isUpdatingList = false;
	}

	/// <summary>
	/// 显示大图
	/// </summary>
	/// <param name="sp">Sp.</param>
	public void ShowBigPic (Sprite sp)
	{
		_bigPicContent.gameObject.SetActive (true);
		Image img = _bigPicContent.GetChild (0).GetComponent<Image> ();
		img.sprite = sp;

		// Sprite.pivot is in pixels and item sprites use a centre pivot, so pivot.y / pivot.x
		// equals height / width, and the picture is fitted to screen width. A 1080-wide screen and
		// an 800x1200 picture give a height of 1620.
		float targetHeight = Screen.width * sp.pivot.y / sp.pivot.x;
        float offsetY = 0;
        // A picture taller than the screen is offset by half the overflow. A height of 3240 on a
        // 1920 screen gives local y minus 660.
        if (targetHeight > Screen.height)
        {
            offsetY = img.transform.localPosition.y - (targetHeight - Screen.height) * 0.5f;
        }
        RectTransform rt = img.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(Screen.width, targetHeight);
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, offsetY);
	}

	/// <summary>
	/// 显示LoadingText
	/// </summary>
	/// <param name="isUp">If set to <c>true</c> is up.</param>
	/// <param name="isEnd">If set to <c>true</c> is end.</param>
	private void ShowLoading(bool isUp,bool isEnd)
	{
		_loadingObj.SetActive (true);
		string str = string.Empty;

		// isUp places the prompt above the items, otherwise below them. isEnd picks the
		// in-progress text over the release prompt.
		if (isUp) 
		{
			if (isEnd) 
			{
				str = "正在加载...";
			}else
			{
				str = "松开刷新";
			}
			_loadingObj.transform.SetAsFirstSibling();
		}else
		{
			if (isEnd) 
			{
				str = "正在加载中...";
			}else
			{
				str = "松开加载更多";
			}
			_loadingObj.transform.SetAsLastSibling();
		}

		_loadingObj.GetComponent<Text> ().text = str;
	}

	/// <summary>
	/// 隐藏LoadingText
	/// </summary>
	private void HideLoading()
	{
		isUpdatingList = false;
		_loadingObj.SetActive (false);
	}

	/// <summary>
	/// 隐藏大图显示
	/// </summary>
	public void Btn_HideBigPic()
	{
		_bigPicContent.gameObject.SetActive (false);
		Image img = _bigPicContent.GetChild (0).GetComponent<Image> ();
		img.sprite = null;
		// Position and scale are reset, so the next ShowBigPic computes its offset from a zero
		// local position.
		img.transform.localPosition = Vector3.zero;
		img.transform.localScale = Vector3.one;
	}

	public void ShareAll(JokeData data)
	{
		if (data != null)
		{
			ShareGameObject.SetActive (true);
			ShareGameObject.GetComponent<UI_JokeShare> ().InitShare (data);
		}
	}

	private void OnDragEvent()
	{
	}

	private void OnEndDragEvent()
	{
	}

	public void Btn_Update()
	{
		if (isUpdatingList)
		{
			return;
		}

		// Scrolls _content back to the top before paging forward. The early return above keeps it
		// from jumping while a load is running.
		_content.GetComponent<RectTransform> ().anchoredPosition = new Vector2(_content.GetComponent<RectTransform>().anchoredPosition.x,0);
        DownDrag();
	}

    public void Btn_Back()
    {
        // New jokes are saved through JokeManager before the Main scene replaces this one.
        JokeManager.self.SaveNewJokeData();
        Scene.SceneManager.Instance.LoadScene(Scene.SceneManager.SceneEnum.Main);
    }
}
