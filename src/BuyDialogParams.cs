/*
 * Whenever this component is enabled, it fills the dialog's name, richness, owned count and price
 * from BuyController's current item. Refresh runs the same fill again after a sale.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyDialogParams : MonoBehaviour
{
    public GameObject BuyController;

    public Text TEXT_Name;
    public Text TEXT_DescriptionParam;
    public Text TEXT_NumParam;
    public Text TEXT_PriceParam;

    // При включении отображаем параметры у текущего предмета
    void OnEnable () {
        // CurrentItem must be assigned before this component is enabled.
        Button_Gem item = BuyController.GetComponent<BuyController>().CurrentItem.GetComponent<Button_Gem>();
        TEXT_Name.text = item.GemName;
        TEXT_DescriptionParam.text = string.Empty + item.Richness;
        TEXT_NumParam.text = string.Empty + item.Amount;
        TEXT_PriceParam.text = string.Empty + item.Price;
    }

    public void Refresh()
    {
        OnEnable();
    }
}
