/*
 * Asks a question: open stores the text and both actions, and each button plays its sound, closes
 * the panel, then runs its action if one is set. Since the panel closes first, an action may open
 * this panel again and it stays open.
 */
using MoreMountains.Tools;
using UnityEngine.Events;
using UnityEngine.UI;
namespace MagicCube
{
    /// <summary>
    /// A question with ok and cancel; either button closes the panel, then calls its action.
    /// </summary>
    public class MessageUI : BaseUI
    {
        public Text msgLable;
        public Button okBtn;
        public Button cancelBtn;
        private UnityAction onOk;
        private UnityAction onCancel;

        void Start()
        {
            okBtn.onClick.AddListener(() => {
                PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
                close();
                if (onOk != null)
                    onOk();
            });
            cancelBtn.onClick.AddListener(() => {
                PersistentSingleton<CommonSound>.Instance.PlayUIBackSound();
                close();
                if (onCancel != null)
                    onCancel();
            });
        }

        public void open(string msg, UnityAction onOk, UnityAction onCancel = null)
        {
            open();
            msgLable.text = msg;
            // Each open replaces both actions; leaving onCancel out clears any earlier cancel
            // action.
            this.onOk = onOk;
            this.onCancel = onCancel;
        }
    }
}
