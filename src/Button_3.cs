/*
 * While the UI is not blocked, a click hits during a running game and starts a new game otherwise.
 */
using UnityEngine;

public class Button_3 : MonoBehaviour {
  
    public GameObject GameController;
  
    void OnMouseDown () 
    {
      if (!GameController.GetComponent<GameController>().IsUIblocked()) 
      {
        if (GameController.GetComponent<GameController>().IsGameGoing() )
        {
            GameController.SendMessage("HitButtonPressed");
        } else 
        {
          GameController.SendMessage("StartNewGame");
        }
      }
    }
}
