/*
 * Loads the named scene by calling Application.LoadLevel with the given string.
 */
using UnityEngine;

public class ChooseLevel : MonoBehaviour {
	public void ChangeToScene(string sceneToChangeTo) {
		Application.LoadLevel (sceneToChangeTo);
	}
}
