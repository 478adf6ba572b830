/*
 * Runs a shop panel that either stands alone in its own scene (IsShopHome) or sits inside gameplay
 * as a hidden overlay. Coin is read from GameData into a local field when the object is enabled.
 * Item and in-app purchase handlers change only that field, the TxtTotalCoin label and
 * OnUpdateCoin events. The total is written back to GameData in OnDisable. Each purchase outcome
 * is reported by sliding PanelTip in and back out with a short message, while two tab buttons
 * switch between the item list and the in-app list.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class ShopManager : MonoBehaviour
{
    /// <summary>
    /// Picks the mode: true means the shop has its own scene, where Escape and the close button
    /// load "Home"; false means it is an overlay that listens for player HP and bullet changes and
    /// starts hidden.
    /// </summary>
    public bool IsShopHome = false;
    public GameObject GuiInapp;
    public GameObject GuiItem;
    public Button BtGuiItem;
    public Button BtGuiInapp;
    public Sprite[] StateBtGuiItem;
    public Sprite[] StateBtGuiInapp;

    public Button Item1;
    public Button Item2;
    public Button Item3;
    public Button Item4;

    public Button Inapp1;
    public Button Inapp2;
    public Button Inapp3;
    public Button Inapp4;

    public Button BtCloseShop;

    [Header("Text UI")]
    public Text[] TxtCoinInapps;
    public Text[] TxtPriceInapps;
    public Text[] TxtPriceItems;
    public Text TxtTotalCoin;
    /// <summary>
    /// Working copy of the player's coins; GameData is only updated from it in OnDisable, so
    /// purchases made while the shop is open are not stored until the object is disabled.
    /// </summary>
    private int Coin;

    [Header("Price")]
    public int[] CoinInapps;
    /// <summary>
    /// Shown with a "$" suffix in Start; the product IDs charged in the in-app handlers are fixed
    /// strings and do not read this array.
    /// </summary>
    public float[] PriceInapps;
    public int[] PriceItems;

    public GameObject PanelTip;

    [Header(" Info Character")]
    public Text TxtHp;
    [Header(" Info Character")]
    public Text TxtDamage;
    [Header(" Info Character")]
    public Text TxtBulletNumber;

    // Use this for initialization
    void Awake()
    {
        if (IsShopHome)
        {
        }
        else
        {
            // Listeners are registered only in overlay mode, so TxtHp and TxtBulletNumber only
            // follow live player values there; in home mode they keep the values written at the
            // end of Awake.
            this.RegisterListener(EventID.OnPlayerBulletChanged, (sender, param) => OnPlayerBulletChanged((int)param));
            this.RegisterListener(EventID.OnPlayerHpChanged, (sender, param) => OnPlayerHpChanged((int)param));
            // Called directly so Coin and TxtTotalCoin are filled before the object is deactivated
            // on the next line, leaving the overlay hidden until gameplay shows it.
            OnEnable();
            gameObject.SetActive(false);
        }
        // Starts the bullet label at 10 over the maximum, and the HP label at full, until a change
        // event arrives.
        TxtBulletNumber.text = 10 + "/" + GameData.MaxBulletPlayer;
        TxtHp.text = GameData.MaxHpPlayer + "/" + GameData.MaxHpPlayer;
    }
    /// <summary>
    /// Unity calls Start only once the object is first active, so in overlay mode the labels and
    /// button listeners below are set up the first time the shop is shown, not in Awake.
    /// </summary>
    void Start()
    {
        // Each loop runs over the Text array's length and indexes the matching value array, so
        // CoinInapps, PriceInapps and PriceItems must be at least as long as their label arrays or
        // Start throws.
        for (int i = 0; i < TxtPriceInapps.Length; i++)
        {
            TxtPriceInapps[i].text = PriceInapps[i] + "$";
        }
        for (int i = 0; i < TxtCoinInapps.Length; i++)
        {
            TxtCoinInapps[i].text = CoinInapps[i].ToString();
        }
        for (int i = 0; i < TxtPriceItems.Length; i++)
        {
            TxtPriceItems[i].text = PriceItems[i].ToString();
        }
        BtGuiItem.onClick.AddListener(() => OnBtGuiItemClickEvent());
        BtGuiInapp.onClick.AddListener(() => OnBtGuiInappClickEvent());

        Inapp1.onClick.AddListener(() => OnBtBuyInapp1ClickEvent());
        Inapp2.onClick.AddListener(() => OnBtBuyInapp2ClickEvent());
        Inapp3.onClick.AddListener(() => OnBtBuyInapp3ClickEvent());
        Inapp4.onClick.AddListener(() => OnBtBuyInapp4ClickEvent());
        Item1.onClick.AddListener(() => OnBtBuyItem1ClickEvent());
        Item2.onClick.AddListener(() => OnBtBuyItem2ClickEvent());
        Item3.onClick.AddListener(() => OnBtBuyItem3ClickEvent());
        Item4.onClick.AddListener(() => OnBtBuyItem4ClickEvent());
        BtCloseShop.onClick.AddListener(() => OnBtCloseShopClickEvent());

    }

    /// <summary>
    /// Runs on every activation, so reopening the shop reloads the coin total from GameData.
    /// </summary>
    void OnEnable()
    {
        LogCustom.Info("OnEnable Shop");
        Coin = GameData.GetCoin();
        TxtTotalCoin.text = Coin.ToString();
    }
    void OnDisable()
    {
        GameData.SaveCoin(Coin);
    }
    // Update is called once per frame
    void Update()
    {
        if (IsShopHome)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                SceneManager.LoadScene("Home");
            }

        }
    }

    void OnPlayerBulletChanged(int v)
    {
        TxtBulletNumber.text = v + "/" + GameData.MaxBulletPlayer;
    }

    void OnPlayerHpChanged(int v)
    {
        TxtHp.text = v + "/" + GameData.MaxHpPlayer;
    }

    void OnBtCloseShopClickEvent()
    {
        if (IsShopHome)
        {
            SceneManager.LoadScene("Home");
        }
        else
        {
            // In overlay mode, closing is left to GamePlayManager, with true passed to it.
            GamePlayManager.instance.OnCloseShopInMap(true);
        }
    }

    void OnBtBuyItem1ClickEvent()
    {
        // Bullets are sold only while the player is below the maximum; the buy posts
        // OnPlayerBuyItem1 with 10 as its argument.
        if (Coin >= PriceItems[0] && GameData.CurrentPlayerBullet < GameData.MaxBulletPlayer)
        {
            GoogleAnalyticManager.Instance.ReportEvent(EventCategory.BuyBullet, "BuyBullet");
            Coin -= PriceItems[0];
            SoundManager.instance.PlaySoundButtonBuy();
            // Tip pattern used throughout: PanelTip bounces up to anchored Y 35 over 0.5s, waits
            // 1s, then bounces back down to -70 over 0.5s, so each message stays in view for about
            // two seconds.
            PanelTip.GetComponent<RectTransform>().DOAnchorPosY(35, 0.5f).SetEase(Ease.OutBounce).OnComplete(() =>
            {
                PanelTip.GetComponent<RectTransform>().DOAnchorPosY(-70, 0.5f).SetDelay(1).SetEase(Ease.OutBounce);
            });
            PanelTip.transform.GetChild(0).GetComponent<Text>().text = "You Received 15 Bullet";

            TxtTotalCoin.text = Coin.ToString();
            this.PostEvent(EventID.OnUpdateCoin, Coin);
            this.PostEvent(EventID.OnPlayerBuyItem1, 10);
        }
        else if (GameData.CurrentPlayerBullet >= GameData.MaxBulletPlayer)
        {
            SoundManager.instance.PlaySoundButtonClick();
            PanelTip.GetComponent<RectTransform>().DOAnchorPosY(35, 0.5f).SetEase(Ease.OutBounce).OnComplete(() =>
            {
                PanelTip.GetComponent<RectTransform>().DOAnchorPosY(-70, 0.5f).SetDelay(1).SetEase(Ease.OutBounce);
            });
            PanelTip.transform.GetChild(0).GetComponent<Text>().text = "You Have Max Bullet";
        }
        else
        {
            SoundManager.instance.PlaySoundButtonClick();
            PanelTip.GetComponent<RectTransform>().DOAnchorPosY(35, 0.5f).SetEase(Ease.OutBounce).OnComplete(() =>
            {
                PanelTip.GetComponent<RectTransform>().DOAnchorPosY(-70, 0.5f).SetDelay(1).SetEase(Ease.OutBounce);
            });
            PanelTip.transform.GetChild(0).GetComponent<Text>().text = "You Dont Have Enough Coin";

        }
    }

    void OnBtBuyItem2ClickEvent()
    {
        // Same three-way pattern as item 1, applied to HP against GameData.MaxHpPlayer; a
        // successful buy posts OnPlayerBuyItem2 with 50.
        if (Coin >= PriceItems[1] && GameData.CurrentPlayerHP < GameData.MaxHpPlayer)
        {
            GoogleAnalyticManager.Instance.ReportEvent(EventCategory.BuyHealth, "BuyHealth");
            Coin -= PriceItems[1];
            SoundManager.instance.PlaySoundButtonBuy();

            PanelTip.GetComponent<RectTransform>().DOAnchorPosY(35, 0.5f).SetEase(Ease.OutBounce).OnComplete(() =>
            {
                PanelTip.GetComponent<RectTransform>().DOAnchorPosY(-70, 0.5f).SetDelay(1).SetEase(Ease.OutBounce);
            });
            PanelTip.transform.GetChild(0).GetComponent<Text>().text = "You Received 50 Health";

            TxtTotalCoin.text = Coin.ToString();
            this.PostEvent(EventID.OnUpdateCoin, Coin);
            this.PostEvent(EventID.OnPlayerBuyItem2, 50);
        }
        else if (GameData.CurrentPlayerHP >= GameData.MaxHpPlayer)
        {
            SoundManager.instance.PlaySoundButtonClick();
            PanelTip.GetComponent<RectTransform>().DOAnchorPosY(35, 0.5f).SetEase(Ease.OutBounce).OnComplete(() =>
            {
                PanelTip.GetComponent<RectTransform>().DOAnchorPosY(-70, 0.5f).SetDelay(1).SetEase(Ease.OutBounce);
            });

            PanelTip.transform.GetChild(0).GetComponent<Text>().text = "You Have Max Health";
        }
        else
        {
            SoundManager.instance.PlaySoundButtonClick();
            PanelTip.GetComponent<RectTransform>().DOAnchorPosY(35, 0.5f).SetEase(Ease.OutBounce).OnComplete(() =>
            {
                PanelTip.GetComponent<RectTransform>().DOAnchorPosY(-70, 0.5f).SetDelay(1).SetEase(Ease.OutBounce);
            });
            PanelTip.transform.GetChild(0).GetComponent<Text>().text = "You Dont Have Enough Coin";
        }
    }

    void OnBtBuyItem3ClickEvent()
    {
        // Items 3 and 4 have no cap check, and on success they post their events with no argument
        // and show no tip, only the buy sound.
        if (Coin >= PriceItems[2])
        {
            SoundManager.instance.PlaySoundButtonBuy();
            // Example: Coin 120 and PriceItems[2] 100 leave Coin at 20. The label and the
            // OnUpdateCoin event both carry 20.
            Coin -= PriceItems[2];
            TxtTotalCoin.text = Coin.ToString();
            this.PostEvent(EventID.OnUpdateCoin, Coin);
            this.PostEvent(EventID.OnPlayerBuyItem3);
        }
        else
        {
            SoundManager.instance.PlaySoundButtonClick();
            PanelTip.GetComponent<RectTransform>().DOAnchorPosY(35, 0.5f).SetEase(Ease.OutBounce).OnComplete(() =>
            {
                PanelTip.GetComponent<RectTransform>().DOAnchorPosY(-70, 0.5f).SetDelay(1).SetEase(Ease.OutBounce);
            });
            PanelTip.transform.GetChild(0).GetComponent<Text>().text = "You Dont Have Enough Coin";
        }
    }

    void OnBtBuyItem4ClickEvent()
    {
        if (Coin >= PriceItems[3])
        {
            SoundManager.instance.PlaySoundButtonBuy();
            Coin -= PriceItems[3];
            TxtTotalCoin.text = Coin.ToString();
            this.PostEvent(EventID.OnUpdateCoin, Coin);
            this.PostEvent(EventID.OnPlayerBuyItem4);
        }
        else
        {
            SoundManager.instance.PlaySoundButtonClick();
            PanelTip.GetComponent<RectTransform>().DOAnchorPosY(35, 0.5f).SetEase(Ease.OutBounce).OnComplete(() =>
            {
                PanelTip.GetComponent<RectTransform>().DOAnchorPosY(-70, 0.5f).SetDelay(1).SetEase(Ease.OutBounce);
            });
            PanelTip.transform.GetChild(0).GetComponent<Text>().text = "You Dont Have Enough Coin";
        }
    }

    void OnBtBuyInapp1ClickEvent()
    {
        // The coin grant happens inside the purchase callback, so Coin, the label and the event
        // change only after InAppManager reports a result; a failure leaves Coin untouched and
        // shows "Buy Failed".
        InAppManager.Instance.PurchaseProduct("m_inapp_199", (buy) =>
        {
            if (buy.success)
            {
                GoogleAnalyticManager.Instance.ReportEvent(EventCategory.InAppSuccess, "Buy 1.99$");
                // Adds the pack size from CoinInapps[0]; the same index builds the tip text below,
                // so the shown amount always matches what was added.
                Coin += CoinInapps[0];
                TxtTotalCoin.text = Coin.ToString();
                this.PostEvent(EventID.OnUpdateCoin, Coin);

                PanelTip.GetComponent<RectTransform>().DOAnchorPosY(35, 0.5f).SetEase(Ease.OutBounce).OnComplete(() =>
                {
                    PanelTip.GetComponent<RectTransform>().DOAnchorPosY(-70, 0.5f).SetDelay(1).SetEase(Ease.OutBounce);
                });
                PanelTip.transform.GetChild(0).GetComponent<Text>().text = "You Received " + CoinInapps[0] + " Coin";
            }
            else
            {
                GoogleAnalyticManager.Instance.ReportEvent(EventCategory.InAppFail, "Buy 1.99$");
                PanelTip.GetComponent<RectTransform>().DOAnchorPosY(35, 0.5f).SetEase(Ease.OutBounce).OnComplete(() =>
                {
                    PanelTip.GetComponent<RectTransform>().DOAnchorPosY(-70, 0.5f).SetDelay(1).SetEase(Ease.OutBounce);
                });
                PanelTip.transform.GetChild(0).GetComponent<Text>().text = "Buy Failed";
            }
        });
    }

    void OnBtBuyInapp2ClickEvent()
    {
        SoundManager.instance.PlaySoundButtonClick();
        InAppManager.Instance.PurchaseProduct("m_inapp_4_99", (buy) =>
        {
            if (buy.success)
            {
                GoogleAnalyticManager.Instance.ReportEvent(EventCategory.InAppSuccess, "Buy 4.99$");
                // Items 2 to 4 play a click sound before the purchase request, and then follow the
                // same grant-or-fail path as item 1 with CoinInapps[1], [2] and [3].
                Coin += CoinInapps[1];
                TxtTotalCoin.text = Coin.ToString();
                this.PostEvent(EventID.OnUpdateCoin, Coin);

                PanelTip.GetComponent<RectTransform>().DOAnchorPosY(35, 0.5f).SetEase(Ease.OutBounce).OnComplete(() =>
                {
                    PanelTip.GetComponent<RectTransform>().DOAnchorPosY(-70, 0.5f).SetDelay(1).SetEase(Ease.OutBounce);
                });
                PanelTip.transform.GetChild(0).GetComponent<Text>().text = "You Received " + CoinInapps[1] + " Coin";
            }
            else
            {
                GoogleAnalyticManager.Instance.ReportEvent(EventCategory.InAppFail, "Buy 4.99$");
                PanelTip.GetComponent<RectTransform>().DOAnchorPosY(35, 0.5f).SetEase(Ease.OutBounce).OnComplete(() =>
                {
                    PanelTip.GetComponent<RectTransform>().DOAnchorPosY(-70, 0.5f).SetDelay(1).SetEase(Ease.OutBounce);
                });
                PanelTip.transform.GetChild(0).GetComponent<Text>().text = "Buy Failed";
            }
        });
    }

    void OnBtBuyInapp3ClickEvent()
    {
        SoundManager.instance.PlaySoundButtonClick();
        InAppManager.Instance.PurchaseProduct("m_inapp_9_99", (buy) =>
        {
            if (buy.success)
            {
                GoogleAnalyticManager.Instance.ReportEvent(EventCategory.InAppSuccess, "Buy 9.99$");
                Coin += CoinInapps[2];
                TxtTotalCoin.text = Coin.ToString();
                this.PostEvent(EventID.OnUpdateCoin, Coin);

                PanelTip.GetComponent<RectTransform>().DOAnchorPosY(35, 0.5f).SetEase(Ease.OutBounce).OnComplete(() =>
                {
                    PanelTip.GetComponent<RectTransform>().DOAnchorPosY(-70, 0.5f).SetDelay(1).SetEase(Ease.OutBounce);
                });
                PanelTip.transform.GetChild(0).GetComponent<Text>().text = "You Received " + CoinInapps[2] + " Coin";
            }
            else
            {
                GoogleAnalyticManager.Instance.ReportEvent(EventCategory.InAppFail, "Buy 9.99$");
                PanelTip.GetComponent<RectTransform>().DOAnchorPosY(35, 0.5f).SetEase(Ease.OutBounce).OnComplete(() =>
                {
                    PanelTip.GetComponent<RectTransform>().DOAnchorPosY(-70, 0.5f).SetDelay(1).SetEase(Ease.OutBounce);
                });
                PanelTip.transform.GetChild(0).GetComponent<Text>().text = "Buy Failed";
            }
        });
    }

    void OnBtBuyInapp4ClickEvent()
    {
        SoundManager.instance.PlaySoundButtonClick();
        InAppManager.Instance.PurchaseProduct("iapp_49_99", (buy) =>
        {
            if (buy.success)
            {
                GoogleAnalyticManager.Instance.ReportEvent(EventCategory.InAppSuccess, "Buy 49.99$");

                // As in the other packs, this raised Coin is only persisted when OnDisable calls
                // GameData.SaveCoin.
                Coin += CoinInapps[3];
                TxtTotalCoin.text = Coin.ToString();
                this.PostEvent(EventID.OnUpdateCoin, Coin);
                PanelTip.GetComponent<RectTransform>().DOAnchorPosY(35, 0.5f).SetEase(Ease.OutBounce).OnComplete(() =>
                {
                    PanelTip.GetComponent<RectTransform>().DOAnchorPosY(-70, 0.5f).SetDelay(1).SetEase(Ease.OutBounce);
                });
                PanelTip.transform.GetChild(0).GetComponent<Text>().text = "You Received " + CoinInapps[3] + " Coin";
            }
            else
            {
                GoogleAnalyticManager.Instance.ReportEvent(EventCategory.InAppFail, "Buy 49.99$");
                PanelTip.GetComponent<RectTransform>().DOAnchorPosY(35, 0.5f).SetEase(Ease.OutBounce).OnComplete(() =>
                {
                    PanelTip.GetComponent<RectTransform>().DOAnchorPosY(-70, 0.5f).SetDelay(1).SetEase(Ease.OutBounce);
                });
                PanelTip.transform.GetChild(0).GetComponent<Text>().text = "Buy Failed";
            }
        });
    }

    /// <summary>
    /// Tab switch: index 0 of a sprite array is drawn on the tab whose panel is shown and index 1
    /// on the other, so both arrays need at least two sprites.
    /// </summary>
    void OnBtGuiInappClickEvent()
    {
        SoundManager.instance.PlaySoundButtonClick();
        GuiItem.SetActive(false);
        GuiInapp.SetActive(true);
        BtGuiItem.GetComponent<Image>().sprite = StateBtGuiItem[1];
        BtGuiInapp.GetComponent<Image>().sprite = StateBtGuiInapp[0];

    }

    /// <summary>
    /// Mirror of OnBtGuiInappClickEvent: shows the item panel, hides the in-app panel and swaps the
    /// two tab sprites.
    /// </summary>
    void OnBtGuiItemClickEvent()
    {
        SoundManager.instance.PlaySoundButtonClick();
        GuiItem.SetActive(true);
        GuiInapp.SetActive(false);
        BtGuiItem.GetComponent<Image>().sprite = StateBtGuiItem[0];
        BtGuiInapp.GetComponent<Image>().sprite = StateBtGuiInapp[1];
    }
}
