/*
 * A share panel. Awake records the instance in a static field so that ShowShareActionSheet can
 * open its sheet. Each target button hides the sheet and passes the matching ShareTo value to
 * shareActionDelegate; Cancel only hides it.
 */
using UnityEngine;

namespace Fancy
{
    /// <summary>
    /// 选择分享目标后调用
    /// </summary>
    public delegate void ShareActionDelegate(HandyShare.ShareTo shareTo);

    /// <summary>
    /// 分享面板，点击分享目标后隐藏并通知shareActionDelegate
    /// </summary>
    public class ShareAction : MonoBehaviour
    {
        public GameObject _sheet;

        public ShareActionDelegate shareActionDelegate;

        /// <summary>
        /// The instance that woke last is the one ShowShareActionSheet uses.
        /// </summary>
        private static ShareAction self;

        void Awake()
        {
            self = this;
        }

        public static void ShowShareActionSheet()
        {
            // This only works after some ShareAction's Awake has run.
            self._sheet.SetActive(true);
        }

        /// <summary>
        /// 微信好友
        /// </summary>
        public void Btn_ShareToWX()
        {
            Share(HandyShare.ShareTo.WeChatSession);
        }

        /// <summary>
        /// 微信朋友圈
        /// </summary>
        public void Btn_ShareToWXPY()
        {
            Share(HandyShare.ShareTo.WeChatTimeline);
        }

        /// <summary>
        /// QQ好友
        /// </summary>
        public void Btn_ShareToQQ()
        {
            Share(HandyShare.ShareTo.QQSession);
        }

        public void Btn_Cancel()
        {
            _sheet.SetActive(false);
        }

        void Share(HandyShare.ShareTo shareTo)
        {
            // The sheet is hidden first, so it is already closed when the delegate starts the
            // share.
            _sheet.SetActive(false);
            shareActionDelegate(shareTo);
        }
    }
}
