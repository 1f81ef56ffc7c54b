/*
 * Holds the stickers placed on the photo and records selection in each StickerController's
 * selected flag, with SelectSticker leaving only one selected. LuBanController adds, selects,
 * removes and clears stickers here, and the scale handler reads selectedSticker to find the
 * sticker to transform.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Fancy
{
    public class StickersContainer
    {
        #region virables
        List<StickerController> _list;

        #endregion

        public StickersContainer()
        {
            _list = new List<StickerController>();
        }

        public void AddSticker(StickerController stc)
        {
            _list.Add(stc);
        }

        public void RemoveSticker(StickerController stc)
        {
            // The sticker's GameObject is destroyed even if it was not in the list.
            if (_list.Contains(stc))
            {
                _list.Remove(stc);
            }
            stc.Destroy();
        }

        public void SelectSticker(StickerController stc)
        {
            foreach (StickerController each in _list)
            {
                each.selected = false;
            }

            stc.selected = true;
        }

        public void UnselectSticker(StickerController stc)
        {
            if (stc != null && stc.selected)
            {
                stc.selected = false;
            }
        }

        public StickerController selectedSticker
        {
            get
            {
                // Linear scan that returns the first selected sticker, or null when none is
                // selected.
                foreach (StickerController each in _list)
                {
                    if (each.selected)
                    {
                        return each;
                    }
                }
                return null;
            }
        }

        public void Clear()
        {
            foreach (StickerController each in _list)
            {
                each.Destroy();
            }
            _list.Clear();
        }
    }
}
