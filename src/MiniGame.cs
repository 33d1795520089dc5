/*
 * Lets the player tap inside a fixed area to leave short-lived paint splashes. Each click that
 * checkPosition accepts spawns a splash as a child of this object at the click point. The splash
 * gets a random rotation, palette colour and sprite, and is removed after five seconds.
 */
using UnityEngine;

public class MiniGame : MonoBehaviour
{
    public GameObject SplashGO;

    Camera cam;

    public Sprite[] spriteSplashDB;

    int stageOnActivate = 4;

    private void Start()
    {
        cam = Camera.main;
    }


    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            if (checkPosition(cam.ScreenToWorldPoint(Input.mousePosition)) == true)
            {

                // Random.Range with int bounds gives whole degrees from 0 to 359.
                GameObject splash = Instantiate(SplashGO, transform.position, Quaternion.Euler(0, 0, Random.Range(0, 360)), gameObject.transform);


                splash.transform.position = cam.ScreenToWorldPoint(Input.mousePosition);
                // ScreenToWorldPoint keeps the camera's z, so this sets the splash's z back to 0.
                splash.transform.position -= new Vector3(0, 0, splash.transform.position.z);

                splash.GetComponent<SpriteRenderer>().color = paletteColor(Random.Range(0, 9));
                splash.GetComponent<SpriteRenderer>().sprite = spriteSplashDB[Random.Range(0, spriteSplashDB.Length)];
                Destroy(splash, 5);
            }
        }
    }

    /// <summary>
    /// Accepts a point inside either of two overlapping rectangles: x -4.8 to 4.8 with y -4.8 to 8,
    /// or x -4.8 to 4.6 with y -7.7 to 5.5. All bounds are exclusive.
    /// </summary>
    bool checkPosition(Vector3 pos)
    {
        Debug.Log(pos);

        if (pos.x > -4.8 && pos.y < 8 && pos.x < 4.8 && pos.y > -4.8)
        {
            return true;
        }
        else if (pos.x > -4.8 && pos.y > -7.7 && pos.x < 4.6 && pos.y < 5.5)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Uses the same nine hues as GameController's palette but with alpha 160, so splashes are
    /// translucent.
    /// </summary>
    Color32 paletteColor(int i)
    {
        switch (i)
        {
            case 0:
                return new Color32(255, 181, 115, 160);

            case 1:
                return new Color32(255, 238, 118, 160);

            case 2:
                return new Color32(219, 255, 120, 160);

            case 3:
                return new Color32(128, 255, 120, 160);

            case 4:
                return new Color32(131, 255, 217, 160);

            case 5:
                return new Color32(115, 167, 249, 160);

            case 6:
                return new Color32(153, 136, 255, 160);

            case 7:
                return new Color32(249, 141, 255, 160);

            case 8:
                return new Color32(252, 114, 114, 160);

            default:
                return new Color32(0, 0, 0, 160);
        }
    }
}
