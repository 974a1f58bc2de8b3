using System.Collections;
using System.IO;
using MoreMountains.Tools;
using UnityEngine;

namespace MagicCube
{
    public class CaptureManager : PersistentSingleton<CaptureManager>
    {
        /// <summary>
        /// At the end of the frame reads rect of the screen, writes it to path as JPEG and shows
        /// it on the draw panel.
        /// </summary>
        public IEnumerator CaptureByRect(Rect rect, string path)
        {
            yield return new WaitForEndOfFrame();
            Texture2D tex = new Texture2D((int) rect.width, (int) rect.height);
            tex.ReadPixels(rect, 0, 0);
            tex.Apply();
            File.WriteAllBytes(path, tex.EncodeToJPG());
            PersistentSingleton<UIManager>.Instance.gachaUI.SetShareImg(tex);
        }
    }
}
