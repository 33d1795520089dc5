/*
 * Runs the skin shop. OpenShop loads the skin and background sprites, shows the shop canvas and
 * paints the grid; BuyRandom spends coins to unlock a random locked skin; SetPlayerSkin equips a
 * skin the player owns. Ownership, the equipped skin, coins and the purchase count live in
 * PlayerPrefs. Grid cell i stands for skins[i], so the grid needs at least skinsNum children in
 * the same order as the loaded sprites. After a purchase, Update scrolls the grid toward the new
 * item's row.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shop : MonoBehaviour
{
    public GameObject shopCanvas;
    public GameObject inGameCanvas;
    public GameObject player;
    public int skinsNum;
    public int skinCost;
    public GameObject VideoReward;
    public GameObject POEBEN_DORVEVIK;
    public Transform grid;
    public RectTransform grid2;
    public GameObject startCollider;
    public GameObject miniGame;
    public GridLayoutGroup gridLayoutGroup;
    public RectTransform rtshop;
    private int currentPageNum;
    private Sprite[] skins;
    private Sprite[] backgrounds;

    public Text coinText;
    private Transform thisTransform;
    private Transform pages;
    private string curSkin;
    private bool lerp;
    private int nChild;
    private RectTransform boxAnchor;
    private GameController GC;
    private float heightGridGroup;
    private int visibleItemsInGrid;
    private float endItemsGrid;
    private float toYlerpCoord;
    // Start is called before the first frame update
    void Start()
    {
        // Rows are 210 units tall: a 700-unit view fits 3 whole rows (700/210 = 3.33), which
        // leaves endItemsGrid = 1 - 0.33 = 0.67 of a row.
        heightGridGroup = rtshop.rect.height;
        visibleItemsInGrid = (int)(heightGridGroup/210);
        endItemsGrid = 1 - (heightGridGroup/210 - visibleItemsInGrid);
        if (!PlayerPrefs.HasKey("FirstStart"))
        {
            // Only OpenShop writes FirstStart, so until the shop is first opened, every start
            // resets the equipped skin to 1default.
            PlayerPrefs.SetString("CurrentSkin", "1default");
        }
        GC = FindObjectOfType<GameController>();
        shopCanvas.SetActive(false);
        thisTransform = shopCanvas.transform;
        player.GetComponent<SpriteRenderer>().sprite =
            Resources.Load<Sprite>("Sprites/Skins/" + PlayerPrefs.GetString("CurrentSkin"));
    }

    public void OpenShop()
    {
        // Only this method fills skins, so SetPlayerSkin, UnlockItem and BuyRandom need OpenShop
        // to have run first.
        skins = Resources.LoadAll<Sprite>("Sprites/Skins");
        backgrounds = Resources.LoadAll<Sprite>("Sprites/Shop/Backgrounds");
        shopCanvas.SetActive(true);
        inGameCanvas.SetActive(false);
        miniGame.SetActive(false);
        SetItems();
        // On the first opening, skin 0 is given free and equipped, and the purchase count becomes
        // 1.
        if (!PlayerPrefs.HasKey("FirstStart"))
        {
            PlayerPrefs.SetInt("FirstStart", 1);
            PlayerPrefs.SetInt("PurchasedItems", 0);
            UnlockItem(0);
        }
    }

    private void SetItems()
    {
        for (int i = 0; i < skinsNum; i++)
        {
            Transform currentChild = grid.GetChild(i);
            if (PlayerPrefs.GetString("CurrentSkin") == skins[i].name)
            {
                // Backgrounds 6, 4 and 2 mark equipped, owned and locked cells; only the first two
                // set the icon colour to white.
                currentChild.GetComponent<Image>().sprite = backgrounds[6];
                currentChild.GetChild(0).GetComponent<Image>().color = Color.white;
            }
            else if (PlayerPrefs.GetInt("Sprite" + skins[i].name) != 0)
            {
                currentChild.GetComponent<Image>().sprite = backgrounds[4];
                currentChild.GetChild(0).GetComponent<Image>().color = Color.white;
            }
            else
            {
                currentChild.GetComponent<Image>().sprite = backgrounds[2];
            }

            currentChild.GetChild(0).GetComponent<Image>().sprite = skins[i];
        }

        coinText.text = PlayerPrefs.GetInt("Coins").ToString();
    }

    private void UnlockItem(int itemNum)
    {
        PlayerPrefs.SetInt("Sprite" + skins[itemNum].name, 1);
        PlayerPrefs.SetInt("PurchasedItems", PlayerPrefs.GetInt("PurchasedItems") + 1);
        SetPlayerSkin(itemNum);
    }

    public void SetPlayerSkin(int itemNum)
    {
        // A skin that is not owned is not equipped, but the grid is repainted either way.
        if (PlayerPrefs.GetInt("Sprite" + skins[itemNum].name) != 0)
        {
            player.GetComponent<SpriteRenderer>().sprite = skins[itemNum];
            PlayerPrefs.SetString("CurrentSkin", skins[itemNum].name);
        }

        SetItems();
    }

    public void BuyRandom()
    {
        // Needs fewer purchases than skins and enough coins; the purchase check also ensures the
        // search loop below reaches a locked skin.
        if (PlayerPrefs.GetInt("PurchasedItems") < skinsNum && PlayerPrefs.GetInt("Coins") >= skinCost)
        {
            int randomItem = UnityEngine.Random.Range(0, skinsNum);
            PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") - skinCost);
            coinText.text = PlayerPrefs.GetInt("Coins").ToString();
            GC.ReloadCoins();
            // Steps forward from the random pick, wrapping at skinsNum, until it reaches a skin
            // not yet owned.
            while (PlayerPrefs.GetInt("Sprite" + skins[randomItem].name) != 0)
            {
                randomItem = (randomItem + 1) % skinsNum;
            }

            UnlockItem(randomItem);
            nChild = randomItem;
            toYLerp();
            lerp = true;
        }
        else
        {
            Debug.Log("Stop ROFL, Bro");
        }
    }

    private void toYLerp()
    {
        // The grid has three columns, so nChild / 3 is the item's row; item 10 is row 3. Rows
        // below the visible count scroll to the top, and the row equal to it scrolls by the
        // leftover fraction (210 × 0.67 ≈ 140). Rows near the end are offset by that fraction as
        // well.
        int row = nChild / 3;
        if (row > visibleItemsInGrid && row < skinsNum / 3 - visibleItemsInGrid)
        {
            toYlerpCoord = row * 210;
        }
        else if (row < visibleItemsInGrid)
        {
            toYlerpCoord = 0;
        }
        else if (row == visibleItemsInGrid)
        {
            toYlerpCoord = 210*endItemsGrid;
        }
        else if (row >= skinsNum / 3 - visibleItemsInGrid)
        {
            toYlerpCoord = (row - visibleItemsInGrid) * 210 + 210*endItemsGrid;
        }
    }

    public void CloseShop()
    {
        shopCanvas.SetActive(false);
        inGameCanvas.SetActive(true);
        miniGame.SetActive(true);
    }

    public void ReloadCoins()
    {
        coinText.text = PlayerPrefs.GetInt("Coins").ToString();
    }

    // Update is called once per frame
    private void Update()
    {
        if (lerp)
        {
            // Closes a fraction of the gap to toYlerpCoord on y each frame, scaled by ten times
            // the frame time; scrolling stops once within 5 units.
            grid2.anchoredPosition = Vector3.Lerp(grid2.anchoredPosition,
                new Vector3(grid2.anchoredPosition.x, toYlerpCoord, 0), Time.deltaTime * 10);
            if (Mathf.Abs(grid2.anchoredPosition.y-toYlerpCoord) < 5)
            {
                lerp = false;
            }
        }
    }
}
