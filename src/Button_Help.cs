/*
 * Opens and closes the help panel. Each action plays the click sound and toggles the gem screen
 * colliders, so objects behind the panel ignore clicks while it is open.
 */
using UnityEngine;

public class Button_Help : MonoBehaviour {

    public GameObject GameController;
    public GameObject HelpPanel;
    public GameObject CloseButton;
    
    void OnMouseDown()
    {
        ShowHelpDialog();
    }

    // Кнопка показать подсказку
    public void ShowHelpDialog()
    {
        GameController.GetComponent<GameController>().SOUNDS_Click.GetComponent<AudioSource>().Play();
        HelpPanel.SetActive(true);
        // CloseHelpDialog, called from Button_CloseHelp, turns these colliders back on.
        GameController.GetComponent<GameController>().EnableGemScreenColliders(false);
        CloseButton.SetActive(true);
    }

    // Кнопка закрыть подсказку
    public void CloseHelpDialog()
    {
        GameController.GetComponent<GameController>().SOUNDS_Click.GetComponent<AudioSource>().Play();
        HelpPanel.SetActive(false);
        GameController.GetComponent<GameController>().EnableGemScreenColliders(true);
        CloseButton.SetActive(false);
    }
}
