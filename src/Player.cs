/*
 * Turns mouse drags into slingshot throws of the player's rigidbody and resolves what the player
 * touches: enemies lose health equal to the current damage, and pickups add damage or coins.
 * Update reads the mouse button each frame while GC reports a started, live, unpaused game, and
 * the drag vector built there drives both the aiming preview and the final force. DealDamage
 * raises damage by 5 on each kill and starts or extends a kill chain. The BonusScore coroutine
 * scores that chain on a 0.1-second tick, sharing bonusScore, killEnemyBonus and the _smoke and
 * _fire effect objects with DealDamage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    private Vector3 startMousePos;
    private Vector3 endMousePos;
    /// <summary>
    /// Press position minus current pointer position, so it points opposite the drag; it is the
    /// preview direction while held and the throw force on release.
    /// </summary>
    private Vector3 calculatedRange;
    [SerializeField] private Transform preview;
    [SerializeField] private GameObject arrow;
    public Rigidbody2D playerRB;
    [Range(0, 10)]
    public float throwForce;
    [SerializeField] public Text damageText;
    public int killAmount;
    /// <summary>
    /// Raised by 1 per damage pickup and by 5 per kill; nothing in this class ever lowers it.
    /// </summary>
    public double damage = 1;
    private GameController GC;
    [SerializeField] private GameObject hitEffect;
    [SerializeField] private GameObject splashEffect;
    [SerializeField] private GameObject splashSprite;
    public Animator PlayerAnimator;
    [SerializeField] private AudioSource SplashSound;
    [SerializeField] private AudioSource DamageSound;
    [SerializeField] private AudioSource BarrierSound;
    [SerializeField] private AudioSource DamageBoostSound;
    [SerializeField] private AudioSource Fire;
    /// <summary>
    /// Drag length in screen pixels at which the preview reaches its largest scale.
    /// </summary>
    private float MAXIMUM_PULL = 500;

    [SerializeField] private RectTransform dmg;
    [SerializeField] private Transform playerTransform;
    public GameObject plusOne;
    public Sprite[] spriteSplashDB;
    public GameObject StandartEffect;
    public GameObject SmokeEffect;
    public GameObject FireEffect;
    public Base _base;
    public Transform[] eyes;
    /// <summary>
    /// True while a kill chain is open; DealDamage sets it and only BonusScore clears it, when the
    /// chain times out.
    /// </summary>
    private bool bonusScore;
    /// <summary>
    /// Kills in the current chain; DealDamage increments it and BonusScore polls it to detect new
    /// kills.
    /// </summary>
    private int killEnemyBonus;
    private GameObject _smoke;
    private GameObject _fire;

    void Start()
    {
        damageText.text = damage.ToString();
        GC = FindObjectOfType<GameController>();
    }

    // Update is called once per frame
    private void Update()
    {
        // Input, eye tracking and the damage label position all freeze unless the game has
        // started, the player is alive and the game is not paused.
        if (GC.startGame && !GC.isDead && !GC.pause)
        {
            // throw player
            if (Input.GetMouseButtonDown(0)) //if down pull the slingshot.
            {
                // Both ends start at the press point so the first held frame yields a zero range,
                // and velocity is cleared so the throw starts from rest.
                startMousePos = Input.mousePosition;
                endMousePos = Input.mousePosition;
                playerRB.velocity = Vector2.zero;
            }

            if (Input.GetMouseButton(0))
            {
                // The pointer is refreshed first, so the range follows this frame's position.
                endMousePos = Input.mousePosition;
                calculatedRange = startMousePos - endMousePos;

                // The preview appears only once either axis differs by more than 0.2 pixels, so a
                // tap without movement shows nothing.
                if (calculatedRange.x > 0.2f || calculatedRange.y > 0.2f || calculatedRange.x < -0.2f ||
                    calculatedRange.y < -0.2f)
                {
                    PreviewOn();
                }
            }

            if (Input.GetMouseButtonUp(0)) // throw is when you release 
            {
                // The release point ends the pull, so a move in the release frame counts too.
                endMousePos = Input.mousePosition;
                calculatedRange = startMousePos - endMousePos;
                // Force is the pixel range times throwForce: a 200-pixel leftward drag with
                // throwForce 2 pushes with 400 units to the right.
                playerRB.AddForce(calculatedRange * throwForce);
                PreviewOff();
            }

            // Keeps the damage label 0.8 units to the right of the player every frame.
            dmg.transform.position = playerTransform.position + new Vector3(0.8f, 0);
            // The eyes turn only while a nearest enemy is set.
            if (GC.MS._base.nearEnemy != null)
            {
                LookAt(GC.MS._base.nearEnemy);
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "Barrier")
        {
            if (GC.sound)
            {
                BarrierSound.Play();
            }
        }
    }

    /// <summary>
    /// Each tag is checked in its own if, so a contact is handled by whichever branch matches its
    /// tag.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Enemy")
        {
            // Damage goes to the enemy's Enemy component; the hit effect is parented to the enemy
            // and removed after one second.
            DealDamage(damage, other.gameObject.GetComponent<Enemy>());
            var _hitEffect = Instantiate(hitEffect, other.transform);
            Destroy(_hitEffect, 1);
        }

        if (other.tag == "PlusDamage")
        {
            // A pickup adds 1 to damage and 1 to score, and is destroyed so it cannot be collected
            // twice.
            damage += 1;
            var marker = Instantiate(plusOne);
            marker.transform.position = other.gameObject.transform.position;
            Destroy(marker, 1);
            GC.PlusScore(1);
            Destroy(other.gameObject);
            damageText.text = damage.ToString();
            PlayerAnimator.SetTrigger("Damage");
            if (GC.sound)
            {
                DamageBoostSound.Play();
            }
        }

        if (other.tag == "Coin")
        {
            GC.PlusCoin(1);
            Destroy(other.gameObject);
        }
        // Unlike a coin, the chest is not destroyed, so every new contact plays its animation
        // again and grants another coin.
        if (other.tag == "Chest")
        {
            other.GetComponent<Animator>().SetTrigger("TakeShot");
            other.GetComponent<ParticleSystem>().Play();
            GC.PlusCoin(1);
        }
    }

    /// <summary>
    /// Subtracts hitDamage from the enemy's hp. At 0 or below the enemy is destroyed, counted and
    /// scored through the chain; otherwise its label and colour update and 1 point is added.
    /// Example: damage 1 against hp 3 leaves 2 and adds 1 score, and a later kill lifts damage from
    /// 1 to 6.
    /// </summary>
    private void DealDamage(double hitDamage, Enemy enemy)
    {
        enemy.hp -= hitDamage; // decreases objects hp
        if (GC.sound)
        {
            DamageSound.Play();
        }

        if (enemy.hp <= 0) // if it falls below destroy target
        {
            Destroy(enemy.gameObject); // destroy box
            killAmount++; // +1 on counter
            _base.DeleteInList(enemy.transform);
            damage += 5; // increase damage
            damageText.text = GC.ToMyNumber(damage); // send change to Damage_Text
            DieEnemyAnimation(enemy);
            GC.MS.slider.value++;
            if (GC.sound)
            {
                SplashSound.Play();
            }

            // The first kill outside a chain clears leftover smoke and fire and starts a fresh
            // coroutine; later kills only bump the counter the running coroutine watches.
            if (!bonusScore)
            {
                Destroy(_smoke);
                Destroy(_fire);
                killEnemyBonus = 1;
                bonusScore = true;
                StartCoroutine(BonusScore());
            }
            else
            {
                killEnemyBonus++;
            }
        }
        else
        {
            enemy.hpText.text = GC.ToMyNumber(enemy.hp);
            GC.PlusScore(1);
            enemy.ChooseColor();
        }
    }

    /// <summary>
    /// Runs once per chain on a 0.1-second tick. The first tick awards 3 points. Each tick that
    /// sees more kills resets the timer and awards points by chain length: 2 gives 6, 3 gives 9
    /// plus smoke, 4 gives 12 plus fire, and 5 or more gives 15. A tick with no new kill adds 0.1,
    /// so about 50 quiet ticks (5 seconds) end the chain. Example: three kills close together score
    /// 3 + 6 + 9.
    /// </summary>
    IEnumerator BonusScore()
    {
        float allTime = 0;
        float endTime = 5;
        bool firstkill = false;
        int killEnemy = 1;
        while (bonusScore)
        {
            if (killEnemy == 1 && !firstkill)
            {
                firstkill = true;
                GC.PlusScore(3);
                Debug.Log("FirstKill");
            }

            if (killEnemy < killEnemyBonus)
            {
                allTime = 0;
                // Jumps straight to the latest count, so if two kills land within one tick only
                // the higher tier is awarded.
                killEnemy = killEnemyBonus;
                switch (killEnemy)
                {
                    case 2:
                        GC.PlusScore(6);
                        break;
                    case 3:
                        GC.PlusScore(9);
                        StandartEffect.SetActive(false);
                        // Kept in the shared field so the next tier, DealDamage or the chain's end
                        // can destroy it.
                        _smoke = Instantiate(SmokeEffect, playerTransform);
                        break;
                    case 4:
                        Destroy(_smoke);
                        StandartEffect.SetActive(false);
                        _fire = Instantiate(FireEffect, playerTransform);
                        GC.PlusScore(12);
                        if (GC.sound)
                        {
                            Fire.Play();
                        }

                        break;
                    case 5:
                        StandartEffect.SetActive(false);
                        GC.PlusScore(15);
                        break;
                    default:
                        GC.PlusScore(15);
                        break;
                }
            }
            else
            {
                allTime += 0.1f;
            }

            // Ending restores the standard effect, clears bonusScore and stops at once, so the next
            // kill starts a new coroutine that this one can't end.
            if (allTime >= endTime)
            {
                bonusScore = false;
                Destroy(_fire);
                Destroy(_smoke);
                StandartEffect.SetActive(true);
                yield break;
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Spawns a star burst tinted to the enemy's sprite colour, a randomly chosen and randomly
    /// rotated splash at 160 alpha that lasts 5 seconds, a camera shake, and a plus-one marker at
    /// the player. Unity destroys objects at the end of the frame, so the enemy's components are
    /// still readable here after Destroy was called.
    /// </summary>
    void DieEnemyAnimation(Enemy _enemy)
    {
        Color32 color = _enemy.GetComponent<SpriteRenderer>().color;
        //create star effect
        var effectIns = Instantiate(splashEffect, _enemy.gameObject.transform.position, Quaternion.identity);
        ParticleSystem.MainModule main = effectIns.GetComponent<ParticleSystem>().main;
        main.startColor = (Color)color;
        Destroy(effectIns, 1);
        //create splash effect
        var effectSplash = Instantiate(splashSprite, _enemy.gameObject.transform.position,
            Quaternion.Euler(0, 0, Random.Range(0, 360)));
        // spriteSplashDB must hold at least one sprite; the integer Random.Range excludes its
        // upper bound, so every index it returns is valid.
        effectSplash.GetComponent<SpriteRenderer>().sprite = spriteSplashDB[Random.Range(0, spriteSplashDB.Length)];
        effectSplash.GetComponent<SpriteRenderer>().color = new Color32(color.r, color.g, color.b, 160);
        Destroy(effectSplash, 5);
        EZCameraShake.CameraShaker.Instance.ShakeOnce(2f, 4f, .1f, 1f);

        var marker = Instantiate(plusOne);
        marker.transform.position = playerTransform.position;
        Destroy(marker, 1);
    }

    void PreviewOn()
    {
        preview.gameObject.SetActive(true);
        arrow.SetActive(true);
        // Points the arrow's parent along the throw direction, which is opposite the drag.
        preview.parent.up = calculatedRange.normalized * -1;
        // Scale grows from 0.3 to 0.5 with drag length; Lerp clamps, so a 250-pixel pull gives 0.4
        // and anything past 500 stays at 0.5.
        preview.localScale = Vector3.Lerp(new Vector3(0.3f, 0.3f, 1f), new Vector3(0.5f, 0.5f, 1f),
            calculatedRange.magnitude / MAXIMUM_PULL);
    }

    void PreviewOff()
    {
        preview.gameObject.SetActive(false);
        arrow.SetActive(false);
    }

    /// <summary>
    /// Turns the local x axis of both eyes toward the target; eyes needs at least two entries.
    /// </summary>
    void LookAt(Transform _transform)
    {
        eyes[0].right = _transform.position - eyes[0].position;
        eyes[1].right = _transform.position - eyes[1].position;
    }
}
