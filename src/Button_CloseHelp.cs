/*
 * Clicking closes the help panel through the linked Button_Help component.
 */
using UnityEngine;

public class Button_CloseHelp : MonoBehaviour
{
    public GameObject HelpActivator;

    void OnMouseDown()
    {
        HelpActivator.GetComponent<Button_Help>().CloseHelpDialog();
    }
}
