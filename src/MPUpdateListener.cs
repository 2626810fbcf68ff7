/// <summary>
/// What MultiplayerController reports to the game; GameController implements it.
/// </summary>
public interface MPUpdateListener {

	void RefreshUsers();

}
