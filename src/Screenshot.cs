/*
 * Saves a screenshot at four times screen resolution on each S key press, naming files "Image 0",
 * "Image 1" and so on.
 */
using UnityEngine;

public class Screenshot : MonoBehaviour {

	int i;
	void Start () {
	
	}
	
	void Update () {
		if(Input.GetKeyDown(KeyCode.S)) {
			Application.CaptureScreenshot("Image " + i, 4);
			i = i + 1;
		}
	}
}
