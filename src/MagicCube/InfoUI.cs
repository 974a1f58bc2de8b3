using System.Collections;
using UnityEngine;
using UnityEngine.UI;
namespace MagicCube
{
    /// <summary>
    /// A short message that hides itself; a new message restarts the wait.
    /// </summary>
    public class InfoUI : BaseUI
    {
        public Text msgLable;
        public float showTime = 1.5f;

        public void open(string msg)
        {
            open();
            msgLable.text = msg;
            StopAllCoroutines();
            StartCoroutine(hide());
        }

        private IEnumerator hide()
        {
            yield return new WaitForSeconds(showTime);
            close();
        }
    }
}
