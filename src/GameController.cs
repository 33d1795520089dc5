/*
 * Runs one round of the game and the menus around it. It starts the spawner and the player, adds
 * the score that callers pass in, counts coins, and on death freezes time, shows the death screen
 * and saves coins and records to PlayerPrefs. The saved keys "Score", "Coins", "Sound" and
 * "PlayerDamage" carry progress between scene loads: restart reloads scene 0 and Start reads them
 * back. MobSpawner calls back into it for stage colours and score, and UI buttons drive StartGame,
 * Pause, Resurrect and the restarts. A consumable purchase adds coins straight to the saved total
 * and refreshes both coin displays.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour 
{
    /// <summary>
    /// Score for the current run only. It starts at zero on each scene load and reaches PlayerPrefs
    /// "Score" only in Die, when it beats the saved best.
    /// </summary>
    int score;
    [SerializeField] private Text scoreText;
    
    public bool startGame;

    [SerializeField] private GameObject panel;

    public MobSpawner MS;

    [SerializeField] private Text commentText;

    public Animator UIAnimator;

    public Player PS;

    [SerializeField] private GameObject diePanel; 

    [SerializeField] private Text scoreindead;

    [SerializeField] private Text bestscoreindead;

    [SerializeField] private Text stageindead;

    public bool isDead;

    /// <summary>
    /// Coins picked up this run. They are shown in coinText but not saved until Die or
    /// restartInPause adds them to the stored total.
    /// </summary>
    public int coinCount;
    [SerializeField] private Text coinText;
    [SerializeField] private Text highScore;
    [SerializeField] private Text coinsInMenu;

    /// <summary>
    /// True until the first Die of a run. Together with diff it keeps a revived run from banking
    /// the same coins twice.
    /// </summary>
    bool firstdie;

    public bool haveAd;
    /// <summary>
    /// Coins already banked by the first death. Later deaths and restartInPause subtract this from
    /// coinCount.
    /// </summary>
    int diff;

    public bool sound;

    public bool pause;

    [SerializeField] private Sprite soundOn;
    [SerializeField] private Sprite soundOff;
    [SerializeField] private Image soundImage;

    [SerializeField] private GameObject pausePanel;

    [SerializeField] public GameObject buttonADSinDieMenu;

    public Image thisLevelSR;
    public Image nextLevelSR;
    public Image sliderSR;
    public Image fillareaSR;
    public Image backgroundareaSR;
    public Image panelNextLevel;
    public SpriteRenderer baseSR;

    [SerializeField] string[] comments;

    public GameObject miniGame;

    public GameObject ressurectionGO;
    public GameObject particleDieBase;

    /// <summary>
    /// Set by the one allowed revive. Die then hides the revive option.
    /// </summary>
    bool resurrected;

    public GameObject hearhbroke;

    public GameObject plusCoinsInDieMenu;

    private void Start()
    {
        startGame = false;

        isDead = false;

        MS = FindObjectOfType<MobSpawner>();
        PS = FindObjectOfType<Player>();


        // Time.timeScale is global and survives a scene reload, so this clears any freeze left by
        // Die or Pause.
        Time.timeScale = 1;

        firstdie = true;

        // A first launch has no "Sound" key, so sound defaults to on before Load reads it.
        if (!PlayerPrefs.HasKey("Sound"))
        {
            PlayerPrefs.SetInt("Sound", 1);
        }
        Load();

        Application.targetFrameRate = 60;
        // Subscribes every time the scene loads; OnDestroy takes the handler off again.
        PurchaseManager.OnPurchaseConsumable += PurchaseManager_OnPurchaseConsumable;
    }

    private void OnDestroy()
    {
        PurchaseManager.OnPurchaseConsumable -= PurchaseManager_OnPurchaseConsumable;
    }

    /// <summary>
    /// Coins go straight to the saved total, not to coinCount, so the run's banking does not touch
    /// them. Product ids not listed add nothing but still refresh both displays.
    /// </summary>
    private void PurchaseManager_OnPurchaseConsumable(UnityEngine.Purchasing.PurchaseEventArgs args)
    {
        switch (args.purchasedProduct.definition.id)
        {
            case "coins_100":
                PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + 100);
                break;
            case "coins_250":
                PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + 250);
                break;
            case "coins_600":
                PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + 600);
                break;
        }

        FindObjectOfType<Shop>().ReloadCoins();
        ReloadCoins();
    }

    public void StartGame()
    {
        startGame = true;
        miniGame.SetActive(false);

        StartCoroutine(MS.SpawnEnemyDelay());

        PS.PlayerAnimator.SetTrigger("Spawn");
        UIAnimator.SetTrigger("StartGame");
        UIAnimator.SetTrigger("Tutorial");

        // Damage is kept as text so the double written back by Die and restartInPause round-trips.
        // A first run stores "1".
        if (PlayerPrefs.HasKey("PlayerDamage"))
        {
            PS.damage = System.Convert.ToDouble(PlayerPrefs.GetString("PlayerDamage"));
        }
        else
        {
            PlayerPrefs.SetString("PlayerDamage", 1.ToString());
            PS.damage = System.Convert.ToInt64(PlayerPrefs.GetString("PlayerDamage"));
        }

        PS.damageText.text = ToMyNumber(PS.damage);
    }

    /// <summary>
    /// Divides by 1000 until the value is under 1000, counting the steps as an index into suffix.
    /// For 1500 there is one step: value 1.5, digit 15, and 15 % 10 = 5, so the test fails and the
    /// result is "1.50K". For 2000 the value is 2 and digit is 20 with remainder 0, giving "2K".
    /// Values under 1000 print as they are, e.g. "999".
    /// </summary>
    public string ToMyNumber(double value)
    {
        char[] suffix = new char[] {
            ' ', 'K', 'M','B','T',         // Thousand, Million, Billion, Trillion,
            'q', 'Q', 's','S','o','N',     // Quadrillion, Quintillion, Sextillion, Septillion, Octillion, Nonillion,
        };
        int magnitude = 0;
        while (value >= 1000)
        {
            magnitude++;
            value /= 1000.0;
        }
        // != remove ".00"
        if (magnitude == 0)
        {
            return string.Format("{0}", value);
        }
        // base on King example, ToString('0.00') give us "1.00K",see?. So if we want "#,##" return "1K"                                                  
        double digit = (value * 10);  // ==> digit = 1.00 * 10 = 10
        // suffix has eleven entries, so 11 or more steps (1e33 and up) print with two decimals and
        // no suffix.
        if (magnitude >= suffix.Length)//overflow
        {
            return string.Format("{0:N2}", value);
        }

        if (digit == (digit - (digit % 10)))//Check a number whether has decimal point
            return string.Format("{0}{1}", value, suffix[magnitude]);
        else
            return string.Format("{0:N2}{1}", value, suffix[magnitude]);
    }

    /// <summary>
    /// Saves the new state at once so Load restores it after the next scene reload.
    /// </summary>
    public void TurnSound()
    {
        if (sound == true)
        {
            sound = false;
            PlayerPrefs.SetInt("Sound", 0);
            soundImage.sprite = soundOff;
        }
        else
        {
            sound = true;
            PlayerPrefs.SetInt("Sound", 1);
            soundImage.sprite = soundOn;
        }
    }

    /// <summary>
    /// Ends the run: it sets timeScale to 0, plays the death effects and fills the death screen.
    /// The current damage is saved first so it survives the scene reload.
    /// </summary>
    public void Die()
    {
        isDead = true;

        PlayerPrefs.SetString("PlayerDamage", PS.damage.ToString());

        GameObject particle = Instantiate(particleDieBase, new Vector3(0,0,0), Quaternion.identity);
        Destroy(particle, 2.5f);

        UIAnimator.SetTrigger("Die");

        UpdateInDead();

        PS.PlayerAnimator.SetTrigger("Rip");
        MS._base.baseAnim.SetTrigger("Rip");

        Destroy(Instantiate(hearhbroke), 2);

        // Once the single revive has been used, the revive option is switched off.
        if (resurrected)
        {
            ressurectionGO.SetActive(false);
        }


        Time.timeScale = 0;

        PS.GetComponent<TrailRenderer>().enabled = false;

        // Only a new record updates the death-screen best. Otherwise it keeps the value Load put
        // there.
        if (PlayerPrefs.GetInt("Score") < score)
        {
            PlayerPrefs.SetInt("Score", score);
            bestscoreindead.text = ToMyNumber(score);
        }

        // Example: 10 coins at the first death bank 10 and set diff to 10. After Resurrect,
        // picking up 5 more makes coinCount 15, so the second death banks 15 - 10 = 5.
        if (firstdie)
        {

            PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + coinCount);
            diff = coinCount;
            firstdie = false;
        }
        else
        {
            PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + coinCount - diff);
        }

        // The plus-coins button is shown only when a rewarded video is ready to play.
        if (AppodealScript.isReadyRewardedVideo())
        {
            plusCoinsInDieMenu.SetActive(true);
        }
        else
        {
            plusCoinsInDieMenu.SetActive(false);
        }

        AppodealScript.showInterstitial();
    }

    /// <summary>
    /// Fills the menu best score, coin count and sound icon from PlayerPrefs. Start calls it only
    /// after making sure "Sound" exists.
    /// </summary>
    public void Load()
    {
        highScore.text = ToMyNumber(PlayerPrefs.GetInt("Score"));
        bestscoreindead.text = ToMyNumber(PlayerPrefs.GetInt("Score"));
        coinsInMenu.text = PlayerPrefs.GetInt("Coins").ToString();

        if (PlayerPrefs.GetInt("Sound") == 1)
        {
            sound = true;
            soundImage.sprite = soundOn;
        }
        else
        {
            sound = false;
            soundImage.sprite = soundOff;
        }
    }

    public void startLevelColor()
    {
        // Random.Range with int bounds excludes 9, so indices 0..8 match the nine palette cases in
        // paletteColor.
        thisLevelSR.color = paletteColor(UnityEngine.Random.Range(0, 9));
        nextLevelSR.color = paletteColor(UnityEngine.Random.Range(0, 9));
        sliderSR.color = thisLevelSR.color;
        fillareaSR.color = thisLevelSR.color;
        // The background is the next colour darkened by 40 per channel, with alpha left alone. The
        // lowest palette channel is 114, so no channel drops below 74.
        backgroundareaSR.color = nextLevelSR.color - new Color32(40, 40, 40, 0);
    }


    /// <summary>
    /// Moves the upcoming colour into the current slot and draws a new upcoming one, keeping slider
    /// and background in step the way startLevelColor does.
    /// </summary>
    public void nextLevelColor()
    {
        thisLevelSR.color = nextLevelSR.color;
        nextLevelSR.color = paletteColor(UnityEngine.Random.Range(0, 9));
        sliderSR.color = thisLevelSR.color;
        fillareaSR.color = thisLevelSR.color;
        backgroundareaSR.color = nextLevelSR.color - new Color32(40, 40, 40, 0);
    }



    public void UpdateInDead()
    {
        scoreindead.text = ToMyNumber(score);
        stageindead.text = MS.stageNum.ToString();
    }

    /// <summary>
    /// Score grows with the stage: a hit worth 5 on stage 3 adds 15. Values of 3 or less show a
    /// plain white "+N". Larger ones add a random phrase from comments, shown in a random palette
    /// colour.
    /// </summary>
    public void PlusScore(int _score)
    {
        int newScore = _score * MS.stageNum;

        if (_score <= 3)
        {
            commentText.color = Color.white;
            commentText.text = "+" + ToMyNumber(newScore);
        }
        else
        {
            commentText.text = comments[Random.Range(0, comments.Length)] + " +" + ToMyNumber(newScore);
            commentText.color = paletteColor(UnityEngine.Random.Range(0, 9));
        }
       

        UIAnimator.SetTrigger("Comment");

        
        score += newScore;
        scoreText.text = ToMyNumber(score);
    }

    /// <summary>
    /// Indices 0 to 8 give nine opaque colours. Any other index falls back to black.
    /// </summary>
    Color32 paletteColor(int i)
    {
        switch (i)
        {
            case 0:
                return new Color32(255, 181, 115, 255);

            case 1:
                return new Color32(255, 238, 118, 255);

            case 2:
                return new Color32(219, 255, 120, 255);

            case 3:
                return new Color32(128, 255, 120, 255);

            case 4:
                return new Color32(131, 255, 217, 255);

            case 5:
                return new Color32(115, 167, 249, 255);

            case 6:
                return new Color32(153, 136, 255, 255);

            case 7:
                return new Color32(249, 141, 255, 255);

            case 8:
                return new Color32(252, 114, 114, 255);

            default:
                return new Color32(0, 0, 0, 255);
        }
    }

    public void PlusCoin(int _coin)
    {
        coinCount += _coin;
        coinText.text = coinCount.ToString();
    }

    public void ReloadCoins()
    {
        coinsInMenu.text = PlayerPrefs.GetInt("Coins").ToString();
    }

    /// <summary>
    /// Reloading scene 0 reruns Start, so run fields reset while PlayerPrefs keep the banked
    /// values.
    /// </summary>
    public void restart()
    {
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Leaving from pause banks the run's coins that no death has banked yet: after a revive,
    /// only those picked up since the first death.
    /// </summary>
    public void restartInPause()
    {
        // Saves damage as Die does, so leaving mid-run keeps it.
        PlayerPrefs.SetString("PlayerDamage", PS.damage.ToString());

        PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + coinCount - diff);
        AppodealScript.showInterstitial();
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Works once per run. It calls each Enemy-tagged object's ExplosionForce2D with 100 times its
    /// Power, centred on the origin, then unfreezes time and puts the player back at the origin at
    /// rest. firstdie stays false, so the next Die banks only coins gained after the first death.
    /// </summary>
    public void Resurrect()
    {
        if (!resurrected)
        {
            GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

            for(int i = 0;i< enemies.Length; i++)
            {
                ExplosionForce2D EF = enemies[i].GetComponent<ExplosionForce2D>();
                EF.AddExplosionForce(enemies[i].GetComponent<Rigidbody2D>(), EF.Power * 100,new Vector3 (0, 0, 0), EF.Radius);

                Debug.Log(i);
            }


            isDead = false;

            UIAnimator.SetTrigger("Res");

            Time.timeScale = 1;
            PS.transform.position = Vector3.zero;
            PS.playerRB.velocity = Vector3.zero;
            PS.GetComponent<TrailRenderer>().enabled = true;

            resurrected = true;
        }
    }

    /// <summary>
    /// Pausing sets timeScale to 0, which also stalls the spawner's WaitForSeconds waits until play
    /// resumes.
    /// </summary>
    public void Pause()
    {
        if (pause == false)
        {
            Time.timeScale = 0f;
            pause = true;
            pausePanel.SetActive(true);
        }
        else
        {
            Time.timeScale = 1;
            pause = false;
            pausePanel.SetActive(false);
        }
    }
}
