/*
 * Drives one enemy. At start it takes a random whole-number health from the MobSpawner's stage
 * range, colours its sprite by that health, gives its LineRenderer the same colour at low alpha,
 * and shows the health as text through the GameController. Each frame it walks toward the world
 * origin unless the run is over, and the line's second point moves with it. Touching an object
 * tagged "Base" ends the run. ChooseColor maps health bands to hex colour strings, and the small
 * hex helpers turn those strings into a Color.
 */
using UnityEngine;
using UnityEngine.UI;

public class Enemy : MonoBehaviour
{
    public double hp; // снимает урон с атак
    public Text hpText;
    MobSpawner MS;
    Transform enemyTransform;
    LineRenderer line;
    public float speed;
    SpriteRenderer sr;
    void Start()
    {
        // Components and the spawner are fetched first because ChooseColor and the line colours
        // below read sr, line and MS.
        line = GetComponent<LineRenderer>();
        sr = gameObject.GetComponent<SpriteRenderer>();
        MS = FindObjectOfType<MobSpawner>();
        enemyTransform = gameObject.GetComponent<Transform>();
        // Random.Range on floats can return either bound. Casting to long drops the fraction, so a
        // range of 10 to 60 that yields 37.8 gives hp 37.
        hp = (long)Random.Range(MS.hpOnStageMin, MS.hpOnStageMax);
        ChooseColor();
        line.startColor = new Color(sr.color.r, sr.color.g, sr.color.b, 0.15f);
        line.endColor = new Color(sr.color.r, sr.color.g, sr.color.b, 0.15f);
        // The speed is drawn from the stage's range.
        speed = Random.Range(MS.speedOnStageMin, MS.speedOnStageMax);
        hpText.text = MS.GC.ToMyNumber(hp);
    }
    void Update()
    {
        // Once the GameController reports death the enemy stops moving, but its line still follows
        // it.
        if (!MS.GC.isDead)
        {
            Move();
        }
        // Index 1 is the line's far end, and it is moved to the enemy every frame.
        line.SetPosition(1, enemyTransform.position);
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        // Any collision with an object tagged Base ends the run through GameController.Die,
        // whatever the enemy's health.
        if(other.gameObject.tag == "Base")
        {
            MS.GC.Die();
        }
    }
    void Move()
    {
        // MoveTowards never overshoots, so the enemy stops exactly at the origin. At speed 2 and a
        // 0.02 s frame it moves 0.04 units.
        float step = speed * Time.deltaTime; // calculate distance to move
        enemyTransform.position = Vector3.MoveTowards(enemyTransform.position, new Vector3(0, 0), step);
    }
    public void ChooseColorLine()
    {
        // Copies the sprite colour at alpha 0.15, so it must run after sr.color is set.
        line.startColor = new Color(sr.color.r, sr.color.g, sr.color.b, 0.15f);
        line.endColor = new Color(sr.color.r, sr.color.g, sr.color.b, 0.15f);
    }
    public void ChooseColor() // Выбирает цвет врага в зависимости от количества хп
    {
        // Each band excludes its lower bound and includes its upper one: hp 300 falls in the
        // second band and 301 in the third. Zero and negative health also take the first band.
        // Because hp is a double, a value such as 50.5 takes the second band.
        if (hp <= 50)
        {
            sr.color = GetColorFromString("80FF98");
            ChooseColorLine();
        }
        else if (hp > 50 && hp <= 300)
        {
            sr.color = GetColorFromString("83FFD9");
            ChooseColorLine();
        }
        else if (hp > 300 && hp <= 750)
        {
            sr.color = GetColorFromString("73A7F9");
            ChooseColorLine();
        }
        else if (hp > 750 && hp <= 1200)
        {
            sr.color = GetColorFromString("F98DFF");
            ChooseColorLine();
        }
        else if (hp > 1200 && hp <= 1800)
        {
            sr.color = GetColorFromString("9988FF");
            ChooseColorLine();
        }
        else if (hp > 1800 && hp <= 2500)
        {
            sr.color = GetColorFromString("DBFF78");
            ChooseColorLine();
        }
        else if (hp > 2500 && hp <= 3000)
        {
            sr.color = GetColorFromString("FFEE76");
            ChooseColorLine();
        }
        else if (hp > 3000 && hp <= 3500)
        {
            sr.color = GetColorFromString("FFB573");
            ChooseColorLine();
        }
        else if (hp > 3500 && hp <= 4200)
        {
            sr.color = GetColorFromString("FC7272");
            ChooseColorLine();
        }
        else if (hp > 4200 && hp <= 4800)
        {
            sr.color = GetColorFromString("ED5D5A");
            ChooseColorLine();
        }
        else if (hp > 4800 && hp <= 5600)
        {
            sr.color = GetColorFromString("68E07C");
            ChooseColorLine();
        }
        else if (hp > 5600 && hp <= 7200)
        {
            sr.color = GetColorFromString("49CBE0");
            ChooseColorLine();
        }
        else if (hp > 7200 && hp <= 8000)
        {
            sr.color = GetColorFromString("2E87E0");
            ChooseColorLine();
        }
        else if (hp > 8000 && hp <= 8600)
        {
            sr.color = GetColorFromString("B95FE0");
            ChooseColorLine();
        }
        else if (hp > 8600 && hp <= 9300)
        {
            sr.color = GetColorFromString("8842E6");
            ChooseColorLine();
        }
        else if (hp > 9300 && hp <= 10000)
        {
            sr.color = GetColorFromString("AFE024");
            ChooseColorLine();
        }
        else if (hp > 10000 && hp <= 10800)
        {
            sr.color = GetColorFromString("E0DF24");
            ChooseColorLine();
        }
        else if (hp > 10800 && hp <= 11600)
        {
            sr.color = GetColorFromString("E0C31C");
            ChooseColorLine();
        }
        else if (hp > 11600 && hp <= 12600)
        {
            sr.color = GetColorFromString("ED2662");
            ChooseColorLine();
        }
        else if (hp > 12600 && hp <= 13600)
        {
            sr.color = GetColorFromString("F44545");
            ChooseColorLine();
        }
        else if (hp > 13600 && hp <= 14600)
        {
            sr.color = GetColorFromString("4BB75D");
            ChooseColorLine();
        }
        else if (hp > 14600 && hp <= 15600)
        {
            sr.color = GetColorFromString("31A4B7");
            ChooseColorLine();
        }
        else if (hp > 15600 && hp <= 16600)
        {
            sr.color = GetColorFromString("1C69B7");
            ChooseColorLine();
        }
        else if (hp > 16600 && hp <= 17600)
        {
            sr.color = GetColorFromString("881EB7");
            ChooseColorLine();
        }
        else if (hp > 17600 && hp <= 18600)
        {
            sr.color = GetColorFromString("7439C4");
            ChooseColorLine();
        }
        else if (hp > 18600 && hp <= 20000)
        {
            sr.color = GetColorFromString("8CB713");
            ChooseColorLine();
        }
        else if (hp > 20000 && hp <= 25000)
        {
            sr.color = GetColorFromString("B7B713");
            ChooseColorLine();
        }
        else if (hp > 25000 && hp <= 30000)
        {
            sr.color = GetColorFromString("B7A020");
            ChooseColorLine();
        }
        else if (hp > 30000 && hp <= 40000)
        {
            sr.color = GetColorFromString("C4003B");
            ChooseColorLine();
        }
        else if (hp > 40000 && hp <= 50000)
        {
            sr.color = GetColorFromString("C42F2B");
            ChooseColorLine();
        }
        else if (hp > 50000 && hp <= 65000)
        {
            sr.color = GetColorFromString("318C3E");
            ChooseColorLine();
        }
        else if (hp > 65000 && hp <= 80000)
        {
            sr.color = GetColorFromString("007C8C");
            ChooseColorLine();
        }
        else if (hp > 80000 && hp <= 95000)
        {
            sr.color = GetColorFromString("14538C");
            ChooseColorLine();
        }
        else if (hp > 95000 && hp <= 110000)
        {
            sr.color = GetColorFromString("661B8C");
            ChooseColorLine();
        }
        else if (hp > 110000 && hp <= 125000)
        {
            sr.color = GetColorFromString("5A2E99");
            ChooseColorLine();
        }
        else if (hp > 125000 && hp <= 140000)
        {
            sr.color = GetColorFromString("6C8C06");
            ChooseColorLine();
        }
        else if (hp > 140000 && hp <= 155000)
        {
            sr.color = GetColorFromString("8C8B06");
            ChooseColorLine();
        }
        else if (hp > 155000 && hp <= 170000)
        {
            sr.color = GetColorFromString("8C7915");
            ChooseColorLine();
        }
        else if (hp > 170000 && hp <= 185000)
        {
            sr.color = GetColorFromString("990E3C");
            ChooseColorLine();
        }
        else if (hp > 185000 && hp <= 200000)
        {
            sr.color = GetColorFromString("991D1B");
            ChooseColorLine();
        }
        else if(hp > 200000)
        {
            // Above 200000 each call picks a new random opaque colour. The int overload of
            // Random.Range excludes its maximum, so each channel runs from 0 to 254.
            sr.color = new Color32((byte)Random.Range(0, 255), (byte)Random.Range(0, 255), (byte)Random.Range(0, 255), 255);
            ChooseColorLine();
        }
    }
    int HexToDec(string hex)
    {
        // Parses base-16 text. Convert.ToInt32 throws a FormatException on characters that are not
        // hex digits.
        return System.Convert.ToInt32(hex, 16);
    }
    float HexToFloatNormalized(string hex)
    {
        // Scales a two-digit value from 0 to 255 down to 0 to 1, the range Color expects.
        return (HexToDec(hex) / 255f);
    }
    Color GetColorFromString(string hexString)
    {
        // Reads the first six characters as RRGGBB, so the string needs at least six. For
        // "FF0000", r = 255/255 = 1 and g = b = 0. The three-argument Color constructor leaves
        // alpha at 1.
        float r = HexToFloatNormalized(hexString.Substring(0, 2));
        float g = HexToFloatNormalized(hexString.Substring(2, 2));
        float b = HexToFloatNormalized(hexString.Substring(4, 2));
        return new Color(r, g, b);
    }
}
