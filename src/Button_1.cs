/*
 * While the UI is not blocked, a click doubles the bets if a game is running and starts a new game
 * otherwise.
 */
using UnityEngine;

public class Button_1 : MonoBehaviour {

    private const int BET_TYPE1 = 0;
    private const int BET_TYPE2 = 1;
    private const int BET_TYPE3 = 2;

    public GameObject GameController;
  
    void OnMouseDown () 
    {
      // When the UI is blocked, the click is dropped and no message is sent.
      if (!GameController.GetComponent<GameController>().IsUIblocked()) 
      {
	    if (GameController.GetComponent<GameController>().IsGameGoing() ) 
	    {
            GameController.SendMessage("DoubleBets");
	    } else 
	    {
	      GameController.SendMessage("StartNewGame");
        }
      }
    }
}
