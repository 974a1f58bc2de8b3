/*
 * Opens the ShareSDK platform picker for a score share or an image share and handles the SDK's
 * result callbacks. Start wires five handlers onto the ShareSDK component on this GameObject.
 * ShareScore and ShareImage record in shareType which kind of share was opened. On success,
 * OnShareResultHandler reads it to decide whether to pay GachaManager.SharePrize. The other
 * handlers only log.
 */
using System;
using cn.sharesdk.unity3d;
using UnityEngine;
using System.Collections;
using MoreMountains.Tools;

namespace MagicCube
{
    public class ShareSDKManager : PersistentSingleton<ShareSDKManager>
    {
        public ShareSDK ssdk;
        /// <summary>
        /// Kind of the latest share request; only Gacha earns a gold prize.
        /// </summary>
        private ShareType shareType;
        /// <summary>
        /// Link attached to both kinds of share.
        /// </summary>
        string appUrl = "https://cube-download.example/app";
        // Use this for initialization
        void Start()
        {
            // A ShareSDK component must sit on the same GameObject. Otherwise GetComponent returns
            // null and the first handler assignment throws.
            ssdk = this.gameObject.GetComponent<ShareSDK>();
            ssdk.authHandler = OnAuthResultHandler;
            ssdk.shareHandler = OnShareResultHandler;
            ssdk.showUserHandler = OnGetUserInfoResultHandler;
            ssdk.getFriendsHandler = OnGetFriendsResultHandler;
            ssdk.followFriendHandler = OnFollowFriendResultHandler;
        }
        public void ShareScore(int score = 0)
        {
            string weixinPic = "https://cube-download.example/icon.png";

            string url = appUrl;

            ShareContent content = new ShareContent();
            content.SetImageUrl(weixinPic);
            string text = String.Format(PersistentSingleton<LanguageManager>.Instance.getLanguage("Share.score"), score);

            content.SetTitle(String.Format(
                PersistentSingleton<LanguageManager>.Instance.getLanguage("Share.score"), score));
            //微信特有
            content.SetUrl(url);
            //QQ空间特有
            content.SetDesc(text);
            //微博特有
            content.SetSite(text);
            //微博特有
            content.SetSiteUrl(url);
            //不设置或者设置为7，意味着不需要客户端分享
            content.SetShareType(7);
            //设置此方法并且设置Type为7之后分享不会调用客户端分享,仅限中国版
            //	便捷的实现方式，不管用哪个平台分享，都会走服务器，如果你接入了社交功能，可以把上步得到的平台信息设置到客户端分享里，这样就可以用客户端分享了
            content.SetEnableClientShare(true);

            ssdk.ShowPlatformList(null, content, 100, 100);
            // Set after the picker opens; the share result arrives later through
            // OnShareResultHandler.
            shareType = ShareType.Score;
        }

        /// <summary>
        /// Shares a local image file with a title and the app link. Unlike ShareScore, it sets no
        /// description or site text.
        /// </summary>
        public void ShareImage(string title, string text, string file)
        {
            string url = appUrl;

            ShareContent content = new ShareContent();

            content.SetImagePath(file);

            content.SetTitle(title);
            //微信特有
            content.SetUrl(url);
            //不设置或者设置为7，意味着不需要客户端分享
            content.SetShareType(7);
            //设置此方法并且设置Type为7之后分享不会调用客户端分享,仅限中国版
            //便捷的实现方式，不管用哪个平台分享，都会走服务器，如果你接入了社交功能，可以把上步得到的平台信息设置到客户端分享里，这样就可以用客户端分享了
            content.SetEnableClientShare(true);

            ssdk.ShowPlatformList(null, content, 100, 100);
            shareType = ShareType.Gacha;
        }



        /// <summary>
        /// Like the friend and follow handlers, this only logs the outcome; on failure, result
        /// holds "stack" and "msg" entries.
        /// </summary>
        void OnAuthResultHandler(Int32 reqID, ResponseState state, PlatformType type, Hashtable result)
        {
            print("OnAuthResultHandler");
            if (state == ResponseState.Success) { print("authorize success !" + "Platform :" + type); }
            else if (state == ResponseState.Fail) { print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]); }
            else if (state == ResponseState.Cancel) { print("cancel !"); }
        }

        void OnGetUserInfoResultHandler(Int32 reqID, ResponseState state, PlatformType type, Hashtable result)
        {
            print("OnGetUserInfoResultHandler");
            if (state == ResponseState.Success)
            {
                print("get user info result :");
                print(MiniJSON.jsonEncode(result));
                print("Get userInfo success !" + "Platform :" + type);
                // Logs stored auth info for the SinaWeibo platform, whichever platform answered.
                print("GetAuthInfo" + MiniJSON.jsonEncode(ssdk.GetAuthInfo(PlatformType.SinaWeibo)));
            }
            else if (state == ResponseState.Fail) { print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]); }
            else if (state == ResponseState.Cancel) { print("cancel !"); }
        }


        void OnShareResultHandler(Int32 reqID, ResponseState state, PlatformType type, Hashtable result)
        {
            print("OnShareResultHandler" + state);
            if (state == ResponseState.Success)
            {
                print("share successfully - share result :");
                print(MiniJSON.jsonEncode(result));
                // Every successful share advances the share task; only a share opened by
                // ShareImage also adds GachaManager.SharePrize gold.
                PersistentSingleton<LevelManager>.Instance.processTaskShare();
                if (shareType == ShareType.Gacha)
                {
                    PersistentSingleton<GameManager>.Instance.addGold(PersistentSingleton<GachaManager>.Instance.SharePrize);
                }
            }
            else if (state == ResponseState.Fail)
            {
                print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
            }
            else if (state == ResponseState.Cancel)
            {
                print("cancel !");
            }
        }


        void OnGetFriendsResultHandler(Int32 reqID, ResponseState state, PlatformType type, Hashtable result)
        {
            print("OnGetFriendsResultHandler" + state);
            if (state == ResponseState.Success)
            {
                print("get friend list result :");
                print(MiniJSON.jsonEncode(result));
            }
            else if (state == ResponseState.Fail)
            {
                print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
            }
            else if (state == ResponseState.Cancel)
            {
                print("cancel !");
            }
        }

        void OnFollowFriendResultHandler(Int32 reqID, ResponseState state, PlatformType type, Hashtable result)
        {
            print("OnFollowFriendResultHandler" + state);
            if (state == ResponseState.Success)
            {
                print("Follow friend successfully !");
            }
            else if (state == ResponseState.Fail)
            {
                print("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
            }
            else if (state == ResponseState.Cancel)
            {
                print("cancel !");
            }
        }
    }
}
