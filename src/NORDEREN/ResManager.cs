/*
 * Loads prefabs from Resources by path and instantiates them. Load does this at once. LoadAsync
 * does it over several frames in a coroutine run by this persistent singleton, then passes the new
 * object and the caller's param to a callback.
 */
using System.Collections;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Events;

namespace NORDEREN
{
    public class ResLoadQuest
    {
    }

    public class ResManager : PersistentSingleton<ResManager>
    {
        public void LoadAsync(string name, UnityAction<GameObject, object> onLoaded, object param)
        {
            StartCoroutine(loadAsyncIme(name, onLoaded, param));
        }

        private IEnumerator loadAsyncIme(string name, UnityAction<GameObject, object> onLoaded, object param)
        {
            ResourceRequest request = Resources.LoadAsync(name);

            while (!request.isDone)
            {
                // Waits one frame between checks until the request finishes.
                yield return false;
            }
            // A missing asset ends the coroutine after logging, so onLoaded is never called and
            // the caller gets no failure notice.
            if (request.asset == null)
            {
                Debug.LogError("ResManager LoadAsync Error:" + name);
                yield break;
            }

            // as gives null when the asset is not a GameObject, and onLoaded still receives that
            // null.
            GameObject obj = Instantiate(request.asset) as GameObject;
            onLoaded(obj, param);
            yield return true;
        }

        public GameObject Load(string name)
        {
            var res = Resources.Load(name);
            if (res == null)
            {
                Debug.LogError("ResManager Load Error:" + name);
                return null;
            }

            return Instantiate(res) as GameObject;
        }
    }
}
