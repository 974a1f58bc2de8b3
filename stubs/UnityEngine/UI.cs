// Stand-in for UnityEngine.UI (Button, Text, Image, RawImage): they keep their state; nothing is drawn.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : MonoBehaviour
    {
        public float fillAmount = 1;
    }

    public class RawImage : MonoBehaviour
    {
        public Texture texture;
    }
}
