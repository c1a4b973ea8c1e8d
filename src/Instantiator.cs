/*
 * When it starts, creates two empty holder objects and instantiates the shared Common Essentials
 * prefab from Resources. It then detaches Canvas HUD to the scene root and instantiates the
 * essentials prefab named after MenuScript.loadedScene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class Instantiator: MonoBehaviour{
	IEnumerator Start(){
		GameObject temp = new GameObject("FetchedTrains");
		temp = new GameObject("FetchedEnvironment");
		temp = (GameObject)Instantiate (Resources.Load ("Common Essentials"));
		temp.name = "Common Essentials";
		GameObject.Find ("Canvas HUD").transform.parent = null;
		temp = (GameObject)Instantiate (Resources.Load ("Essentials"+MenuScript.loadedScene));
		temp.name = "Essentials " + MenuScript.loadedScene;
		yield return null;
	}

	void Update(){
		
	}
}
