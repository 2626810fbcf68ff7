/*
 * Clicking plays the click sound and has GameController say that tournaments are coming soon.
 */
using UnityEngine;

public class ButtonCup : MonoBehaviour {

	public GameObject GameController;
	
	void OnMouseDown() {
		 
		GameController.GetComponent<GameController>().SOUNDS_Click.GetComponent<AudioSource>().Play();
		GameController.GetComponent<GameController>().Speak ("Yes, online tournaments are coming soon!");
		
	}

}
