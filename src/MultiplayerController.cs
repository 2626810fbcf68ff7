/*
 * Wraps the Play Games platform behind one lazily created instance. Its constructor registers the
 * invitation handler before it initialises the platform, so Instance must be read before any
 * invitation can reach the game. Each invitation is accepted with this object as the room
 * listener, and a successful room connection is passed on as RefreshUsers.
 */
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;

/// <summary>
/// Talks to Google Play Games: silent sign-in, the richness leaderboard and the room of invited players.
/// </summary>
public class MultiplayerController : RealTimeMultiplayerListener {

	private const string LEADERBOARD_RICHNESS = "richness";

	private static MultiplayerController _instance = null;

	/// <summary>
	/// Must be set before a room connects, since OnRoomConnected calls it without a null check.
	/// </summary>
	public MPUpdateListener gameController;

	private MultiplayerController() {
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder ()
			.WithInvitationDelegate (OnInvitationReceived).Build ();
		PlayGamesPlatform.InitializeInstance (config);
	}

	public static MultiplayerController Instance {
		get {
			if (_instance == null) {
				_instance = new MultiplayerController ();
			}
			return _instance;
		}
	}

	public void TrySilentSignIn() {
		PlayGamesPlatform.Instance.Authenticate ((bool success) => {}, true);
	}

	/// <summary>
	/// Reports to the fixed richness board; the result passed to the callback is ignored.
	/// </summary>
	public void ReportScore(int score) {
		PlayGamesPlatform.Instance.ReportScore (score, LEADERBOARD_RICHNESS, (bool success) => {});
	}

	public void ShowLeaderboard() {
		PlayGamesPlatform.Instance.ShowLeaderboardUI (LEADERBOARD_RICHNESS);
	}

	public List<Participant> GetAllPlayerIDs() {
		return PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants ();
	}

	public string GetMyParticipantId() {
		return PlayGamesPlatform.Instance.RealTime.GetSelf ().ParticipantId;
	}

	// Every invitation is accepted as it arrives.
	private void OnInvitationReceived(Invitation invitation, bool shouldAutoAccept) {
		PlayGamesPlatform.Instance.RealTime.AcceptInvitation (invitation.InvitationId, this);
	}

	public void OnRoomConnected(bool success) {
		if (success) {
			gameController.RefreshUsers ();
		}
	}
}
