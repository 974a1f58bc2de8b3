using UnityEngine;

public class GachaCubeRotation : MonoBehaviour {

	public Vector3 speed = new Vector3(0,10,0);
	// Use this for initialization
	void Start () {
        
         iTween.ScaleTo(gameObject, Vector3.one, 1.0f);
		iTween.RotateBy(gameObject, speed, 1.0f);
	}
	
	// Update is called once per frame
	void Update () {
		transform.Rotate (speed * Time.deltaTime);
	}
}
