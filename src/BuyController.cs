/*
 * Holds the shop slot whose purchase dialog is open; Button_Gem sets it.
 */
using UnityEngine;

public class BuyController : MonoBehaviour
{
    public GameObject CurrentItem;
}
