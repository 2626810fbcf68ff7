/*
 * Clicking calls SetNextBetAmount by name on the GameController object, and does nothing while its
 * UI is blocked.
 */
using UnityEngine;

public class ButtonBetController : MonoBehaviour {

	public GameObject GameController;
	
	void Start () {
	
	}
	
	void Update () {}
	
	void OnMouseDown() {
		
		if ( GameController.GetComponent<GameController>().IsUIblocked() ) return;
			
		GameController.SendMessage( "SetNextBetAmount" );
		
	
	}

}
