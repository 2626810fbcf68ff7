/*
 * Plays the click sound, then opens the leaderboard through the MultiplayerController singleton.
 */
using UnityEngine;

public class Button_Leaderboard : MonoBehaviour {

    public GameObject GameController;

    void OnMouseDown()
    {
        GameController.GetComponent<GameController>().SOUNDS_Click.GetComponent<AudioSource>().Play();
        MultiplayerController.Instance.ShowLeaderboard();
    }
}
