/*
 * Loads the Main scene in the background and holds its activation until two seconds have passed.
 */
using UnityEngine;
using System.Collections;

public class Logo_Controller : MonoBehaviour {

	private AsyncOperation _ao;

	void Awake() {
		
	}

	IEnumerator Start () {
		_ao = Application.LoadLevelAsync ("Main");
		_ao.allowSceneActivation = false;
		yield return new WaitForSeconds (2);
		_ao.allowSceneActivation = true;
	}
}
