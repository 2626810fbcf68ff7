using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using GooglePlayGames;
using Xunit;

/// <summary>
/// One test for each job of the game, through the scene as the start program joins it.
/// </summary>
public class JobTests : SceneTest {

	[Fact]
	public void Start_GreetsAndLoadsAFirstStart() {
		Assert.StartsWith("Welcome!", Text("TEXT_Speech"));
		// A first start shows a balance of 450 and a bet of 30, and the same 450 is saved as the
		// record and reported to the richness board.
		Assert.Equal("450", Text("TEXT_Balance"));
		Assert.Equal("30", Text("TEXT_BetAmount"));
		Assert.Equal("1", Text("TEXT_Level"));
		Assert.Equal("0%", Text("TEXT_LevelProgress"));
		Assert.Equal(450, PlayerPrefs.GetInt("record"));
		Assert.Equal(450, PlayGamesPlatform.Instance.Scores["richness"]);	// signed in
	}

	[Fact]
	public void BetAmountButton_CyclesBetsMadeFromTheBalance() {
		// Each tap moves to the next bet, and the fifth wraps back to 30; 450 is the whole
		// balance.
		foreach (string bet in new[] { "70", "140", "230", "450", "30" }) {
			Tap("BetAmountButton");
			Assert.Equal(bet, Text("TEXT_BetAmount"));
		}
	}

	[Fact]
	public void Deal_TakesTheStakeAndDealsTwoCardsEach() {
		Random.InitState(0);	// dealer K covered and 5, player 2 and 5
		Tap("Button3");
		Assert.Equal(new[] { "[cover]", "[5S]", "[2S]", "[5H]" }, Cards());
		Assert.Equal("5", Text("TEXT_DealerPoints"));
		Assert.Equal("7", Text("TEXT_PlayerPoints"));
		// The stake leaves at the deal: 450 − 30 = 420.
		Assert.Equal(420, gc.Balance);
		Assert.True(gc.IsGameGoing());
	}

	[Fact]
	public void Hit_OverTwentyOneLoses() {
		Deal(1);	// player K and 3, then 10
		Tap("Button3");
		Assert.Equal("23", Text("TEXT_PlayerPoints"));
		Assert.Contains("WinLoseBanner [lose]", Engine.Screen());
		Assert.StartsWith("You have a total over 21", Text("TEXT_Speech"));
		Assert.Equal(420, gc.Balance);
	}

	[Fact]
	public void Stand_DealerOpensDrawsToSeventeenAndPays() {
		Deal(7);	// dealer 8 and 8 draws a J
		Tap("Button2");
		Assert.Equal(new[] { "[8D]", "[8S]", "[JH]", "[10H]", "[4C]" }, Cards());
		Assert.Equal("26", Text("TEXT_DealerPoints"));
		Assert.Contains("WinLoseBanner [win]", Engine.Screen());
		Assert.StartsWith("I've got a total over 21", Text("TEXT_Speech"));
		// A win returns the stake and as much again: 420 + 60 = 480.
		Assert.Equal(480, gc.Balance);
	}

	[Fact]
	public void Double_TakesASecondStakeAndOneCardThenTheDealerPlays() {
		Deal(0);	// player 2 and 5 doubles, gets a 10
		Tap("Button1");
		Assert.Equal("17", Text("TEXT_PlayerPoints"));
		Assert.False(gc.IsGameGoing());
		// Doubling takes a second 30, leaving 390, and the won hand pays twice the doubled 60: 390
		// + 120 = 510.
		Assert.Equal(510, gc.Balance);
	}

	[Fact]
	public void Blackjack_SettlesAtOnce() {
		Deal(2);	// player 10 and A
		Assert.False(gc.IsGameGoing());
		Assert.True(Shown("PlayerBlackjackBanner"));
		Assert.StartsWith("You've got a blackjack", Text("TEXT_Speech"));
		// After the deal the balance is 420, then the 30 stake comes back plus 45 won at 3 to 2.
		Assert.Equal(495, gc.Balance);	// 3 to 2
	}

	[Fact]
	public void Insurance_TakesHalfTheBetAndADealerBlackjackPaysIt() {
		Deal(142);	// dealer 10 covered and A, player 3 and 8
		Assert.True(Shown("InsuranceButton"));
		Assert.StartsWith("Want to buy insurance", Text("TEXT_Speech"));
		Tap("InsuranceButton");
		// Insurance costs half of the 30 bet: 420 − 15 = 405.
		Assert.Equal(405, gc.Balance);
		Assert.False(Shown("InsuranceButton") || Engine.Tap("InsuranceButton"));
		Tap("Button2");
		Assert.StartsWith("I've got a blackjack", Text("TEXT_Speech"));
		// The 30 stake is lost while the insurance returns 15 plus 30: 405 + 45 = 450.
		Assert.Equal(450, gc.Balance);	// 2 to 1 covers the lost stake
	}

	[Fact]
	public void FreeChips_AWatchedAdAddsAHundred() {
		PlayerPrefs.SetInt("balance", 20);
		Restart();
		Assert.True(Shown("TEXT_EarnChipsAds"));
		Tap("AdsButton");
		Assert.Equal(120, gc.Balance);
		Assert.StartsWith("Thanks for watching Ads", Text("TEXT_Speech"));
		Assert.False(Shown("AdsButton"));
	}

	[Fact]
	public void Level_RisesAtItsThresholdAndOpensGems() {
		PlayerPrefs.SetInt("progress", 3);
		Restart();
		Assert.Equal("Level 2\n is required", Text("TEXT_Description2"));
		Deal(0);
		// The win adds 3 progress to the saved 3, and the level rises to 2 with progress back at
		// 0%, which unlocks Gem2.
		Tap("Button2");	// a win adds 3
		Assert.Equal("2", Text("TEXT_Level"));
		Assert.Equal("0%", Text("TEXT_LevelProgress"));
		Assert.Equal("Buy now!", Text("TEXT_Description2"));
		Assert.Equal(2, PlayerPrefs.GetInt("level"));
	}

	[Fact]
	public void Screens_PanToTheGemScreenAndBack() {
		Tap("ButtonExitController");
		Assert.Equal(14f, Camera.main.transform.position.x);
		Assert.True(Shown("Gem1"));
		Assert.False(Shown("Button1"));
		Tap("ButtonBack");
		Assert.Equal(0f, Camera.main.transform.position.x);
		Assert.True(Shown("Button1"));
	}

	[Fact]
	public void GemShop_BuysSellsAndCloses() {
		Tap("ButtonExitController");
		Tap("Gem1");
		Assert.Equal(new[] { "Quartz", "120", "0", "100" }, new[] { Text("TEXT_Name"), Text("TEXT_DescriptionParam"), Text("TEXT_NumParam"), Text("TEXT_PriceParam") });
		// Gem3 at x 15.6 is in view from x 14, so a refused tap means its collider is disabled
		// while the dialog is open.
		Assert.False(Engine.Tap("Gem3"));
		Tap("ButtonBuyItem");
		// Quartz costs 100, so 450 − 100 = 350; selling gives the full 100 back.
		Assert.Equal(350, gc.Balance);
		Assert.Equal("1", Text("TEXT_NumParam"));
		Assert.Equal("1", Text("TEXT_Amount1"));
		Tap("ButtonSellItem");
		Assert.Equal(450, gc.Balance);
		Assert.Equal("0", Text("TEXT_NumParam"));
		Tap("ButtonCloseBuyDialog");
		Assert.False(Shown("DIALOG_CANVAS"));
		Assert.True(Engine.Tap("Gem3"));
	}

	[Fact]
	public void Richness_CountsGemsAndSavesANewRecord() {
		Tap("ButtonExitController");
		Tap("Gem1");
		Tap("ButtonBuyItem");
		// Richness is the balance plus the gems' richness: 350 + 120 = 470, above the 450 record,
		// so it is saved and reported.
		Assert.Equal("470", Text("TEXT_RuichnessButton"));
		Assert.Equal(470, PlayerPrefs.GetInt("record"));
		Assert.Equal(470, PlayGamesPlatform.Instance.Scores["richness"]);
	}

	[Fact]
	public void Leaderboard_ShowsTheReportedScore() {
		Tap("ButtonExitController");
		Tap("ButtonTop");
		Assert.Contains("Leaderboard richness: 1. You 450", printed.ToString());
	}

	[Fact]
	public void Help_ShowsAndClosesAndBlocksGemTaps() {
		Tap("ButtonExitController");
		Tap("Button_Help");
		Assert.True(Shown("HelpPanel"));
		Assert.False(Engine.Tap("Gem1"));
		Tap("Button_CloseHelp");
		Assert.False(Shown("HelpPanel"));
		Assert.False(Shown("Button_CloseHelp"));
		Assert.True(Engine.Tap("Gem1"));
	}

	[Fact]
	public void RateUs_TheDealerAsksAndTheButtonOpensTheStorePage() {
		Tap("DealerAvatar");
		Assert.Equal("Would you like to rate us?", Text("TEXT_Speech"));
		Tap("RateUsButton");
		Assert.Contains("URL opened: https://play.google.com/store/apps/details?id=", printed.ToString());
	}

	[Fact]
	public void Cup_SaysTournamentsAreComing() {
		Tap("ButtonCup");
		Assert.Equal("Yes, online tournaments are coming soon!", Text("TEXT_Speech"));
	}

	[Fact]
	public void InvitedPlayers_NamesShowAndBonusesFadeAfterARound() {
		PlayGamesPlatform.Instance.DeliverInvitation("Ann", "Bob");
		Assert.Equal("Ann", Text("TEXT_User1"));
		Assert.Equal("Bob", Text("TEXT_User2"));
		// The room holds Ann, Bob and the local player, yet only two slots are filled, so the
		// local player's own entry is left out.
		Assert.Equal("", Text("TEXT_User3"));
		Deal(1);
		Tap("Button2");
		Assert.NotEqual("", Text("TEXT_User_Points2"));
		// After one round the second slot's points text is filled yet fully faded.
		Assert.True(Engine.Find("TEXT_User_Points2").GetComponent<UnityEngine.UI.Text>().color.a <= 0f);
		Assert.Equal("", Text("TEXT_User_Points3"));
	}

	[Fact]
	public void SavedState_SurvivesARestartUntilDropped() {
		PlayerPrefs.SetInt("progress", 3);
		Restart();
		Deal(0);
		Tap("Button2");
		Tap("ButtonExitController");
		Tap("Gem1");
		Tap("ButtonBuyItem");
		Restart();
		// The balance is 450 − 30 + 60 for the win − 100 for Quartz = 380, and the record of 500
		// is that 380 plus Quartz's richness of 120.
		Assert.Equal("380", Text("TEXT_Balance"));
		Assert.Equal("2", Text("TEXT_Level"));
		Assert.Equal("1", Text("TEXT_Amount1"));
		Assert.Equal(500, PlayerPrefs.GetInt("record"));
		Tap("ButtonExitController");
		Tap("DropSettings");
		Restart();
		Assert.Equal("450", Text("TEXT_Balance"));
		Assert.Equal("", Text("TEXT_Amount1"));
	}

	[Fact]
	public void Fader_FadesOutInAboutThreeSeconds() {
		GameObject go = new GameObject("Faded");
		SpriteRenderer sprite = go.AddComponent<SpriteRenderer>();
		go.AddComponent<Fader>().FadeOut();
		// 160 frames of 0.02 s make 3.2 s and the sprite is still visible; 10 more make 3.4 s and
		// it is gone.
		for (int i = 0; i < 160; i++) Engine.Frame();	// 3.2 s
		Assert.True(sprite.color.a > 0f);
		for (int i = 0; i < 10; i++) Engine.Frame();
		Assert.True(sprite.color.a <= 0f);
	}
}
