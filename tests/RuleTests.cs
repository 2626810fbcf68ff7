/*
 * Checks the game's rules by playing scripted rounds in a freshly built scene and reading the
 * results off on-screen texts, visible objects and the controller's balance. Each test seeds
 * Random or presets saved values, then calls Restart so the scene reads them. Taps go through the
 * base class, which runs the engine until things settle, so each assertion sees the finished
 * state.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// The rules that the jobs rest on: points, bets, payouts, levels, the shop and the ads.
/// </summary>
public class RuleTests : SceneTest {

	[Fact]
	public void Points_AcesDropToOneOverTwentyOneAndTheCoveredCardIsLeftOut() {
		// Dealer points count only the face-up card.
		Deal(35);	// dealer ? and 6, player A and 3, then 9
		Assert.Equal("6", Text("TEXT_DealerPoints"));
		// An ace counts 11 here: 11 + 3 = 14.
		Assert.Equal("14", Text("TEXT_PlayerPoints"));
		Tap("Button3");
		// A 9 would make 23, so the ace drops to 1: 1 + 3 + 9 = 13, and the round goes on.
		Assert.Equal("13", Text("TEXT_PlayerPoints"));
		Assert.True(gc.IsGameGoing());
	}

	[Fact]
	public void Dealer_StandsOnSeventeen() {
		Deal(84);	// dealer 7 and K, player A and 8
		Tap("Button2");
		// Four cards means the dealer drew none on 17.
		Assert.Equal(4, Cards().Length);
		Assert.Equal("17", Text("TEXT_DealerPoints"));
		// The player's 19 beats 17, taking the balance from 450 to 480.
		Assert.Equal(480, gc.Balance);
	}

	[Fact]
	public void Bets_ASmallBalanceRoundsSizesUp() {
		PlayerPrefs.SetInt("balance", 10);
		Restart();
		Assert.Equal("1", Text("TEXT_BetAmount"));
		// With a balance of 10, sizes go 1, 2, 3, 5, 10 and then wrap back to 1.
		foreach (string bet in new[] { "2", "3", "5", "10", "1" }) {
			Tap("BetAmountButton");
			Assert.Equal(bet, Text("TEXT_BetAmount"));
		}
	}

	[Fact]
	public void Deal_RefusedWithNoChips() {
		PlayerPrefs.SetInt("balance", 0);
		Restart();
		Tap("Button1");
		Assert.StartsWith("You have no chips.", Text("TEXT_Speech"));
		Assert.Empty(Cards());
		Assert.False(gc.IsGameGoing());
	}

	[Fact]
	public void Push_ReturnsTheStakeAndAddsOneProgress() {
		Random.InitState(17);	// 19 against 19
		Tap("Button2");
		Tap("Button2");
		Assert.Contains("WinLoseBanner [draw]", Engine.Screen());
		Assert.Equal(450, gc.Balance);
		// One progress point of the level-1 threshold of 5 is 20%.
		Assert.Equal("20%", Text("TEXT_LevelProgress"));
	}

	[Fact]
	public void Blackjack_BothIsAPush() {
		Deal(257);
		Assert.True(Shown("DealerBlackjackBanner") && Shown("PlayerBlackjackBanner"));
		Assert.Equal("Double blackjack, perfect hands!", Text("TEXT_Speech"));
		Assert.Equal(450, gc.Balance);
	}

	[Fact]
	public void Double_NotOfferedAfterAThirdCardOrWhenTheBalanceIsShort() {
		Deal(35);
		Tap("Button3");
		// Engine.Tap returns false for a button that can't be tapped.
		Assert.False(Engine.Tap("Button1"));
		Tap("Button2");
		Tap("BetAmountButton");
		Tap("BetAmountButton");
		Tap("BetAmountButton");
		Tap("BetAmountButton");
		// Four taps raise the bet to the whole balance, so dealing leaves nothing to double with.
		Assert.Equal(Text("TEXT_Balance"), Text("TEXT_BetAmount"));
		Deal(0);
		Assert.Equal(0, gc.Balance);
		Assert.False(Engine.Tap("Button1"));
	}

	[Fact]
	public void Level_ThresholdIsFiveTimesLevelSquared() {
		PlayerPrefs.SetInt("level", 2);
		PlayerPrefs.SetInt("progress", 16);
		Restart();
		Deal(0);
		Tap("Button2");
		Assert.Equal("2", Text("TEXT_Level"));
		// At level 2 the threshold is 5 × 2² = 20, and 95% is 19 of 20.
		Assert.Equal("95%", Text("TEXT_LevelProgress"));
		Deal(0);
		Tap("Button2");
		Assert.Equal("3", Text("TEXT_Level"));
	}

	[Fact]
	public void GemShop_RefusesBelowLevelOrPriceAndNeverSellsBelowZero() {
		PlayerPrefs.SetInt("balance", 99);
		Restart();
		Tap("ButtonExitController");
		Tap("Gem2");
		// Gem2 is above the player's level, so no dialog opens.
		Assert.False(Shown("DIALOG_CANVAS"));
		Tap("Gem1");
		Tap("ButtonBuyItem");
		Tap("ButtonSellItem");
		Assert.Equal(99, gc.Balance);
		// Buying fails because 99 is short of the price, and selling with none owned keeps the
		// count at 0.
		Assert.Equal("0", Text("TEXT_NumParam"));
	}

	[Fact]
	public void AdsButton_ShowsAfterMoreThanTenRounds() {
		Random.InitState(1);
		for (int round = 1; round <= 11; round++) {
			Assert.False(Shown("AdsButton"));
			Tap("Button1");
			// Stand only when the round did not end on the deal.
			if (gc.IsGameGoing()) Tap("Button2");
		}
		Assert.True(Shown("AdsButton"));
	}

	[Fact]
	public void Ads_SkippedOrNotReadyGivesNoChips() {
		PlayerPrefs.SetInt("balance", 20);
		Restart();
		Advertisement.Result = ShowResult.Skipped;
		Tap("AdsButton");
		Assert.Equal("To get free chips please watch Ads until the end", Text("TEXT_Speech"));
		Advertisement.Ready = false;
		Tap("AdsButton");
		Assert.Equal("Please try a bit later. Ads is on the way!", Text("TEXT_Speech"));
		Assert.Equal(20, gc.Balance);
	}

	[Fact]
	public void RateUs_ShowsOnEverySixthWin() {
		Random.InitState(0);
		int wins = 0;
		while (wins < 6) {
			Assert.False(Shown("RateUsButton"));
			Tap("Button1");
			if (gc.IsGameGoing()) Tap("Button2");
			if (Engine.Screen().Contains("WinLoseBanner [win]")) wins++;
		}
		Assert.True(Shown("RateUsButton"));
	}

	[Fact]
	public void Taps_IgnoredWhileChipsMove() {
		Deal(0);
		Engine.Tap("Button2");
		while (!Engine.Find("WinLoseBanner").activeSelf) Engine.Frame();
		// These taps are accepted but ignored while chips move.
		Assert.True(Engine.Tap("BetAmountButton"));
		Assert.True(Engine.Tap("Button1"));
		Engine.Run();
		// The bet stays at 30, the five cards stay from the last round, and no new deal starts.
		Assert.Equal("30", Text("TEXT_BetAmount"));
		Assert.Equal(5, Cards().Length);
		Assert.Equal(480, gc.Balance);
	}
}
