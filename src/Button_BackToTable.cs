/*
 * Plays the shared click sound and moves the main camera 14 units along its own negative x axis.
 */
using UnityEngine;

public class Button_BackToTable : MonoBehaviour {

    public GameObject GameController;

    void OnMouseDown()
    {
        GameController.GetComponent<GameController>().SOUNDS_Click.GetComponent<AudioSource>().Play();
        Camera.main.transform.Translate(-14, 0, 0);
    }
}
