/*
 * Copies the text of another Text component onto this object's own Text on start and then every
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;
namespace MagicCube
{
	[RequireComponent(typeof(Text))]
	public class ConnectText:MonoBehaviour
	{
		public Text text;
		void Start()
		{
			GetComponent<Text>().text = text.text;
		}
		void Update()
		{
			GetComponent<Text>().text = text.text;
		}
	}
}
