/*
 * Clicking plays the click sound, has GameController ask about rating and passes true to
 * ShowRateUs.
 */
using UnityEngine;

public class ButtonDealer : MonoBehaviour {

	public GameObject GameController;
	
	void OnMouseDown() {
		 
		GameController.GetComponent<GameController>().SOUNDS_Click.GetComponent<AudioSource>().Play();
		GameController.GetComponent<GameController>().Speak ("Would you like to rate us?");
		GameController.GetComponent<GameController>().ShowRateUs(true);
		
	}

}
