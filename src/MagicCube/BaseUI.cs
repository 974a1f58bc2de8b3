/*
 * Base for UI panels: open and close only toggle the GameObject's active state.
 */
using UnityEngine;
namespace MagicCube
{
	public class BaseUI : MonoBehaviour
	{

		public UI_Type uiType;
		public void open()
		{
			gameObject.SetActive(true);
		}
		public void close()
		{
			gameObject.SetActive(false);
		}
	}
}
