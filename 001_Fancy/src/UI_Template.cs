/*
 * Builds the template list once from Configuration.HeroTemplateList, one prefab item per template,
 * in list order. Selecting moves the single marker image under the item whose big picture name
 * matches. A name selected before the list exists is kept and applied once InitTemp builds the
 * items.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 模板列表，每个模板一个UI_TemplateItem，_select_img标记选中的模板
/// </summary>
public class UI_Template : MonoBehaviour {

	public Transform _content;
	public GameObject _select_img;

	List<UI_TemplateItem> _itemList = new List<UI_TemplateItem> ();
	bool _isInit;
	string _selectName;

	/// <summary>
	/// 创建模板列表，只创建一次
	/// </summary>
	public void InitTemp ()
	{
		// Later calls return at once, so items are never duplicated.
		if (_isInit) {
			return;
		}
		_isInit = true;
		GameObject prefab = Resources.Load ("Prefabs/UI/HeroEdit/UI_TemplateItem") as GameObject;
		for (int i = 0; i < Configuration.HeroTemplateList.Count; i++) {
			GameObject go = Instantiate (prefab, _content, false);
			UI_TemplateItem item = go.GetComponent<UI_TemplateItem> ();
			item.InitTemplate (Configuration.HeroTemplateList [i]);
			_itemList.Add (item);
		}
		// 列表创建前已经选择的模板
		if (!string.IsNullOrEmpty (_selectName)) {
			// This applies a selection that SelectItem made before any items existed.
			SelectItem (_selectName);
		}
	}

	/// <summary>
	/// 选中模板，bigPicName是模板大图名
	/// </summary>
	public void SelectItem (string bigPicName)
	{
		// The name is stored even when nothing matches, which is what lets InitTemp apply it
		// later.
		_selectName = bigPicName;
		for (int i = 0; i < _itemList.Count; i++) {
			// If several items match, the marker ends on the last one. If none match, it stays
			// where it was.
			if (_itemList [i]._curData.bigPicName == bigPicName) {
				_select_img.transform.SetParent (_itemList [i].transform, false);
				// Reparenting with false, then zeroing the position, centres the marker on the
				// item's pivot.
				_select_img.transform.localPosition = Vector3.zero;
				_select_img.SetActive (true);
			}
		}
	}
}
