using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's scene in code, as Unity would load it: the table (camera at x 0), the gem screen
/// (x 14) and the buy dialog, with every public field that the scripts read. Sprites are blank
/// placeholders that carry a name.
/// </summary>
public static class Scene {

	/// <summary>
	/// Rank names in card-index order within a suit; the value rule in Build depends on this order,
	/// with index 12 being the ace.
	/// </summary>
	static readonly string[] RANKS = { "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K", "A" };
	/// <summary>
	/// The three gem tables line up with each other and with the gem loop, which reads entry i for
	/// slot i + 1; that loop runs over exactly eight entries.
	/// </summary>
	static readonly string[] GEMS = { "Quartz", "Amethyst", "Topaz", "Garnet", "Emerald", "Sapphire", "Ruby", "Diamond" };
	static readonly int[] GEM_PRICES = { 100, 200, 400, 800, 1500, 3000, 6000, 12000 };
	static readonly int[] GEM_RICHNESS = { 120, 250, 500, 1000, 2000, 4000, 8000, 16000 };

	/// <summary>
	/// Every object is made at z 0. A sprite name adds a SpriteRenderer, so Engine.Screen lists the
	/// object, and collider adds the BoxCollider2D without which Engine.Tap refuses it.
	/// </summary>
	static GameObject Obj(string name, float x, float y, string sprite = null, bool collider = false) {
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, 0f);
		if (sprite != null) {
			go.AddComponent<SpriteRenderer>().sprite = new Sprite(sprite);
		}
		if (collider) {
			go.AddComponent<BoxCollider2D>();
		}
		return go;
	}

	/// <summary>
	/// The optional parent does not move the text; it only hides it while the parent is inactive,
	/// which is how the dialog texts are hidden as a group.
	/// </summary>
	static Text Txt(string name, float x, float y, GameObject parent = null) {
		GameObject go = Obj(name, x, y);
		if (parent != null) {
			go.transform.parent = parent.transform;
		}
		return go.AddComponent<Text>();
	}

	static Sprite[] Sprites(params string[] names) {
		return System.Array.ConvertAll(names, n => new Sprite(n));
	}

	/// <summary>
	/// Sound holders sit at x −100, out of view of both screens; AudioSource.Play records the
	/// object's name, so these names are what Program prints after "sounds:".
	/// </summary>
	static GameObject Sound(string name) {
		GameObject go = Obj(name, -100f, 0f);
		go.AddComponent<AudioSource>();
		return go;
	}

	/// <summary>
	/// Makes a fresh scene; the engine's Run then starts it, GameController first.
	/// </summary>
	public static GameController Build() {
		Engine.Reset();
		// Engine.InView measures every distance from this camera's x, so with the camera at 0 the
		// table is on screen.
		Camera.main = Obj("Main Camera", 0f, 0f).AddComponent<Camera>();
		GameObject gcObj = Obj("GameController", -100f, 0f);
		GameController gc = gcObj.AddComponent<GameController>();

		// table, top to bottom
		gc.TEXT_Level = Txt("TEXT_Level", -6f, 5.2f);
		gc.TEXT_LevelProgress = Txt("TEXT_LevelProgress", -6f, 4.9f);
		gc.DealerAvatar = Obj("DealerAvatar", 0f, 5.2f, "dealer", true);
		gc.DealerAvatar.AddComponent<ButtonDealer>().GameController = gcObj;
		gc.SpeechBaloon = Obj("SpeechBaloon", 3f, 5.2f, "speech_baloon");
		gc.TEXT_Speech = Txt("TEXT_Speech", 3f, 5.1f);
		Obj("ButtonCup", 6f, 5.2f, "cup", true).AddComponent<ButtonCup>().GameController = gcObj;
		Obj("ButtonExitController", 6f, 4.5f, "exit", true).AddComponent<ButtonExitController>().GameController = gcObj;
		gc.TEXT_DealerPoints = Txt("TEXT_DealerPoints", -2.5f, 3.9f);
		gc.DealerBlackjackBanner = Obj("DealerBlackjackBanner", 0f, 2.6f, "blackjack");
		gc.InsuranceButton = Obj("InsuranceButton", 3f, 2f, "insurance", true);
		gc.InsuranceButton.AddComponent<ButtonInsuranceController>().GameController = gcObj;
		gc.PlayerInsurance = Obj("PlayerInsurance", 2f, 1.5f, "chip_insurance");
		gc.RulesBanner = Obj("RulesBanner", 0f, 1f, "rules");
		gc.WinLoseBanner = Obj("WinLoseBanner", 0f, 1f, "win");
		gc.WinSprite = new Sprite("win");
		gc.LoseSprite = new Sprite("lose");
		gc.DrawSprite = new Sprite("draw");
		gc.RateUsButton = Obj("RateUsButton", 3f, 1f, "rate_us", true);
		gc.RateUsButton.AddComponent<ButtonRateUs>();
		gc.PlayerBet = Obj("PlayerBet", 0f, 0.3f, "chips");
		gc.PlayerBetDouble = Obj("PlayerBetDouble", 0.6f, 0.3f, "chips");
		gc.BetSmallSprites = Sprites("chips_bet1", "chips_bet2", "chips_bet3", "chips_bet4", "chips_bet5");
		// Row i sits at y 3 − i, giving slots 1 to 4 at y 3, 2, 1 and 0; both arrays must already
		// hold at least four entries.
		for (int i = 0; i < 4; i++) {
			gc.TEXT_Users[i] = Txt("TEXT_User" + (i + 1), -6f, 3f - i);
			gc.TEXT_User_Points[i] = Txt("TEXT_User_Points" + (i + 1), -4.5f, 3f - i);
		}
		gc.PlayerBlackjackBanner = Obj("PlayerBlackjackBanner", 0f, -1.5f, "blackjack");
		gc.TEXT_PlayerPoints = Txt("TEXT_PlayerPoints", -2.5f, -2.9f);
		gc.AdsButton = Obj("AdsButton", -6f, -3.5f, "ads", true);
		gc.AdsButton.AddComponent<ButtonAdsController>().GameController = gcObj;
		gc.TEXT_EarnChipsAds = Txt("TEXT_EarnChipsAds", -6f, -3.6f);
		gc.TEXT_EarnChipsAds.text = "Earn free chips";
		gc.BalanceAvatar = Obj("BalanceAvatar", -6f, -4.5f, "balance");
		gc.TEXT_Balance = Txt("TEXT_Balance", -6f, -4.6f);
		gc.Button1 = Obj("Button1", -3f, -4.5f, "button_bet", true);
		gc.Button1.AddComponent<Button_1>().GameController = gcObj;
		gc.Button2 = Obj("Button2", 0f, -4.5f, "button_bet", true);
		gc.Button2.AddComponent<Button_2>().GameController = gcObj;
		gc.Button3 = Obj("Button3", 3f, -4.5f, "button_bet", true);
		gc.Button3.AddComponent<Button_3>().GameController = gcObj;
		gc.ButtonSprites = Sprites("button_double", "button_stand", "button_hit");
		gc.ButtonSprites_Bet = Sprites("button_deal", "button_deal", "button_deal");
		gc.DisabledDoubleSprite = new Sprite("button_double_disabled");
		gc.BetAmountButton = Obj("BetAmountButton", 5.5f, -4.5f, "bet_amount", true);
		gc.BetAmountButton.AddComponent<ButtonBetController>().GameController = gcObj;
		gc.TEXT_BetAmount = Txt("TEXT_BetAmount", 5.5f, -4.6f);
		gc.BetAmountButtonSprites = Sprites("bet_amount_disabled", "bet_amount");

		// cards: 2 to ace in each suit
		gc.CardSprites = new Sprite[52];
		gc.CardValues = new int[52];
		// Card i has rank i % 13 and suit letter i / 13 taken from CDHS. Ranks 2 to 10 are worth
		// their number, J, Q and K are worth 10 and the ace 11. For i = 22, 22 % 13 = 9 gives J
		// and 22 / 13 = 1 gives D, so the sprite is JD, worth 10; i = 12 gives AC, worth 11.
		for (int i = 0; i < 52; i++) {
			gc.CardSprites[i] = new Sprite(RANKS[i % 13] + "CDHS"[i / 13]);
			gc.CardValues[i] = i % 13 < 9 ? i % 13 + 2 : (i % 13 < 12 ? 10 : 11);
		}
		gc.CardCover = new Sprite("cover");
		// The card template stays at x −100 so it is never shown; Instantiate copies keep that
		// position unless they are given another.
		gc.PREFAB_Card = Obj("Card", -100f, 0f, "cover");

		gc.SOUNDS_CardDealing = Sound("SOUNDS_CardDealing");
		gc.SOUNDS_Chip = Sound("SOUNDS_Chip");
		gc.SOUNDS_CoinsAdd = Sound("SOUNDS_CoinsAdd");
		gc.SOUNDS_Lose = Sound("SOUNDS_Lose");
		gc.SOUNDS_Blackjack = Sound("SOUNDS_Blackjack");
		gc.SOUNDS_Click = Sound("SOUNDS_Click");
		gc.SOUNDS_NewGem = Sound("SOUNDS_NewGem");

		// gem screen
		gc.ButtonBack = Obj("ButtonBack", 8f, 5.2f, "back", true);
		gc.ButtonBack.AddComponent<Button_BackToTable>().GameController = gcObj;
		GameObject help = Obj("Button_Help", 14f, 5.2f, "help", true);
		Button_Help helpButton = help.AddComponent<Button_Help>();
		gc.ButtonTop = Obj("ButtonTop", 20f, 5.2f, "top", true);
		gc.ButtonTop.AddComponent<Button_Leaderboard>().GameController = gcObj;
		gc.ButtonBalance = Obj("ButtonBalance", 10f, 4.2f, "balance", true);
		gc.TEXT_BalanceButton = Txt("TEXT_BalanceButton", 10f, 4.1f);
		gc.ButtonReachness = Obj("ButtonReachness", 18f, 4.2f, "richness", true);
		gc.TEXT_RuichnessButton = Txt("TEXT_RuichnessButton", 18f, 4.1f);

		// The BuyController object has no sprite and sits off screen; the gems and the dialog
		// buttons all reach it through their BuyController fields.
		GameObject buyController = Obj("BuyController", -100f, 0f);
		buyController.AddComponent<BuyController>();
		GameObject canvas = Obj("DIALOG_CANVAS", 14f, 0.5f, "dialog");
		// The four dialog texts become children of this object, so deactivating it hides all of
		// them at once.
		GameObject dialogTxt = Obj("GemBuyDialogTxt", 14f, 0.5f);
		BuyDialogParams dialog = dialogTxt.AddComponent<BuyDialogParams>();
		dialog.BuyController = buyController;
		dialog.TEXT_Name = Txt("TEXT_Name", 14f, 1.5f, dialogTxt);
		dialog.TEXT_DescriptionParam = Txt("TEXT_DescriptionParam", 14f, 1f, dialogTxt);
		dialog.TEXT_NumParam = Txt("TEXT_NumParam", 14f, 0.5f, dialogTxt);
		dialog.TEXT_PriceParam = Txt("TEXT_PriceParam", 14f, 0f, dialogTxt);
		GameObject controls = Obj("GemBuyDialogControls", 14f, -0.5f);
		GameObject buy = Obj("ButtonBuyItem", 12f, -0.5f, "buy", true);
		ButtonBuyItem buyItem = buy.AddComponent<ButtonBuyItem>();
		buyItem.BuyController = buyController;
		buyItem.BuyDialogParams = dialogTxt;
		GameObject sell = Obj("ButtonSellItem", 14f, -0.5f, "sell", true);
		ButtonSellItem sellItem = sell.AddComponent<ButtonSellItem>();
		sellItem.BuyController = buyController;
		sellItem.BuyDialogParams = dialogTxt;
		GameObject close = Obj("ButtonCloseBuyDialog", 16f, -0.5f, "close", true);
		close.AddComponent<ButtonCloseBuyDialog>().BuyController = buyController;
		// The chained assignment runs right to left, so all three buttons end up under controls
		// and hide together with it.
		buy.transform.parent = sell.transform.parent = close.transform.parent = controls.transform;

		for (int i = 0; i < 8; i++) {
			// The gems form four columns at x 9, 12.3, 15.6 and 18.9 and two rows at y 2.5 and −2,
			// all in view from x 14. For i = 5, column 1 gives x 12.3 and the bottom row gives y
			// −2, so the slot is Gem6 with Sapphire, price 3000, richness 4000 and level 6.
			float x = 9f + 3.3f * (i % 4);
			float y = i < 4 ? 2.5f : -2f;
			Button_Gem gem = Obj("Gem" + (i + 1), x, y, "slot_empty", true).AddComponent<Button_Gem>();
			gem.GameController = gcObj;
			gem.BuyController = buyController;
			gem.EmptySprite = new Sprite("slot_empty");
			gem.ItemSprite = new Sprite("gem" + (i + 1));
			// The bag and the two texts sit 0.6, 0.7 and 0.8 below the gem; Engine.Screen sorts by
			// height, so it lists a row's gems, then their bags, then each text line.
			gem.Bag = Obj("Bag" + (i + 1), x, y - 0.6f, "bag");
			gem.TEXT_Amount = Txt("TEXT_Amount" + (i + 1), x, y - 0.7f);
			gem.TEXT_Description = Txt("TEXT_Description" + (i + 1), x, y - 0.8f);
			gem.id = i + 1;
			gem.GemName = GEMS[i];
			gem.Price = GEM_PRICES[i];
			gem.Richness = GEM_RICHNESS[i];
			gem.Level = i + 1;
			gem.DIALOG_CANVAS = canvas;
			gem.GemBuyDialogTxt = dialogTxt;
			gem.GemBuyDialogControls = controls;
		}

		helpButton.GameController = gcObj;
		helpButton.HelpPanel = Obj("HelpPanel", 14f, 0f, "help_panel");
		helpButton.CloseButton = Obj("Button_CloseHelp", 19f, 3.5f, "close", true);
		helpButton.CloseButton.AddComponent<Button_CloseHelp>().HelpActivator = help;
		Obj("DropSettings", 14f, -4.8f, "drop_settings", true).AddComponent<DropSettings>();

		// These are deactivated only after all the wiring. Since Engine.Run starts only active
		// behaviours, SetActive(true) later calls their OnEnable at once, and the next Run or
		// Frame calls their Start.
		canvas.SetActive(false);
		dialogTxt.SetActive(false);
		controls.SetActive(false);
		helpButton.HelpPanel.SetActive(false);
		helpButton.CloseButton.SetActive(false);
		return gc;
	}
}
