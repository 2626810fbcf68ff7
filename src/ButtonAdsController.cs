/*
 * Clicking shows a Unity ad when one is ready and sends the result to GameController; otherwise
 * GameController speaks a retry message.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class ButtonAdsController : MonoBehaviour {

	public GameObject GameController;

	void OnMouseDown() {
		
		if (Advertisement.IsReady()) { // play ads
			var options = new ShowOptions {resultCallback = HandleShowResult};
			Advertisement.Show(null, options);
						
		} else {
			
			GameController.GetComponent<GameController>().Speak("Please try a bit later. Ads is on the way!");

		}
		
	}

	private void HandleShowResult (ShowResult result)
	{
		
		// Only a Finished result counts as success; Skipped and Failed both go to AdsFailed.
		if (result == ShowResult.Finished) {
			
			GameController.GetComponent<GameController>().AdsSuccessful();
		} else {
			
			GameController.GetComponent<GameController>().AdsFailed();
		}
		
	}
	
}
