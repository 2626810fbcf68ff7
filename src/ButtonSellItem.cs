/*
 * Clicking sells one unit of BuyController's current item, then redraws the dialog so it shows the
 * new count.
 */
using UnityEngine;

public class ButtonSellItem : MonoBehaviour {

    public GameObject BuyController;
    public GameObject BuyDialogParams;

    void OnMouseDown()
    {
        BuyController.GetComponent<BuyController>().CurrentItem.GetComponent<Button_Gem>().SellItem();
        BuyDialogParams.GetComponent<BuyDialogParams>().Refresh();
    }
}
