/*
 * Slides a sidebar out of view after a stretch without input near the left edge, and slides it
 * back when that edge is pressed. Update counts frames and restarts the count on each press, and
 * two coroutines move the local x position between fixed limits. They share isSidebarHiding, so
 * starting one direction makes a running loop in the other direction stop.
 */
using UnityEngine;

public class AutoHide : MonoBehaviour {
	private int sidebarcount;
	private bool isSidebarHiding;
	/// <summary>
	/// Local x limits: hidden at -1026, shown at -887, which is 139 units of travel.
	/// </summary>
	private float left = -1026.0f;
	private float right = -887.0f;
	
	public void Initialize() {
		try {
			if (Game.autohide == 0)
				Game.inputController.autoHide.enabled = false;
			else
				Game.inputController.autoHide.enabled = true;
			this.isSidebarHiding = false;
			this.sidebarcount = 1;
		} catch (System.Exception e) {
			PluginManager.handleException(e.StackTrace.ToString());
		}
	}

	void Update () {
		try {
			this.sidebarcount ++;
			if(Input.GetMouseButton(0)){
				// Presses in the leftmost eighth of the screen keep the bar visible by resetting
				// the count every frame they are held.
				if(Input.mousePosition.x < Screen.width/8){
					this.sidebarcount = 1;
					if(this.isSidebarHiding){
						StartCoroutine(ShowSideBar());
					}
				}
			}
			// The count restarts at 1, so hiding starts about 99 frames after the last edge press.
			if(this.sidebarcount % 100 == 0 && !this.isSidebarHiding){
				StartCoroutine(HideSideBar());
			}
		} catch (System.Exception e) {
			PluginManager.handleException(e.StackTrace.ToString());
		}
	}
	
	private System.Collections.IEnumerator HideSideBar () {
		this.isSidebarHiding = true;
		while(transform.localPosition.x > this.left && this.isSidebarHiding){
			// Moves by 200 times the fixed timestep once per rendered frame. With a 0.02 step that
			// is 4 units a frame, so the 139-unit trip takes about 35 frames whatever the frame
			// rate.
			this.transform.localPosition = new Vector3 (transform.localPosition.x - 200.0f * Time.fixedDeltaTime, transform.localPosition.y, transform.localPosition.z);
			yield return null;
		}
		yield return null;
	}
	
	private System.Collections.IEnumerator ShowSideBar () {
		this.isSidebarHiding = false;
		while(transform.localPosition.x < this.right && !this.isSidebarHiding){
			this.transform.localPosition = new Vector3 (transform.localPosition.x + 200.0f * Time.fixedDeltaTime, transform.localPosition.y, transform.localPosition.z);
			yield return null;
		}
		yield return null;
	}
}
