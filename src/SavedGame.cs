/*
 * Empty MonoBehaviour with no-op Start and Update.
 */
using UnityEngine;

public class SavedGame : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
