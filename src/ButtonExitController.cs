/*
 * Clicking plays the click sound and moves the main camera 14 units along its local x axis.
 */
using UnityEngine;

public class ButtonExitController : MonoBehaviour {

	public GameObject GameController;

	void OnMouseDown() {

		GameController.GetComponent<GameController>().SOUNDS_Click.GetComponent<AudioSource>().Play();
		Camera.main.transform.Translate( 14f, 0f, 0f ); // pan camera
	}

}
