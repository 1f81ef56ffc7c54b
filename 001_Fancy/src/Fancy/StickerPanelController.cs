/*
 * Builds and drives a sliding sticker-picker panel. LuBanController passes a Stickers catalogue to
 * LoadStickers, which creates one StickerCell prefab per sticker inside the grid content of that
 * group's scroll. It wires each cell's button to OnStickerClickAtIndex, which forwards the
 * StickerIndex through stickerPanelDelegate. Group tab buttons call OnStickerGrpBtnClick to show
 * one scroll and swap the tab sprites, and Start selects the first group. Setting hide slides the
 * panel on or off screen with a DOTween move.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

namespace Fancy
{
    /// <summary>
    /// Receives the group and position of a tapped sticker; LuBanController assigns StickerDidAdd
    /// to it.
    /// </summary>
    public delegate void StickerPanelDelegate(StickerIndex index);

    public class StickerPanelController : MonoBehaviour
    {
        #region  unity inspector groups

        /// <summary>
        /// One scroll per sticker group, indexed by StickerIndex.groupNum; each must contain a
        /// GridLayoutGroup child, which receives the cells.
        /// </summary>
        [SerializeField]
        GameObject[] scrolls;
        [SerializeField]
        Sprite[] highlightSprite;
        [SerializeField]
        Sprite[] normalSprite;
        /// <summary>
        /// Tab i uses highlightSprite[i] and normalSprite[i], and OnStickerGrpBtnClick indexes all
        /// four arrays by the same i, so none may be shorter than scrolls.
        /// </summary>
        [SerializeField]
        List<GameObject> stickerBtnGrp;
        #endregion

        #region  members

        public StickerPanelDelegate stickerPanelDelegate;
        public Stickers _stickers;

        GameObject _item;
        Vector2 _localPosition;
        bool _hide = true;
        Vector2 _cellSize = new Vector2(270f, 270f);
        #endregion

        #region  public accessers

        public bool hide
        {
            get { return _hide; }
            // Every assignment re-runs ShowPanel, even when the value is unchanged, which restarts
            // the 0.3 second move.
            set 
            { 
                _hide = value;
                ShowPanel();
            }
        }

        #endregion

        #region unity methods

        // Use this for initialization
        void Start()
        {
            DOTween.Init ();

            // A null button selects group 0.
            OnStickerGrpBtnClick(null);
        }

        #endregion
        #region public methods

        /// <summary>
        /// Creates one cell per sticker in every group; it runs before Start hides all groups but the first.
        /// </summary>
        public void LoadStickers(Stickers stickers)
        {
            _item = Resources.Load("Prefabs/UI/LuBan/StickerCell") as GameObject;
            _stickers = stickers;
            for (int grpIndex = 0; grpIndex < stickers.groupCount; grpIndex++)
            {
                for (int i = 0; i < stickers.CountInGroup(grpIndex); i++)
                {
                    AddItemAtIndex(new StickerIndex(grpIndex, i));
                }
            }
        }

        #endregion

        #region private methods

        private void ShowPanel()
        {
            if (hide)
            {
                // Hidden means shifted down by 800/1920 of the screen height, for example 800
                // pixels on a 1920-pixel-tall screen.
                transform.DOMove(new Vector3(0, -(Screen.height * 800.0f / 1920.0f), 0), 0.3f);
            }
            else
            {
                transform.DOMove(new Vector3(0, 0, 0), 0.3f);
            }
        }

        void AddItemAtIndex(StickerIndex index)
        {
            GameObject scroll = scrolls[index.groupNum];
            GameObject scrollContent = scroll.GetComponentInChildren<GridLayoutGroup>().transform.gameObject;

            GameObject stickerCell = Instantiate(_item);
            stickerCell.transform.SetParent(scrollContent.transform);

            //设置cell位置
            int i = index.index;
            // Cells fill rows of four: index 5 gives column 1 and row 1, so local position (270,
            // 270).
            Vector3 position = new Vector3(i % 4 * _cellSize.x, i / 4 * _cellSize.y, 0f);
            stickerCell.transform.localPosition = position;
            stickerCell.GetComponent<RectTransform>().sizeDelta = _cellSize;
            stickerCell.transform.localScale = Vector3.one;

            //设置点击操作
            Button btn = stickerCell.GetComponentInChildren<Button>();
            btn.onClick.AddListener(() => OnStickerClickAtIndex(index));

            Sprite sprite = Resources.Load<Sprite>(_stickers.thumbnailPathAtIndex(index));
            RectTransform imgTrans = stickerCell.GetComponentInChildren<Image>().rectTransform;
            float origin_x = imgTrans.sizeDelta.x;
            // Fits the thumbnail to the cell image's current width while keeping the sprite's
            // aspect: with width 200, a 300x150 sprite becomes 200x100, and a 100x200 sprite
            // becomes 100 wide and 200 tall.
            if (sprite.bounds.size.x > sprite.bounds.size.y)
            {
                imgTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, origin_x);
                imgTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, origin_x * sprite.bounds.size.y / sprite.bounds.size.x);
            }
            else
            {
                imgTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, origin_x);
                imgTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, origin_x * sprite.bounds.size.x / sprite.bounds.size.y);
            }
            stickerCell.GetComponentInChildren<Image>().sprite = sprite;

            //设置容器尺寸
            Vector2 contentSize = scrollContent.GetComponent<RectTransform>().sizeDelta;
            // Adds one cell height whenever a cell lands at or beyond the current content height;
            // starting from 0, cell 0 makes it 270 and cell 4 makes it 540, so it grows once per
            // row.
            if (contentSize.y <= position.y)
            {
                scrollContent.GetComponent<RectTransform>().sizeDelta = new Vector3(contentSize.x, contentSize.y + _cellSize.y);
            }
        }

        #endregion

        #region private events

        public void OnStickerClickAtIndex(StickerIndex index)
        {
            if (stickerPanelDelegate != null)
            {
                stickerPanelDelegate(index);
            }
        }

        public void OnStickerGrpBtnClick(GameObject btn)
        {
            int index = 0;
            if (btn != null)
            {
                // A button that is not in stickerBtnGrp gives -1, which matches no group, so every
                // scroll is hidden.
                index = stickerBtnGrp.IndexOf(btn);
            }

            for (int i = 0; i < scrolls.Length; i++)
            {
                if (i == index)
                {
                    scrolls[i].SetActive(true);
                    stickerBtnGrp[i].GetComponent<Image>().sprite = highlightSprite[i];
                }
                else
                {
                    scrolls[i].SetActive(false);
                    stickerBtnGrp[i].GetComponent<Image>().sprite = normalSprite[i];
                }
            }
        }

        #endregion
    }
}
