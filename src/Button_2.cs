/*
 * While the UI is not blocked, a click sends StandButtonPressed with false if a game is running
 * and starts a new game otherwise.
 */
using UnityEngine;

public class Button_2 : MonoBehaviour {

    private const int BET_TYPE1 = 0;
    private const int BET_TYPE2 = 1;
    private const int BET_TYPE3 = 2;

    public GameObject GameController;
  
    void OnMouseDown () 
    {
      if (!GameController.GetComponent<GameController>().IsUIblocked()) 
      {
      	if (GameController.GetComponent<GameController>().IsGameGoing() ) 
      	{
            GameController.SendMessage("StandButtonPressed", false);
        } else 
        {
          GameController.SendMessage("StartNewGame");
        }
      }
    }
}
