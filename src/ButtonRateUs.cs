/*
 * Clicking this object's collider opens a fixed store page URL.
 */
using UnityEngine;

public class ButtonRateUs : MonoBehaviour
{
    void OnMouseDown()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.garvodex.liveblackjack");
    }
}
