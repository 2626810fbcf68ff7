/*
 * Runs a single-player blackjack table in Unity: each round it deals from a fresh 52-card deck,
 * scores the hands, pays the bets and drives the table's sprites, texts and sounds. A round starts
 * in StartNewGame and deals in the MakeInitialHit coroutine. The hit, double and stand handlers
 * follow, and OpenCards plays the dealer's hand and passes the outcome to PlayerWin, PlayerLose or
 * Draw. All chip changes go through SetBalance, which saves the balance to PlayerPrefs and
 * recomputes richness, a score that is stored and reported through MultiplayerController when it
 * sets a new record. The isGameGoing flag separates betting from play and decides whether the
 * dealer's covered card is counted, while four animation flags feed IsUIblocked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine.Advertisements;

/// <summary>
/// Is assigned to MultiplayerController.Instance.gameController in Start, before the silent sign-in
/// is attempted.
/// </summary>
public class GameController : MonoBehaviour,  MPUpdateListener {

	/// <summary>
	/// Bet tier ids, used as indexes into BetValues and BetSmallSprites; BET_1 is the whole balance
	/// and BET_5 the smallest share.
	/// </summary>
	private const int BET_1 = 0;  
	private const int BET_2 = 1;
	private const int BET_3 = 2;
	private const int BET_4 = 3;
	private const int BET_5 = 4;
	private const int MAX_CARDS = 52;
	private const int MAX_CARD_INDEX = 51;
	private const int MAX_USERS = 4;

	/// <summary>
	/// ShowWinLoseBanner gives the draw sprite to any value other than WIN or LOSE.
	/// </summary>
	private const int WLD_BANNER_WIN = 0;		//cell number from WinLoseDraw file
	private const int WLD_BANNER_LOSE = 1;
	private const int WLD_BANNER_DRAW = 3;

	/// <summary>
	/// Outcome reasons passed to PlayerWin, PlayerLose and Draw, which pick their speech, banner
	/// and insurance handling from them; a reason none of them matches falls to the last else
	/// branch.
	/// </summary>
	private const int PLAYER_MORE = 0;
	private const int DEALER_MORE = 1;
	private const int DEALER_BLACKJACK = 2;
	private const int PLAYER_BLACKJACK = 3;
	private const int DEALER_BUST = 4;
	private const int PLAYER_BUST = 5;
	private const int PUSH_REGULAR = 6;
	private const int PUSH_BLACKJACK = 7;

	/// <summary>
	/// Wait before each dealt card appears; while it runs, the matching card-animating flag keeps
	/// IsUIblocked true.
	/// </summary>
	private const float CARD_ANIMATION_DELAY = 0.4f;

	//Animate Chips
	private const int AC_DEALER_TAKES = 0;
	private const int AC_PLAYER_TAKES = 1;
	private const int AC_BOTH_TAKES = 2;
	//Animate Insurance
	private const int AI_TO_DEALER = 0;
	private const int AI_TO_PLAYER = 1;

	private const int BET_AMOUNTS_SIZE = 5;

	public int Level;
	public Text TEXT_Level;
	public Text TEXT_LevelProgress;
	/// <summary>
	/// Points toward the next level, reset to 0 whenever Level rises and stored under the progress
	/// key.
	/// </summary>
	private int PlayerProgress;
	/// <summary>
	/// Balance plus the gem values in GemValuesReport slots 1 to 8, recomputed on every SetBalance.
	/// </summary>
	private int Richness;
	public Text TEXT_RuichnessButton;

	public GameObject SOUNDS_CardDealing;
	public GameObject SOUNDS_Chip;
	public GameObject SOUNDS_CoinsAdd;
	public GameObject SOUNDS_Lose;
	public GameObject SOUNDS_Blackjack;
	public GameObject SOUNDS_Click;
	public GameObject SOUNDS_NewGem;

	public GameObject BalanceAvatar;
	public Text TEXT_Balance;
	public Text TEXT_BalanceButton;
	public Text TEXT_EarnChipsAds;
	/// <summary>
	/// Changed only through SetBalance, which also saves it.
	/// </summary>
	public int Balance;

	public Sprite[] CardSprites;
	public int [] CardValues;
	public Sprite CardCover;
	public GameObject PREFAB_Card;

	public GameObject RulesBanner;
	public GameObject WinLoseBanner;
	public GameObject RateUsButton;
	public Sprite WinSprite;
	public Sprite LoseSprite;
	public Sprite DrawSprite;

	public Text TEXT_DealerPoints;
	public Text TEXT_PlayerPoints;

	public GameObject DealerAvatar;
	public GameObject SpeechBaloon;
	public Text TEXT_Speech;

	public GameObject Button1;
	public GameObject Button2;
	public GameObject Button3;
	public GameObject InsuranceButton;
	public Sprite DisabledDoubleSprite;
	public Sprite[] ButtonSprites;
	public Sprite[] ButtonSprites_Bet;
	public Sprite[] BetSmallSprites;

	public GameObject PlayerBet;
	public GameObject PlayerBetDouble;
	public GameObject PlayerInsurance;

	public GameObject BetAmountButton;
	public Text TEXT_BetAmount;
	public GameObject PlayerBlackjackBanner;
	public GameObject DealerBlackjackBanner;

	public GameObject AdsButton;
	
	/// <summary>
	/// Set by DoubleBets and cleared by ClearBets; the payout methods use it to scale the stake
	/// they return.
	/// </summary>
	bool isDouble;
	int PlayerPoints;
	int DealerPoints;
	bool isInsuranced;
	/// <summary>
	/// Half the current bet rounded up, fixed when the offer is shown and used both for the charge
	/// and for any threefold return.
	/// </summary>
	int InsuranceValue;
	/// <summary>
	/// True from StartNewGame until OpenCards or a result method clears it. While it is true, the
	/// dealer's first card is left out of DealerPoints, and OpenCards checks and clears it, so it
	/// runs its body once per round.
	/// </summary>
	bool isGameGoing;
	bool isBetAnimating;
	bool isInsAnimating;

	bool isDealerCardAnimating;
	bool isPlayerCardAnimating;

	/// <summary>
	/// Marks the cards dealt this round so GetFreeCard never repeats one; StartNewGame resets it to
	/// all false.
	/// </summary>
	private bool[] isCardUsed = new bool[MAX_CARDS];
	private List<Card> DealerCards = new List<Card>();
	private List<Card> PlayerCards = new List<Card>();

	/// <summary>
	/// Percent of the rounded balance for each tier; entry 0 is never read, since BET_1 is set to
	/// the whole balance.
	/// </summary>
	private int[] BetAmountsProportions = new int [] {100, 50, 30, 15, 5};

	private int[] BetValues = new int[BET_AMOUNTS_SIZE];

	/// <summary>
	/// Chosen tier. Payouts read BetValues at this id when the round ends, so the stake deducted
	/// and the stake paid match only while BetValues and this id stay unchanged during the round.
	/// </summary>
	private int CurrentBet_id = BET_5;

	private int WinsCounter;
	private int GamesPlayed;

	public Sprite[] BetAmountButtonSprites;

	/// <summary>
	/// Only slots 1 to 8 are read, both here and in GemValuesReport.
	/// </summary>
	public GameObject[] GemsItems = new GameObject[10];
	public int[] GemValuesReport = new int[10];
	private int RichnessRecord;

	public GameObject ButtonBack;
	public GameObject ButtonBalance;
	public GameObject ButtonReachness;
	public GameObject ButtonTop;

	public Text[] TEXT_Users = new Text[MAX_USERS];
	public Text[] TEXT_User_Points = new Text[MAX_USERS];

	public bool IsGameGoing() {
		return isGameGoing;
	}

	/// <summary>
	/// True while any chip, insurance or card animation coroutine runs; each one sets its flag on
	/// entry and clears it when it finishes.
	/// </summary>
	public bool IsUIblocked() {
		if (isBetAnimating || isInsAnimating || isDealerCardAnimating || isPlayerCardAnimating) {
			return true;
		} else {
			return false;
		}
	}

	private void InitUsers() {
		for (int i=0; i<MAX_USERS; i++) {
			TEXT_Users[i].text = string.Empty;
			TEXT_User_Points[i].text = string.Empty;
		}
	}


	/// <summary>
	/// The order matters. LoadRecord comes before LoadBalance because SetBalance ends in
	/// SaveRecord, which would otherwise compare against a zero record and overwrite the stored
	/// one. SetMinimalBetAmount follows LoadBalance because the bet tiers are derived from Balance.
	/// </summary>
	void Start() {

		MultiplayerController.Instance.gameController = this;
		MultiplayerController.Instance.TrySilentSignIn ();

		Advertisement.Initialize ("YOUR_UNITY_ADS_GAME_ID", false);

		InitUsers ();
		HideWinLoseBanner ();	
		HideInsurance ();
		HideBlackjacks ();
		ClearBets ();
		SetButtonsForBetting ();
		Speak ("Welcome! Play, win, collect and challenge your friends!");
		LoadRecord ();
		LoadBalance ();
		LoadPlayerProgress ();
		SetMinimalBetAmount ();
		EnableBetAmountButton (true);
		CheckIfNeedsAds ();

	}

	/// <summary>
	/// Credits 100 chips and rebuilds the bet tiers for the new balance. Resetting GamesPlayed lets
	/// CheckIfNeedsAds hide the button once the balance is above 20.
	/// </summary>
	public void AdsSuccessful() {
		SetBalance(100);	//add 100 chips as award
		SetMinimalBetAmount();
		SOUNDS_CoinsAdd.GetComponent<AudioSource>().Play ();
		EnableBetAmountButton(true);
		GamesPlayed = 0;
		CheckIfNeedsAds ();
		Speak ("Thanks for watching Ads. You've got free chips!");
	}

	public void AdsFailed() {
		Speak ("To get free chips please watch Ads until the end");
	}

	private void ShowAdsButton(bool isShown) {
		if (isShown) {
			AdsButton.SetActive(true);
			TEXT_EarnChipsAds.enabled = true;
		} else {
			AdsButton.SetActive(false);
			TEXT_EarnChipsAds.enabled = false;
		}
	}

	public void ShowRateUs(bool mode) {
		RateUsButton.SetActive (mode);
	}

	/// <summary>
	/// RulesBanner and WinLoseBanner alternate: each is shown when the other is hidden.
	/// </summary>
	void HideWinLoseBanner() {	
		WinLoseBanner.SetActive (false);
		RulesBanner.GetComponent<SpriteRenderer>().enabled = true;
		ShowRateUs (false);
	}

	/// <summary>
	/// Every sixth win shows the Rate Us button, because the counter passes 5 on the sixth call and
	/// is then reset to 0. Speak and ShutUp hide that button, so callers speak before they show the
	/// banner, as PlayerWin does.
	/// </summary>
	void ShowWinLoseBanner(int mode) {
		if (mode == WLD_BANNER_WIN) {
			WinLoseBanner.GetComponent<SpriteRenderer>().sprite = WinSprite;
			//show rate us after every few wins
			WinsCounter++;
			if (WinsCounter > 5) {
				ShowRateUs(true);
				WinsCounter = 0;
			}
	
		} else if (mode == WLD_BANNER_LOSE) {
			WinLoseBanner.GetComponent<SpriteRenderer>().sprite = LoseSprite;
		} else {
			WinLoseBanner.GetComponent<SpriteRenderer>().sprite = DrawSprite;
		}
		RulesBanner.GetComponent<SpriteRenderer>().enabled = false;
		WinLoseBanner.SetActive (true);

		ShowUsersBonus();

	}


	/// <summary>
	/// Toggles both the sprite and the collider, so a disabled double cannot be tapped; the stand
	/// and hit helpers below change only the sprite.
	/// </summary>
	void DoubleButtonEnabled(bool isEnabled) {
		if (isEnabled) {
			Button1.GetComponent<SpriteRenderer>().sprite = ButtonSprites[0];
		} else {
			Button1.GetComponent<SpriteRenderer>().sprite = DisabledDoubleSprite;
		}
		Button1.GetComponent<BoxCollider2D>().enabled = isEnabled;
	}

	void StandButtonEnabled(bool isEnabled) {
		if (isEnabled) {
			Button2.GetComponent<SpriteRenderer>().sprite = ButtonSprites[1];
		} else {
			Button2.GetComponent<SpriteRenderer>().sprite = ButtonSprites_Bet[1];
		}
	}

	void HitButtonEnabled(bool isEnabled) {
		if (isEnabled) {
			Button3.GetComponent<SpriteRenderer>().sprite = ButtonSprites[2];
		} else {
			Button3.GetComponent<SpriteRenderer>().sprite = ButtonSprites_Bet[2];
		}
	}



	/// <summary>
	/// DoubleButtonEnabled(true) turns Button1's collider back on, and the betting image then
	/// replaces its sprite, so between rounds Button1 stays tappable with the bet look. If the
	/// chosen tier now costs more than the balance, the smallest tier is picked again.
	/// </summary>
	void SetButtonsForBetting() {
		DoubleButtonEnabled (true);
		Button1.GetComponent<SpriteRenderer>().sprite = ButtonSprites_Bet[0];  
		HitButtonEnabled (false);
		StandButtonEnabled (false);
		if (Balance < BetValues[CurrentBet_id] ) {
			SetMinimalBetAmount();
		}
		EnableBetAmountButton (true);
	} 
		
	void SetButtonsForPlay() {
		DoubleButtonEnabled (true);
		Button1.GetComponent<SpriteRenderer>().sprite = ButtonSprites[0];    
		HitButtonEnabled (true);
		StandButtonEnabled (true);
		EnableBetAmountButton (false);
	} 

	public void Speak(string msg) {
		SpeechBaloon.GetComponent<SpriteRenderer>().enabled = true;
		TEXT_Speech.enabled = true;
		TEXT_Speech.text = msg;
		ShowRateUs (false);
	}

	void ShutUp() {
		SpeechBaloon.GetComponent<SpriteRenderer>().enabled = false;
		TEXT_Speech.enabled = false;
		ShowRateUs (false);
	}

	/// <summary>
	/// Zeroes both totals and clears the double and insurance flags along with their sprites.
	/// </summary>
	void ClearBets() {
		ClearPoints();
		PlayerBet.GetComponent<SpriteRenderer>().enabled = false;
		PlayerBetDouble.GetComponent<SpriteRenderer>().enabled = false;
		isDouble = false;
		isInsuranced = false;
		PlayerInsurance.GetComponent<SpriteRenderer>().enabled = false;
	}

	/// <summary>
	/// Deducts the chosen tier from the balance. If what is left cannot pay the same amount again,
	/// doubling is disabled: a bet of 30 from a balance of 50 leaves 20, so the double button goes
	/// off.
	/// </summary>
	void SetBets() {
		PlayerBet.GetComponent<SpriteRenderer>().sprite = BetSmallSprites[CurrentBet_id];
		PlayerBet.GetComponent<SpriteRenderer>().enabled = true;
		SetBalance (-BetValues[CurrentBet_id]);

		if (Balance < BetValues [CurrentBet_id]) {
			DoubleButtonEnabled (false);
		}
	}

	/// <summary>
	/// Does nothing when the balance is below the bet. Otherwise it charges a second stake equal to
	/// the first, shows twice the bet and deals exactly one card with isDouble true, which makes
	/// GetNewPlayerCard open the cards.
	/// </summary>
	void DoubleBets() {
		if (Balance >= BetValues [CurrentBet_id]) {
			HideInsurance ();
			isDouble = true;
			PlayerBetDouble.GetComponent<SpriteRenderer> ().sprite = BetSmallSprites [CurrentBet_id];
			PlayerBetDouble.GetComponent<SpriteRenderer> ().enabled = true;
			SetBalance (-BetValues [CurrentBet_id]);
			PrintDoubleBetAmount ();
			StartCoroutine (GetNewPlayerCard (true));
		}
	}

	/// <summary>
	/// Takes a signed delta. Each call saves the balance, refreshes both balance texts and
	/// recomputes richness, which may store and report a new record.
	/// </summary>
	public void SetBalance(int delta) {
		Balance += delta;
		SaveBalance ();
		TEXT_Balance.text = string.Empty + Balance;
		TEXT_BalanceButton.text = string.Empty + Balance;
		CalcRichness ();
	}


	/// <summary>
	/// ClearBets runs before SetBets, so the new stake sprite is not hidden again. SetBets runs
	/// after SetButtonsForPlay, so its double-button disable is not undone. isGameGoing is set
	/// before dealing, so the dealer's covered card stays out of DealerPoints.
	/// </summary>
	void StartNewGame() {
		if (Balance > 0) {
			HideWinLoseBanner ();
			HideInsurance();
			HideBlackjacks ();
			ClearBets ();
			SetButtonsForPlay ();
			ShutUp ();
			SetBets ();
			isGameGoing = true;
			isInsuranced = false;	
			for (int i = 0; i < MAX_CARDS; i++) {
				isCardUsed [i] = false;
			}
			ClearCards (PlayerCards);
			ClearCards (DealerCards);
			StartCoroutine (MakeInitialHit ());
			GamesPlayed++;
		} else {
			SOUNDS_Click.GetComponent<AudioSource>().Play (); 
			Speak ("You have no chips. Watch a short video now and get FREE chips!");
		}
	}


	/// <summary>
	/// Deals dealer, dealer, player, player, waiting for each card in turn; the first dealer card
	/// is covered right after it appears. A player blackjack settles the round at once; otherwise
	/// insurance is offered when the dealer's face-up card has value 11.
	/// </summary>
	IEnumerator MakeInitialHit() {
		yield return StartCoroutine( GetNewDealerCard ());	
		ShowFirstCard (false);
		yield return StartCoroutine (GetNewDealerCard ());
		yield return StartCoroutine( GetNewPlayerCard (false));
		yield return StartCoroutine (GetNewPlayerCard (false));	
		if (ThisIsBlackjack (PlayerCards)) {
			StartCoroutine( OpenCards (true));		//open cards if player has blackjack
		} else {
			if (ThisIsDealerAce () ) {
				ShowInsurance ();
			} 
		}
	}

	void ShowInsurance() {
		// An odd bet rounds up: a bet of 15 gives insurance 8.
		InsuranceValue = Mathf.CeilToInt (BetValues [CurrentBet_id] / 2f);
		// No offer is made when the balance cannot pay it, so isInsuranced stays false.
		if (Balance >= InsuranceValue) {
			InsuranceButton.GetComponent<SpriteRenderer>().enabled = true;
			InsuranceButton.GetComponent<BoxCollider2D>().enabled = true;
			Speak ("Want to buy insurance for the half of your bet?");
		}
	}

	void HideInsurance() {
		InsuranceButton.GetComponent<SpriteRenderer>().enabled = false;
		InsuranceButton.GetComponent<BoxCollider2D>().enabled = false;
		ShutUp ();
	}

	/// <summary>
	/// Buying insurance also turns doubling off for the rest of the round.
	/// </summary>
	void BuyInsurance() {
		isInsuranced = true;
		SOUNDS_Chip.GetComponent<AudioSource>().Play ();
		SetBalance (-InsuranceValue);
		PlayerInsurance.GetComponent<SpriteRenderer>().enabled = true;
		HideInsurance ();
		DoubleButtonEnabled (false);
	}

	/// <summary>
	/// DealerCards[1] is the face-up card; index 0 is the covered one.
	/// </summary>
	bool ThisIsDealerAce() {
		if ( (DealerCards.Count == 2) &&  (CardValues [DealerCards [1].index] == 11) ) {
			return true;
		} else {
			return false;
		}
	}


	/// <summary>
	/// Needs exactly two cards: ace plus king counts, but 21 reached with three cards does not.
	/// </summary>
	bool ThisIsBlackjack(List<Card> cards) {
		int points = CalcPoints (cards, true);

		if ( (cards.Count == 2) && (points == 21) ) {
			return true;	
		} else {
			return false;
		}
	}

	/// <summary>
	/// Swaps only the sprite, so the card keeps its place and sorting order.
	/// </summary>
	void ShowFirstCard(bool Visible) {
		if (Visible) {	
			DealerCards [0].obj.GetComponent<SpriteRenderer>().sprite = CardSprites [DealerCards [0].index];
		} else {
			DealerCards [0].obj.GetComponent<SpriteRenderer>().sprite = CardCover;
		}

	}

	/// <summary>
	/// index selects the entry in CardSprites and CardValues, from 0 to 51; obj is the spawned
	/// sprite, destroyed by ClearCards.
	/// </summary>
	class Card {
		public int index;
		public GameObject obj;
	}


	/// <summary>
	/// Destroys the scene objects first, because clearing the list alone would leave the card
	/// sprites on the table.
	/// </summary>
	void ClearCards(List<Card> cards) {
		foreach (Card item in cards) {
			Destroy (item.obj);
		}
		cards.Clear ();
	}


	void PrintPlayerPoints() {
		TEXT_PlayerPoints.text = string.Empty + PlayerPoints;
	}

	void PrintDealerPoints() {
		TEXT_DealerPoints.text = string.Empty + DealerPoints;
	}

	void ClearPoints() {
		PlayerPoints = 0;
		DealerPoints = 0;
		TEXT_DealerPoints.text = string.Empty;
		TEXT_PlayerPoints.text = string.Empty;
	}

	void ShowPlayerBlackjack() {
		PlayerBlackjackBanner.GetComponent<SpriteRenderer>().enabled = true;
	}

	void ShowDealerBlackjack() {
		DealerBlackjackBanner.GetComponent<SpriteRenderer>().enabled = true;
	}

	void HideBlackjacks() {
		PlayerBlackjackBanner.GetComponent<SpriteRenderer>().enabled = false;
		DealerBlackjackBanner.GetComponent<SpriteRenderer>().enabled = false;
	}

	/// <summary>
	/// Shows the button when the balance is 20 or less, or after more than 10 rounds since the last
	/// rewarded ad; only AdsSuccessful resets GamesPlayed.
	/// </summary>
	public void CheckIfNeedsAds() {
		if ( (Balance<=20) || (GamesPlayed > 10) ) {
			ShowAdsButton(true);
		} else {
			ShowAdsButton(false);
		}
	}

	/// <summary>
	/// Also reached straight from GetNewPlayerCard on a bust, before OpenCards has run, so it
	/// reveals the dealer's first card and recounts DealerPoints itself. The stake was already
	/// deducted, so only insurance changes the balance here: it returns three times its cost when
	/// the dealer holds a blackjack and is lost otherwise.
	/// </summary>
	void PlayerLose(int reason) {
		isGameGoing = false;
		ShowFirstCard(true);

		DealerPoints = CalcPoints (DealerCards, true);
		PrintDealerPoints ();
		SOUNDS_Lose.GetComponent<AudioSource>().Play ();
		StartCoroutine (AnimateChips (AC_DEALER_TAKES));

		if (reason == DEALER_BLACKJACK) {
			ShowDealerBlackjack ();
			Speak ("I've got a blackjack and win. Make next bet, please.");
			if (isInsuranced) {
				// Insurance pays 2 to 1: the cost back plus twice the cost, so an insurance of 5
				// returns 15.
				SetBalance (InsuranceValue * 3);
				StartCoroutine (AnimateInsurance (AI_TO_PLAYER));
			}
		} else if (reason == PLAYER_BUST) {
			Speak ("You have a total over 21 and lose. Make next bet, please.");
			if (ThisIsBlackjack (DealerCards)) {
				ShowDealerBlackjack ();
				if (isInsuranced) {
					SetBalance (InsuranceValue * 3);
					StartCoroutine (AnimateInsurance (AI_TO_PLAYER));
				}
			} else {
				if (isInsuranced) {
					StartCoroutine (AnimateInsurance (AI_TO_DEALER));
				}
			}
		} else if (reason == DEALER_MORE) {
			Speak ("You've got less points than me and lose. Make next bet, please.");
			if (isInsuranced) {
				StartCoroutine (AnimateInsurance (AI_TO_DEALER));
			}
		} else {
			Speak ("Make next bet, please.");
			if (isInsuranced) {
				StartCoroutine (AnimateInsurance (AI_TO_DEALER));
			}
		}
		ShowWinLoseBanner (WLD_BANNER_LOSE);
		SetButtonsForBetting ();
		CheckIfNeedsAds();
	}

	void PlayerWin(int reason) {
		isGameGoing = false;
		ShowFirstCard (true);

		DealerPoints = CalcPoints (DealerCards, true);
		PrintDealerPoints ();
		StartCoroutine (AnimateChips (AC_PLAYER_TAKES));

		if (reason == PLAYER_BLACKJACK) {
			SOUNDS_Blackjack.GetComponent<AudioSource>().Play ();
			ShowPlayerBlackjack ();
			Speak ("You've got a blackjack and win. Perfect hand!");
		} else if (reason == DEALER_BUST) {
			SOUNDS_CoinsAdd.GetComponent<AudioSource>().Play ();
			Speak ("I've got a total over 21 and lose. Your are lucky!");
		} else if (reason == PLAYER_MORE) {
			SOUNDS_CoinsAdd.GetComponent<AudioSource>().Play ();
			Speak ("You've got more points than me and win. Good hand!");
		} else { 
			SOUNDS_CoinsAdd.GetComponent<AudioSource>().Play ();
			Speak ("Congratulations! Make your next bet.");
		}

		// Every win reason comes from OpenCards after the dealer's blackjack is ruled out, so
		// insurance is always lost here.
		if (isInsuranced) {
			StartCoroutine (AnimateInsurance (AI_TO_DEALER));
		}
		// Payouts include the returned stake. A bet of 10 pays 20 on a win, 40 when doubled, and
		// 25 on a blackjack (3 to 2).
		if (reason == PLAYER_BLACKJACK) {
			if (isDouble) {
				SetBalance (3 * BetValues[CurrentBet_id]);
			} else {
				SetBalance (Mathf.CeilToInt (2.5f * BetValues[CurrentBet_id]));
			}
		} else {
			if (isDouble) {
				SetBalance (4 * BetValues[CurrentBet_id]);
			} else {
				SetBalance (2 * BetValues[CurrentBet_id]);
			}
		}
		// A win adds 3 progress points, a draw adds 1 and a loss adds none.
		AddProgress (3);	
		ShowWinLoseBanner (WLD_BANNER_WIN);
		SetButtonsForBetting();
		CheckIfNeedsAds();
	}


	/// <summary>
	/// Only reached from OpenCards, which has already revealed the dealer's card. The stake comes
	/// back unchanged, twice over when doubled; insurance returns three times its cost only on a
	/// double blackjack.
	/// </summary>
	void Draw(int reason) {
		isGameGoing = false;
		StartCoroutine (AnimateChips (AC_BOTH_TAKES));

		if (reason == PUSH_BLACKJACK) {
			SOUNDS_Blackjack.GetComponent<AudioSource>().Play ();
			ShowDealerBlackjack ();
			ShowPlayerBlackjack ();
			Speak ("Double blackjack, perfect hands!");
			if (isInsuranced) {
				SetBalance (InsuranceValue*3);
				StartCoroutine (AnimateInsurance (AI_TO_PLAYER));
			}
		} else {		//PUSH_REGULAR
			SOUNDS_CoinsAdd.GetComponent<AudioSource>().Play ();
			Speak ("Equal points. Let's try again, make your next bet.");
			if (isInsuranced) {
				StartCoroutine (AnimateInsurance (AI_TO_DEALER));
			}
		}

		if (isDouble) {
			SetBalance (2 * BetValues[CurrentBet_id]);
		} else {
			SetBalance (BetValues[CurrentBet_id]);
		}
		AddProgress (1);	
		SetButtonsForBetting();
		ShowWinLoseBanner (WLD_BANNER_DRAW);
		CheckIfNeedsAds();
	}


	/// <summary>
	/// The isDouble parameter hides the field of the same name. Hiding insurance here means it can
	/// only be bought before the first hit or double, and doubling is disabled when a third card is
	/// about to arrive. A bust ends the round; a double, or 21 reached with three or more cards,
	/// stands automatically.
	/// </summary>
	IEnumerator GetNewPlayerCard(bool isDouble) {
		isPlayerCardAnimating = true;
		HideInsurance ();
		if (PlayerCards.Count == 2) {
			DoubleButtonEnabled (false);
		}
		SOUNDS_CardDealing.GetComponent<AudioSource>().Play ();
		yield return new WaitForSeconds (CARD_ANIMATION_DELAY);
		GetNewCard (PlayerCards);
		SortCards (PlayerCards, -2.9f);	
		PlayerPoints = CalcPoints (PlayerCards, true);
		PrintPlayerPoints ();

		if (PlayerPoints > 21) {
			PlayerLose (PLAYER_BUST);
		} else if (isDouble || ( (PlayerPoints == 21) && (PlayerCards.Count > 2) ) ) {	
			StartCoroutine (OpenCards (false));
		}
		isPlayerCardAnimating = false;
	}


	/// <summary>
	/// While isGameGoing is true, the first card is left out of the shown total. OpenCards clears
	/// the flag before the dealer draws, so those later totals include the covered card.
	/// </summary>
	IEnumerator GetNewDealerCard() {
		isDealerCardAnimating = true;
		SOUNDS_CardDealing.GetComponent<AudioSource>().Play ();
		yield return new  WaitForSeconds (CARD_ANIMATION_DELAY);
		GetNewCard (DealerCards);
		SortCards (DealerCards, 3.9f);
		SOUNDS_CardDealing.GetComponent<AudioSource>().Play ();

		if (isGameGoing) {
			DealerPoints = CalcPoints (DealerCards, false);
		} else {
			DealerPoints = CalcPoints (DealerCards, true);
		}
		PrintDealerPoints ();
		isDealerCardAnimating = false;
	}


	/// <summary>
	/// Draws random indexes from 0 to 51 until an unused one comes up; at least one card must still
	/// be unused, or the loop never ends.
	/// </summary>
	int GetFreeCard() {
		int val;

		do {
			val = Random.Range (0, MAX_CARD_INDEX + 1);
		} while (isCardUsed [val]);
		isCardUsed [val] = true;
		return val;
	}

	Card GetNewCard(List<Card> cards) {

		Card card = new Card ();
		card.index = GetFreeCard ();
		// Each card is created face up at the origin; SortCards then places it, and ShowFirstCard
		// covers the dealer's first card.
		card.obj = Instantiate (PREFAB_Card, Vector3.zero, Quaternion.identity);
		card.obj.GetComponent<SpriteRenderer>().sprite = CardSprites [card.index];
		cards.Add (card);
		return card;
	}


	/// <summary>
	/// Centers the row on x = 0 with 0.5 spacing and raises sortingOrder left to right, so each
	/// card overlaps the previous one; three cards land at -0.5, 0 and 0.5.
	/// </summary>
	void SortCards(List<Card> cards, float offsetY) {
		float cardWidth = 0.5f;
		float position = - cardWidth * (cards.Count-1) / 2.0f;
		int  sortingOrder = 0;
		foreach (Card item in cards) {
			item.obj.GetComponent<SpriteRenderer>().sortingOrder = sortingOrder;
			item.obj.transform.position = new Vector3(position, offsetY, 0);
			position = position + cardWidth;
			sortingOrder++;
		}
	}


	/// <summary>
	/// Aces count as 11, and while the total is over 21 each one is turned into 1 by subtracting
	/// 10: ace, ace, 9 gives 31, then 21. With isFirstIncluded false the list must not be empty,
	/// and the first card's value is taken off the total.
	/// </summary>
	int CalcPoints(List<Card> cards, bool isFirstIncluded) {
		int points = 0;
		int acesCount = 0;
		foreach (Card item in cards) {
			if (CardValues[item.index] == 11) {
				acesCount++;
			}
			points +=  CardValues[item.index] ;
		}
		if (isFirstIncluded == false) {	
			points = points - CardValues [cards [0].index];
		}

		if (points > 21) {
			while ( (points > 21) && (acesCount > 0) ) {
				points = points-10;
				acesCount--;
			}
		}
		return points;
	}


	/// <summary>
	/// A second stand, or a call after a bust, finds isGameGoing false and does nothing. The dealer
	/// draws until reaching 17 or more, and ace-six already stands at 17. The totals are then
	/// compared: dealer 19 against player 18 loses, and 18 against 18 is a push.
	/// </summary>
	IEnumerator OpenCards(bool PlayerHasBlackjack) {
		if (isGameGoing == true) {
			HideInsurance ();
			isGameGoing = false;
			ShowFirstCard (true);
			DealerPoints = CalcPoints (DealerCards, true);
			PrintDealerPoints ();
			if (PlayerHasBlackjack == true) {
				if (ThisIsBlackjack (DealerCards)) {
					Draw (PUSH_BLACKJACK);
				} else {
					PlayerWin (PLAYER_BLACKJACK);
				}
			} else {
				if (ThisIsBlackjack (DealerCards)) {
					PlayerLose (DEALER_BLACKJACK);
				} else {
					while (DealerPoints < 17) {
						yield return StartCoroutine (GetNewDealerCard ());
					}
					if (DealerPoints > 21) {
						PlayerWin (DEALER_BUST);
					} else {
						if (DealerPoints > PlayerPoints) {
							PlayerLose (DEALER_MORE);
						} else if (DealerPoints < PlayerPoints) {
							PlayerWin (PLAYER_MORE);
						} else {
							Draw (PUSH_REGULAR);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Copies of both bet sprites are made before the originals are hidden, so the copies keep
	/// their visible state, and the copy of an unused double stake stays invisible while it moves.
	/// Both copies fly to the dealer or the balance avatar and are destroyed on arrival;
	/// isBetAnimating stays set until the double copy arrives.
	/// </summary>
	IEnumerator AnimateChips(int mode) {
		isBetAnimating = true;
		GameObject PlayerBetCopy = Instantiate(PlayerBet);
		GameObject PlayerBetDoubleCopy = Instantiate(PlayerBetDouble);
		PlayerBet.GetComponent<SpriteRenderer>().enabled = false;
		PlayerBetDouble.GetComponent<SpriteRenderer>().enabled = false;

		if (mode == AC_DEALER_TAKES) {	
			StartCoroutine (MoveObject (PlayerBetCopy, PlayerBetCopy.transform.position, DealerAvatar.transform.position, 5.0f, true));
			yield return StartCoroutine (MoveObject (PlayerBetDoubleCopy, PlayerBetDoubleCopy.transform.position, DealerAvatar.transform.position, 5.0f, true));
		} else if (mode == AC_PLAYER_TAKES) {
			StartCoroutine (MoveObject (PlayerBetCopy, PlayerBetCopy.transform.position, BalanceAvatar.transform.position, 5.0f, true));
			yield return StartCoroutine (MoveObject (PlayerBetDoubleCopy, PlayerBetDoubleCopy.transform.position, BalanceAvatar.transform.position, 5.0f, true));
		} else {
			StartCoroutine (MoveObject (PlayerBetCopy, PlayerBetCopy.transform.position, BalanceAvatar.transform.position, 5.0f, true));
			yield return StartCoroutine (MoveObject (PlayerBetDoubleCopy, PlayerBetDoubleCopy.transform.position, BalanceAvatar.transform.position, 5.0f, true));
		}
		isBetAnimating = false;
	}

	/// <summary>
	/// Moves a copy of the insurance chip to the dealer when it is lost, or to the balance when it
	/// pays, holding isInsAnimating meanwhile.
	/// </summary>
	IEnumerator AnimateInsurance(int mode) {
		isInsAnimating = true;
		GameObject InsuranceCopy = Instantiate(PlayerInsurance);
		PlayerInsurance.GetComponent<SpriteRenderer>().enabled = false;

		if (mode == AI_TO_DEALER) {	//move towards dealer
			yield return StartCoroutine (MoveObject (InsuranceCopy, InsuranceCopy.transform.position, DealerAvatar.transform.position, 5.0f, true));
		} else {
			yield return StartCoroutine (MoveObject (InsuranceCopy, InsuranceCopy.transform.position, BalanceAvatar.transform.position, 5.0f, true));
		}
		isInsAnimating = false;
	}

	//interpolation function
	IEnumerator MoveObject(GameObject obj, Vector3 startPos, Vector3 endPos, float time, bool destroy) {
		float i = 0.0f;
		// The rate is 20 divided by time, so a time of 5 gives 4 per second and a move of about
		// 0.25 seconds. On the last frame i can pass 1, and Vector3.Lerp clamps it, so the object
		// ends exactly at endPos.
		float rate = (1.0f/time)*20.0f;

		while (i < 1.0f) {
			i += Time.deltaTime * rate;
			obj.transform.position = Vector3.Lerp(startPos, endPos, i);
			yield return null;
		}
		if (destroy) {
			Destroy (obj);
		}
	}


	void HitButtonPressed() {
		StartCoroutine (GetNewPlayerCard(false));
	}

	void StandButtonPressed() {
		StartCoroutine (OpenCards (false));
	}

	/// <summary>
	/// Above 10, the tiers are shares of the balance rounded up to tens, each rounded up again to
	/// the next 10: for 457, tiers 2 to 5 are 230, 140, 70 and 30. At 10 or less, the shares are
	/// rounded up to whole chips: 7 gives 7, 4, 3, 2 and 1. A balance of 0 makes every tier 0.
	/// </summary>
	void CalcBetAmounts() {
		if (Balance > 10) {
			// The balance is rounded up to tens: 457 gives 46, and 30 percent of 460 is 138.
			int minBet = Mathf.CeilToInt (Balance / 10f);
			BetValues [BET_1] = Balance;
			for (int i=1; i<BET_AMOUNTS_SIZE; i++) {
				BetValues [i] = (minBet*10) * BetAmountsProportions [i] / 100; 
				//round up to 10
				BetValues [i] = 10 * Mathf.CeilToInt (BetValues [i] / 10f);
			}
		} else {	//balance less than 10
			BetValues [BET_1] = Balance;
			for (int i=1; i<BET_AMOUNTS_SIZE; i++) {
				BetValues [i] = Mathf.CeilToInt (Balance * BetAmountsProportions [i] / 100f);
			}
		}
	}

	void SetBetValue() {
		PrintBetAmount ();
	}

	/// <summary>
	/// Steps toward larger bets, from BET_5 down to BET_1, then wraps back to BET_5, skipping tiers
	/// worth 0. BET_1 equals the balance, which is positive here, so the loop always stops.
	/// </summary>
	void SetNextBetAmount() {
		if (Balance > 0) {
			CalcBetAmounts ();
			do {
				if (CurrentBet_id != BET_1) {
					CurrentBet_id--;
				} else {
					CurrentBet_id = BET_5;
				}
			} while (BetValues [CurrentBet_id] == 0);
			SetBetValue ();
			SOUNDS_Click.GetComponent<AudioSource>().Play ();
		}
	}

	/// <summary>
	/// Picks the smallest non-zero tier, keeping the lowest id on ties: for 457 that is BET_5 at
	/// 30. It is skipped during a round, so the tier that was staked is the one paid out.
	/// </summary>
	public void SetMinimalBetAmount() {
		if (!isGameGoing) {
			CalcBetAmounts ();		
			int minBet = BetValues [BET_1];
			CurrentBet_id = BET_1;
			for (int i = 0; i < BET_AMOUNTS_SIZE; i++) {
				if ( (BetValues [i] < minBet) && (BetValues[i] > 0) ) {
					minBet = BetValues [i];
					CurrentBet_id = i;
				}
			}
			SetBetValue ();
			EnableBetAmountButton (true);
		}
	}

	/// <summary>
	/// A zero tier shows an empty label instead of 0.
	/// </summary>
	void PrintBetAmount() {
		if (BetValues [CurrentBet_id] == 0) {
			TEXT_BetAmount.text = string.Empty;
		} else {
			TEXT_BetAmount.text = string.Empty + BetValues [CurrentBet_id];
		}
	}

	void PrintDoubleBetAmount() {
		TEXT_BetAmount.text = string.Empty + BetValues [CurrentBet_id]*2;
	}

	/// <summary>
	/// The label is always refreshed, but at a zero balance the collider and sprite are left as
	/// they were.
	/// </summary>
	void EnableBetAmountButton(bool isEnabled) {
		PrintBetAmount();
		if (Balance > 0) {
			BetAmountButton.GetComponent<BoxCollider2D>().enabled = isEnabled;
			if (isEnabled) {
				BetAmountButton.GetComponent<SpriteRenderer>().sprite = BetAmountButtonSprites[1];
			} else {
				BetAmountButton.GetComponent<SpriteRenderer>().sprite = BetAmountButtonSprites[0];
			}
		}
	}

	void SaveBalance() {
		PlayerPrefs.SetInt ("balance", Balance);
	}

	/// <summary>
	/// SetBalance adds, so this relies on Balance being 0 beforehand; a new player starts with 450.
	/// </summary>
	void LoadBalance() {
		if (PlayerPrefs.HasKey ("balance")) {
			SetBalance (PlayerPrefs.GetInt ("balance"));
		} else {
			SetBalance(450);  	//initial balance
		}
	}
	
	/// <summary>
	/// Stores and reports richness only when it beats the record, so a falling balance never lowers
	/// the record.
	/// </summary>
	void SaveRecord() {		//called from SetBalance
		if (Richness > RichnessRecord) {
			RichnessRecord = Richness;
			PlayerPrefs.SetInt ("record", RichnessRecord);
			MultiplayerController.Instance.ReportScore(Richness);
		}		
	}

	void LoadRecord() {
		if (PlayerPrefs.HasKey ("record")) {
			RichnessRecord = PlayerPrefs.GetInt ("record");
		} else {
			RichnessRecord = 0;
		}
	}

	/// <summary>
	/// Progress needed to finish a level: 5 at level 1, 20 at level 2 and 45 at level 3.
	/// </summary>
	int LevelThreshold(int lvl) {
		return 5 * lvl * lvl;
	}

	/// <summary>
	/// The percentage is computed in integer arithmetic, so it rounds down: 1 point toward 45 shows
	/// 2%.
	/// </summary>
	void AddProgress(int delta) {
		PlayerProgress += delta;
		CalcLevel ();
		SavePlayerProgress ();
		TEXT_LevelProgress.text = string.Empty + Mathf.CeilToInt(PlayerProgress * 100 / LevelThreshold(Level)) + "%";
	}

	public void SavePlayerProgress() {
		PlayerPrefs.SetInt ("progress", PlayerProgress);
		PlayerPrefs.SetInt ("level", Level);
	}

	public int GetLevelFromPrefs ()
	{
		if (PlayerPrefs.HasKey ("level")) {
			return PlayerPrefs.GetInt ("level");
		}
		return 1;
	}

	public void LoadPlayerProgress() {
		if (PlayerPrefs.HasKey ("progress")) {
			PlayerProgress = PlayerPrefs.GetInt ("progress");
		} else {
			PlayerProgress = 0;
		}
		Level = GetLevelFromPrefs ();
		TEXT_Level.text = string.Empty + Level;
		TEXT_LevelProgress.text = string.Empty + Mathf.CeilToInt (PlayerProgress * 100 / LevelThreshold (Level)) + "%";
	}

	/// <summary>
	/// Raises at most one level per call and drops any surplus: at level 1 with 3 points, a win
	/// makes 6, so Level becomes 2 and progress 0. Gems 1 to 8 are then told of the change.
	/// </summary>
	void CalcLevel() {
		if (PlayerProgress >= LevelThreshold(Level)) {
			Level++;
			PlayerProgress = 0;
			TEXT_Level.text = string.Empty + Level;
			//reset gems
			for (int i=1; i<9; i++) {
				GemsItems[i].GetComponent<Button_Gem>().OnLevelChange ();
			}
		}
	}

	/// <summary>
	/// Each call ends in SaveRecord, so every balance change is checked against the record.
	/// </summary>
	public void CalcRichness() {
		Richness = Balance;
		for (int i=1;i<9;i++ ) {
			Richness += GemValuesReport[i];
		}
		TEXT_RuichnessButton.text = string.Empty + Richness;
		SaveRecord ();
	}

	/// <summary>
	/// Turns the gem screen's colliders on or off together with its four buttons.
	/// </summary>
	public void EnableGemScreenColliders (bool isEnable) {
		for (int i=1; i<9; i++) {
			GemsItems [i].GetComponent<BoxCollider2D> ().enabled = isEnable;
		}	
		ButtonBack.GetComponent<BoxCollider2D> ().enabled = isEnable;
		ButtonBalance.GetComponent<BoxCollider2D> ().enabled = isEnable;
		ButtonReachness.GetComponent<BoxCollider2D> ().enabled = isEnable;
		ButtonTop.GetComponent<BoxCollider2D> ().enabled = isEnable;
	}


	/// <summary>
	/// Drops the local player's entry, falling back to index 0 when the id is not found, and writes
	/// the remaining names into the slots in order. The list must hold at least one entry and at
	/// most MAX_USERS plus one. Names from an earlier call stay in slots beyond the new count.
	/// </summary>
	public void RefreshUsers() {	//called after invitation was accepted
		//get users
		List<Participant> users = MultiplayerController.Instance.GetAllPlayerIDs();

		string yourId = MultiplayerController.Instance.GetMyParticipantId ();
		int yourIndex = 0;
		for (int i=0; i<users.Count; i++) {
			if (users [i].ParticipantId == yourId) {
				yourIndex = i;
			}
		}
		users.RemoveAt (yourIndex);

		for (int i=0; i<users.Count; i++) {
			TEXT_Users [i].text = users [i].DisplayName;
		}
	}

	/// <summary>
	/// Random.Range with ints excludes its upper bound, so each named slot shows a figure from -500
	/// to 490 in steps of 10; the figure is only displayed and is never added to any balance.
	/// </summary>
	private void ShowUsersBonus() {
		for (int i = 0; i < MAX_USERS; i++) {
			if (TEXT_Users [i].text != string.Empty) {
				TEXT_User_Points [i].text = string.Empty + (10 * Random.Range (-50, 50));
				StartCoroutine (AnimateText (TEXT_User_Points [i]));
			}
		}
	}

	/// <summary>
	/// Alpha drops by 0.015 per step of at least 0.01 seconds, so about 67 steps fade the text
	/// while it drifts left relative to the camera. The position is then restored for the next use,
	/// and the text stays transparent.
	/// </summary>
	IEnumerator AnimateText(Text obj) {
		float alpha = 1.0f;
		Vector3 start_pos = obj.transform.position;
		while (true) {
			yield return new WaitForSeconds(0.01f);	
			if (alpha > 0) {
				alpha -= 0.015f;
			} else {
				break;
			}
			obj.color = new Color(1,1,1,alpha);
			obj.transform.Translate(Vector2.left * Time.deltaTime *1.5f,Camera.main.transform);
		}	
		obj.transform.position = start_pos;
	}



}
