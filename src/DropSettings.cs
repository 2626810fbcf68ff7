/*
 * Clicking erases every PlayerPrefs entry, including saved gem counts.
 */
using UnityEngine;

public class DropSettings : MonoBehaviour {

	void OnMouseDown()
    {
        PlayerPrefs.DeleteAll();
    }
}
