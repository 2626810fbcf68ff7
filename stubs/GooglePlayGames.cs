// Stand-in for the Google Play Games service (GooglePlayGames), which can't be had here: the local player
// is signed in at once, the best score reported to each leaderboard is kept and printed when shown, and
// DeliverInvitation (for the start program's `invite`) plays an invitation from named players, whose
// acceptance makes a room of them and the local player.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static PlayGamesPlatform Instance = new PlayGamesPlatform();
		public Dictionary<string, long> Scores = new Dictionary<string, long>();
		public RealTimeMultiplayerClient RealTime = new RealTimeMultiplayerClient();
		PlayGamesClientConfiguration configuration;
		bool authenticated;

		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			Instance.configuration = configuration;
		}

		public void Authenticate(Action<bool> callback, bool silent)
		{
			authenticated = true;
			callback(true);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (authenticated && (!Scores.ContainsKey(board) || Scores[board] < score)) Scores[board] = score;
			callback(authenticated);
		}

		public void ShowLeaderboardUI(string board)
		{
			Console.WriteLine("Leaderboard " + board + ": " + (Scores.ContainsKey(board) ? "1. " + RealTime.GetSelf().DisplayName + " " + Scores[board] : "no scores"));
		}

		// Not the service's: an invitation from these players arrives.
		public void DeliverInvitation(params string[] players)
		{
			string id = string.Join(",", players);
			RealTime.invited[id] = players;
			configuration.invitationDelegate(new Invitation(id), false);
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);

	public class PlayGamesClientConfiguration
	{
		internal InvitationReceivedDelegate invitationDelegate;

		public class Builder
		{
			PlayGamesClientConfiguration configuration = new PlayGamesClientConfiguration();

			public Builder WithInvitationDelegate(InvitationReceivedDelegate invitationDelegate)
			{
				configuration.invitationDelegate = invitationDelegate;
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return configuration;
			}
		}
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Participant
	{
		public string ParticipantId;
		public string DisplayName;
	}

	public class Invitation
	{
		public string InvitationId;

		public Invitation(string id)
		{
			InvitationId = id;
		}
	}

	public interface RealTimeMultiplayerListener
	{
		void OnRoomConnected(bool success);
	}

	public class RealTimeMultiplayerClient
	{
		internal Dictionary<string, string[]> invited = new Dictionary<string, string[]>();
		Participant self = new Participant { ParticipantId = "p_0", DisplayName = "You" };
		List<Participant> room = new List<Participant>();

		public void AcceptInvitation(string invitationId, RealTimeMultiplayerListener listener)
		{
			room = invited[invitationId].Select((n, i) => new Participant { ParticipantId = "p_" + (i + 1), DisplayName = n }).ToList();
			room.Add(self);
			listener.OnRoomConnected(true);
		}

		public List<Participant> GetConnectedParticipants()
		{
			return room.ToList();
		}

		public Participant GetSelf()
		{
			return self;
		}
	}
}
