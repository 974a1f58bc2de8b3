// Stand-in for ShareSDK (a sharing service): logs what would be shared and answers success a frame later.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum ResponseState
    {
        Begin,
        Success,
        Fail,
        Cancel
    }

    public enum PlatformType
    {
        Unknown,
        SinaWeibo,
        QZone,
        Facebook,
        Twitter,
        WeChat,
        WeChatMoments,
        QQ
    }

    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable result);

        public EventHandler authHandler;
        public EventHandler shareHandler;
        public EventHandler showUserHandler;
        public EventHandler getFriendsHandler;
        public EventHandler followFriendHandler;

        private int reqID;

        /// <summary>Logs the content; shareHandler hears Success on the next frame, for the first platform given
        /// (Unknown when none is).</summary>
        public int ShowPlatformList(PlatformType[] platforms, ShareContent content, int x, int y)
        {
            // Unlike ShareSDK, which opens a menu of platforms for the user to pick from, this
            // stub draws nothing and ignores x and y, which place that menu.
            reqID++;
            PlatformType type = platforms != null && platforms.Length > 0 ? platforms[0] : PlatformType.Unknown;
            Debug.Log("ShareSDK.ShowPlatformList #" + reqID + ": " + MiniJSON.jsonEncode(content.shareParams));
            StartCoroutine(AnswerShare(reqID, type));
            return reqID;
        }

        private IEnumerator AnswerShare(int id, PlatformType type)
        {
            yield return null;
            if (shareHandler != null)
            {
                // Fail and Cancel never come from this stub, though the real SDK reports them when
                // a share fails or the user backs out.
                shareHandler(id, ResponseState.Success, type, new Hashtable());
            }
        }

        /// <summary>No account is signed in to the stand-in: an empty table.</summary>
        public Hashtable GetAuthInfo(PlatformType type)
        {
            Debug.Log("ShareSDK.GetAuthInfo " + type);
            return new Hashtable();
        }
    }

    public class ShareContent
    {
        public Hashtable shareParams = new Hashtable();

        public void SetTitle(string title) { shareParams["title"] = title; }
        public void SetDesc(string desc) { shareParams["desc"] = desc; }
        public void SetUrl(string url) { shareParams["url"] = url; }
        public void SetImageUrl(string imageUrl) { shareParams["imageUrl"] = imageUrl; }
        public void SetImagePath(string imagePath) { shareParams["imagePath"] = imagePath; }
        public void SetSite(string site) { shareParams["site"] = site; }
        public void SetSiteUrl(string siteUrl) { shareParams["siteUrl"] = siteUrl; }
        public void SetShareType(int shareType) { shareParams["shareType"] = shareType; }
        public void SetEnableClientShare(bool enable) { shareParams["enableClientShare"] = enable; }
    }

    public class MiniJSON
    {
        public static string jsonEncode(object json)
        {
            return JsonSerializer.Serialize(Plain(json));
        }

        /// <summary>Hashtables become Dictionary&lt;string, object&gt;, lists List&lt;object&gt;, for the serializer.</summary>
        private static object Plain(object value)
        {
            if (value is IDictionary map)
            {
                Dictionary<string, object> dictionary = new Dictionary<string, object>();
                foreach (DictionaryEntry entry in map)
                {
                    dictionary[entry.Key.ToString()] = Plain(entry.Value);
                }
                return dictionary;
            }
            if (value is IList list)
            {
                List<object> items = new List<object>();
                foreach (object item in list)
                {
                    items.Add(Plain(item));
                }
                return items;
            }
            return value;
        }
    }
}
