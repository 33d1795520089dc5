/*
 * Drives the stage loop. It reads the saved stage and derives enemy health, spawn delay and enemy
 * count from it, then spawns enemies on an ellipse around the origin until the player's kills
 * reach the stage's drawn count. NewStage then shows a chest for five seconds, advances and saves
 * the stage, and restarts the spawn loop. GameController starts the first loop from StartGame and
 * supplies the stage colours, and each enemy is registered with the base.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MobSpawner : MonoBehaviour
{
    public GameObject enemyGO;

    public float radius = 5;

    public GameController GC;

    public GameObject chest;

    Player PS;

    public long hpOnStageMin;       //Значения hp в диапозоне от . до .
    public long hpOnStageMax;

    public float speedOnStageMin;       //Значения скорости в диапозоне от
    public float speedOnStageMax;        //до

    public float delayMin;              //Задержка между спавном от . до .
    public float delayMax;

    public int amountEnemyMin;         //Количество врагов за уровень от . до .
    public int amountEnemyMax;

    float floor;                        //Позиция пола

    public int enemyAmount;             //Стартовое число врагов

    /// <summary>
    /// Loaded from "StageNum" in Awake, so progress survives a scene reload. GameController also
    /// multiplies score by it.
    /// </summary>
    public int stageNum;                //Переменная для номера стадии

    public Text stageText;              //Текст для вывода номера стадии

    /// <summary>
    /// Counts spawns this stage. It is reset together with killAmount in NewStage.
    /// </summary>
    public int enemySpawned;             //Переменная для подсчета количества врагов

    public Slider slider;

    public Text currentLevelText;
    public Text nextLevelText;

    public Base _base;

    public GameObject hearth;

    private void Awake()
    {
        GC = FindObjectOfType<GameController>();

        if (PlayerPrefs.HasKey("StageNum"))
        {
            stageNum = PlayerPrefs.GetInt("StageNum");
        
        }
        else
        {
            PlayerPrefs.SetInt("StageNum", 1);
            stageNum = PlayerPrefs.GetInt("StageNum");
        }

        

        stageText.text = stageNum.ToString();

        StartValues();
    }

    // Start is called before the first frame update
    void Start()
    {
        PS = FindObjectOfType<Player>();

        // Int Random.Range excludes the max, so the count runs from amountEnemyMin to
        // amountEnemyMax - 1.
        enemyAmount = Random.Range(amountEnemyMin, amountEnemyMax);

        slider.maxValue = enemyAmount;
        currentLevelText.text = stageNum.ToString();
        nextLevelText.text = (stageNum + 1).ToString();
    }

    /// <summary>
    /// Integer division in stageNum / 5 happens before the 0.5 factor, so the multiplier is 1 below
    /// stage 10 and 2 for stages 10 to 19. Stage 1 gives health 1 to 3. Stage 10 gives 1 + 9 * 84 *
    /// 2 + 30 = 1543 up to 3 + 9 * 93 * 2 + 30 = 1707. The stage * 3 bonus starts at stage 5.
    /// </summary>
    void StartValues()
    {

        //HP
        hpOnStageMin = 1 + (stageNum - 1) * 28 * 3 * (1 + (int)(stageNum / 5 * 0.5f));
        hpOnStageMax = 3 + (stageNum - 1) * 31 * 3 * (1 + (int)(stageNum / 5 * 0.5f));
        if (stageNum / 5 != 0)
        {
            hpOnStageMin += stageNum * 3;
            hpOnStageMax += stageNum * 3;
        }

        //delay
        delayMin = 0.1f;
        // The max delay falls by 0.03 a stage, from 2.97 at stage 1 to 1.23 at stage 59, then
        // stays at 1.
        if (stageNum < 60)
        {
            delayMax = 3 - stageNum * 0.03f;
        }
        else
        {
            delayMax = 1;
        }
        
        //amount
        if (stageNum < 30)
        {
            // Stage 10 gives 8 + 7 = 15 up to 13 + 7 = 20. From stage 30 the range is fixed.
            amountEnemyMin = 8 + (int)(stageNum * 0.72f);
            amountEnemyMax = 13 + (int)(stageNum * 0.72f);

        }
        else
        {
            amountEnemyMin = 29;
            amountEnemyMax = 34;

        }

        //speed
        speedOnStageMin = 0.4f;
        speedOnStageMax = 0.7f;


        stageText.text = stageNum.ToString();
        GC.startLevelColor();
    }

    /// <summary>
    /// Recalculates the same values as StartValues for the next stage, draws its enemy count and
    /// saves it.
    /// </summary>
    void Increase()
    {
        stageNum++;

        //HP
        hpOnStageMin = 1 + (stageNum-1) * 28  * 3* (1 + (int)(stageNum / 5 * 0.5f));
        hpOnStageMax = 3 + (stageNum-1) * 31  * 3 * (1 + (int)(stageNum / 5 * 0.5f));
        if (stageNum / 5 != 0)
        {
            hpOnStageMin += stageNum * 3;
            hpOnStageMax += stageNum * 3;
        }


        //delay
        delayMin = 0.1f;
        if (stageNum < 60)
        {
            delayMax = 3 - stageNum * 0.03f;
        }
        else
        {
            delayMax = 1;
        }

        //amount
        if (stageNum < 30)
        {
            amountEnemyMin = 8 + (int)(stageNum * 0.72f);
            amountEnemyMax = 13 + (int)(stageNum * 0.72f);

        }
        else
        {
            amountEnemyMin = 29;
            amountEnemyMax = 34;

        }

        //speed
        speedOnStageMin = Random.Range(0.4f,0.6f);
        // Unlike StartValues, later stages draw their speed bounds at random.
        speedOnStageMax = Random.Range(0.7f,0.9f);



        stageText.text = stageNum.ToString();

        currentLevelText.text = stageNum.ToString();
        nextLevelText.text = (stageNum + 1).ToString();

        // Saving here means a stage counts as reached as soon as it begins.
        PlayerPrefs.SetInt("StageNum",stageNum);

        enemyAmount = Random.Range(amountEnemyMin, amountEnemyMax);
        // The progress slider restarts empty with the newly drawn count as its maximum.
        slider.value = 0;
        slider.maxValue = enemyAmount;
    }
    
    /// <summary>
    /// Places the enemy on an ellipse around the origin, radius wide and 1.5 times radius tall, and
    /// registers it with the base.
    /// </summary>
    public void SpawnEnemy()
    {
        float angleCircle = Random.Range(0f, 360f);
        float posX = Mathf.Cos(angleCircle) * radius;
        float posY = Mathf.Sin(angleCircle) * radius * 1.5f;

        GameObject enemyObject = Instantiate(enemyGO, new Vector3(posX, posY), Quaternion.identity);
        

        enemySpawned += 1;


        _base.AddInList(enemyObject.transform);
    }
    

  
    /// <summary>
    /// The five-second wait uses scaled time, so a pause or death lengthens it. killAmount and
    /// enemySpawned are reset before the loop restarts; otherwise SpawnEnemyDelay would see the old
    /// kill count and end the new stage at once.
    /// </summary>
    public IEnumerator NewStage()
    {
        
        GameObject chestGO = Instantiate(chest, new Vector3(0,-2.45f), Quaternion.identity);

        GC.nextLevelSR.color = GC.thisLevelSR.color;
        GC.panelNextLevel.color = GC.thisLevelSR.color;

        Destroy(Instantiate(hearth), 2);

        yield return new WaitForSeconds(5f);
        Destroy(chestGO);
        GC.UIAnimator.SetTrigger("NewStage");

        PS.killAmount = 0;
        enemySpawned = 0;

        Increase();
        GC.nextLevelColor();
        StartCoroutine(SpawnEnemyDelay());
    }
    
    /// <summary>
    /// Polls every 0.1 s, plus any spawn delay. While kills and spawns are both short of
    /// enemyAmount, it waits a random delay and spawns. Once all are spawned it only waits. When
    /// kills reach the count, it stops and starts NewStage, which starts a fresh loop.
    /// </summary>
    public IEnumerator SpawnEnemyDelay()
    {
        bool active = true;

        while (active == true)
        {
            if (PS.killAmount < enemyAmount && enemySpawned<enemyAmount)
            {

                if (enemySpawned < enemyAmount)
                {
                    float time = Random.Range(delayMin, delayMax);
                    yield return new WaitForSeconds(time);
                    SpawnEnemy();
                }
            }
            else if (PS.killAmount>=enemyAmount)
            {
                active = false;
                StartCoroutine(NewStage());
            }

            yield return new WaitForSeconds(0.1f);
           
        }
    }
}
