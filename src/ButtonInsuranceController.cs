using UnityEngine;

public class ButtonInsuranceController : MonoBehaviour
{
    public GameObject GameController;

    void OnMouseDown()
    {
        if (!GameController.GetComponent<GameController>().IsUIblocked() && GameController.GetComponent<GameController>().IsGameGoing())
        {
            GameController.SendMessage("BuyInsurance");
        }
    }

    // Use this for initialization
    void Start()
    {
  
    }
  
    // Update is called once per frame
    void Update()
    {

    }
}
