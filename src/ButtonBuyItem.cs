/*
 * Clicking buys the gem item that BuyController currently holds, then refreshes the buy dialog.
 */
using UnityEngine;

public class ButtonBuyItem : MonoBehaviour {

	public GameObject BuyController;
	public GameObject BuyDialogParams;

	void OnMouseDown() {

		BuyController.GetComponent<BuyController>().CurrentItem.GetComponent<Button_Gem>().BuyItem(); // BuyItem
		BuyDialogParams.GetComponent<BuyDialogParams>().Refresh(); // refresh dialog

	}

    // enable Collider click issue
    void OnEnable()
    {
        // A BoxCollider2D must be on this object; each time the object is enabled it is turned off
        // and back on.
        gameObject.GetComponent<BoxCollider2D>().enabled = false;
        gameObject.GetComponent<BoxCollider2D>().enabled = true;
    }

}
