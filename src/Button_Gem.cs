/*
 * Runs one shop slot: LoadItem reads the owned count from PlayerPrefs under "item" plus id,
 * SetupItem draws the slot as owned or buyable, and Start registers the object in
 * GameController.GemsItems. A click, if the player's level is high enough, stores this slot as
 * BuyController.CurrentItem and opens the purchase dialog. BuyItem and SellItem change Amount,
 * save it and redraw the slot. Each redraw writes Richness times Amount into GemValuesReport and
 * has GameController recompute the total.
 */
using UnityEngine;
using UnityEngine.UI;

public class Button_Gem : MonoBehaviour {

    public GameObject GameController;
    public GameObject BuyController;
    public Sprite EmptySprite;
    public Sprite ItemSprite;
    public GameObject Bag;
    public Text TEXT_Amount;
    public Text TEXT_Description;
    /// <summary>
    /// Index into GemsItems and GemValuesReport and suffix of the saved key, so it must be within
    /// both arrays; slots sharing an id overwrite each other.
    /// </summary>
    public int id;
    public string GemName;
    public int Price;
    /// <summary>
    /// Value per unit; for example Richness 5 with Amount 3 reports 15.
    /// </summary>
    public int Richness;
    /// <summary>
    /// Minimum level to open the dialog and to buy; selling ignores it.
    /// </summary>
    public int Level;
    public int Amount;
    public GameObject DIALOG_CANVAS;
    public GameObject GemBuyDialogTxt;
    public GameObject GemBuyDialogControls;

    void Start () 
    {
        LoadItem();
        GameController.GetComponent<GameController>().GemsItems[id] = this.gameObject;
    }

    void OnMouseDown()
    {
        // Below the required level a click does nothing, not even the sound.
        if (GameController.GetComponent<GameController>().Level >= Level)
        {
            GameController.GetComponent<GameController>().SOUNDS_Click.GetComponent<AudioSource>().Play();
            ShowBuyDialog();
        }
    }

    // Показывает окошко подтверждения покупки
    private void ShowBuyDialog()
    {
        // BuyDialogParams reads CurrentItem in OnEnable, so it is set before the dialog objects
        // are activated.
        BuyController.GetComponent<BuyController>().CurrentItem = this.gameObject;
        // Turns off the other slots' colliders while the dialog is open; HideBuyDialog turns them
        // back on.
        GameController.GetComponent<GameController>().EnableGemScreenColliders(false);
        DIALOG_CANVAS.SetActive(true);
        GemBuyDialogTxt.SetActive(true);
        GemBuyDialogControls.SetActive(true);
        // Draws this slot above lower-ordered sprites until HideBuyDialog resets it to 0.
        this.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 10;
    }

    // Кнопка "закрыть окошко покупки"
    public void HideBuyDialog()
    {
        GameController.GetComponent<GameController>().SOUNDS_Click.GetComponent<AudioSource>().Play();
        GameController.GetComponent<GameController>().EnableGemScreenColliders(true);
        DIALOG_CANVAS.SetActive(false);
        GemBuyDialogTxt.SetActive(false);
        GemBuyDialogControls.SetActive(false);
        this.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 0;
    }

    public void BuyItem()
    {
        // Balance must be at least Price: 100 against Price 100 passes, 99 fails, with no
        // feedback.
        if (GameController.GetComponent<GameController>().Level >= Level && GameController.GetComponent<GameController>().Balance >= Price)
        {
            GameController.GetComponent<GameController>().SOUNDS_NewGem.GetComponent<AudioSource>().Play();
            // SetBalance gets -Price here and Price in SellItem, so each call moves the balance by
            // one unit's price.
            GameController.GetComponent<GameController>().SetBalance(-Price);
            GameController.GetComponent<GameController>().SetMinimalBetAmount();
            GameController.GetComponent<GameController>().CheckIfNeedsAds();
            Amount++;
            SaveItem();
            SetupItem();
        }
    }

    /// <summary>
    /// Refunds the full Price; at Amount 0 nothing happens, so the count never goes below zero.
    /// </summary>
    public void SellItem()
    {
        if (Amount > 0)
        {
            GameController.GetComponent<GameController>().SOUNDS_Click.GetComponent<AudioSource>().Play();
            Amount--;
            SaveItem();
            SetupItem();
            GameController.GetComponent<GameController>().SetBalance(Price);
            GameController.GetComponent<GameController>().SetMinimalBetAmount();
            GameController.GetComponent<GameController>().CheckIfNeedsAds();
        }
    }

    private void SetupItem()
    {
        if (Amount > 0)
        {
            //Имеется предмет в наличии
            this.gameObject.GetComponent<SpriteRenderer>().sprite = ItemSprite;
            Bag.GetComponent<SpriteRenderer>().enabled = true;
            TEXT_Description.text = string.Empty;
            TEXT_Amount.text = string.Empty + Amount;
        }
        else
        {
            //Выставляем в виде "слот для покупки нового предмета"
            this.gameObject.GetComponent<SpriteRenderer>().sprite = EmptySprite;
            Bag.GetComponent<SpriteRenderer>().enabled = false;
            TEXT_Amount.text = string.Empty;
            //Если достигли необходимого уровня
            if (GameController.GetComponent<GameController>().GetLevelFromPrefs() >= Level)
            {
                TEXT_Description.text = "Buy now!";
                TEXT_Description.color = Color.white;
            } else
            {
                TEXT_Description.text = "Level " + Level + "\n is required";
                TEXT_Description.color = Color.gray;
            }
        }
        //Обновить ценность колоды
        GameController.GetComponent<GameController>().GemValuesReport[id] = Richness * Amount;
        GameController.GetComponent<GameController>().CalcRichness();
    }

    private void SaveItem()
    {
        PlayerPrefs.SetInt("item" + id, Amount);
    }

    private void LoadItem()
    {
        // With no saved key, Amount becomes 0 and replaces any value set in the Inspector.
        if (PlayerPrefs.HasKey("item" + id))
        {
            Amount = PlayerPrefs.GetInt("item" + id, Amount);
        } else {
            Amount = 0;
        }
        SetupItem();
    }

    // Срабатывает если изменился необходимый уровень
    public void OnLevelChange()
    {
        //Если слот пуст
        if (Amount == 0) {
            // Only empty slots are relabelled; unlike SetupItem, this leaves the sprite and bag as
            // they are.
            if (GameController.GetComponent<GameController>().Level >= Level)
            {
                TEXT_Description.text = "Buy now!";
                TEXT_Description.color = Color.white;
            }
            else
            {
                TEXT_Description.text = "Level " + Level + "\n is required";
                TEXT_Description.color = Color.gray;
            }
        }
    }
}
