/*
 * Describes the fixed sticker catalogue: four groups with hard-coded counts, and the Resources
 * paths of each sticker and its thumbnail. StickerIndex names a sticker by group and zero-based
 * position, and the path methods turn that position into a one-based file name under the group's
 * folder.
 */
using UnityEngine;

namespace Fancy
{
    public struct StickerIndex
    {
        public int groupNum;
        public int index;

        public StickerIndex(int gnum, int ind)
        {
            groupNum = gnum;
            index = ind;
        }
    }

    public class Stickers
    {
        #region properities

        const int _textStickersCount = 109;
        const int _titleStickersCount = 27;
        const int _effectStickersCount = 75;
        const int _decorateStickersCount = 22;


        /// <summary>
        /// Group order must match _groupPathComponent and the panel's scrolls: 0 text, 1 title, 2
        /// effects, 3 decorate, 233 stickers in all.
        /// </summary>
        int[] _stickerCountsArray = new int[] { 
            _textStickersCount,
            _titleStickersCount,
            _effectStickersCount,
            _decorateStickersCount
        };

        string _basePaths = "UI/Stickers";
        string[] _groupPathComponent = new string[]{
            "Text",
            "Title",
            "Effects",
            "Decorate"
        };
        string thumbnailPathComponent = "Thumbnail";

        #endregion


        public Stickers()
        {
        }

        /// <summary>
        /// StickerIndex(2, 0) gives UI/Stickers/Thumbnail/Effects/1, joined with the platform's
        /// path separator by Path.Combine; a group number of 4 or more returns null.
        /// </summary>
        public string thumbnailPathAtIndex(StickerIndex index)
        {
            if (index.groupNum < _stickerCountsArray.Length)
            {
                string path = _basePaths;
                path = System.IO.Path.Combine(path, this.thumbnailPathComponent);
                path = System.IO.Path.Combine(path, _groupPathComponent[index.groupNum]);
                path = System.IO.Path.Combine(path, (index.index + 1).ToString());
                Debug.Log(path);
                return path;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Same as thumbnailPathAtIndex but without the Thumbnail folder, so StickerIndex(2, 0)
        /// gives UI/Stickers/Effects/1.
        /// </summary>
        public string stickerPathAtIndex(StickerIndex index)
        {
            if (index.groupNum < _stickerCountsArray.Length)
            {
                string path = _basePaths;
                path = System.IO.Path.Combine(path, _groupPathComponent[index.groupNum]);
                path = System.IO.Path.Combine(path, (index.index + 1).ToString());
                return path;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Groups outside the range count as empty.
        /// </summary>
        public int CountInGroup(int grp)
        {
            if (grp >= 0 && grp < _stickerCountsArray.Length)
                return _stickerCountsArray[grp];
            else
                return 0;
        }

        public int groupCount
        {
            get
            {
                return _stickerCountsArray.Length;
            }
        }
    }
}
