/*
 * Clicking hides the buy dialog through the gem item that BuyController currently holds.
 */
using UnityEngine;

public class ButtonCloseBuyDialog : MonoBehaviour {

	public GameObject BuyController;
	
	void OnMouseDown() {
		
		BuyController.GetComponent<BuyController>().CurrentItem.GetComponent<Button_Gem>().HideBuyDialog(); // close buy dialog
		
	}

    // enable Collider click issue
    void OnEnable()
    {
        // Turns the BoxCollider2D off and back on each time the object is enabled.
        gameObject.GetComponent<BoxCollider2D>().enabled = false;
        gameObject.GetComponent<BoxCollider2D>().enabled = true;
    }

}
