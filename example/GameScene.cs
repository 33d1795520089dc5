/*
 * Builds the game's one scene in code, as Unity's scene file would: every object, prefab and
 * field that the scripts read. The art it assigns is blank sprites; the skins come from the game's
 * Resources folder.
 */
using System.Reflection;
using EZCameraShake;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Host.Start registers Build as the builder of scene 0, and Engine.LoadScene runs it after
/// destroying the old scene's objects; GameScene keeps no state of its own.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// The GameObject constructor registers each object made here with the engine, and
    /// Engine.LoadScene sends Awake only after Build returns, so every field wired below is set
    /// before any Awake, Start or Update reads it.
    /// </summary>
    public static void Build()
    {
        Screen.width = 1080;
        Screen.height = 1920;

        GameObject camera = Make("Main Camera", null, "MainCamera");
        camera.transform.position = new Vector3(0, 0, -10);
        // With the screen size set above, ScreenToWorldPoint maps one pixel to 2 × 9 / 1920 =
        // 0.009375 units, so the screen centre (540, 960) lands on the camera's (0, 0) and the
        // view spans 18 units high and about 10.1 wide.
        camera.AddComponent<Camera>().orthographicSize = 9;
        // CameraShaker.Awake, which runs after Build, takes the local position set above, (0, 0,
        // -10), as the point the camera goes back to once every shake ends.
        camera.AddComponent<CameraShaker>();

        GameObject gameCanvas = Make("GameCanvas");
        GameObject shopCanvas = Make("ShopCanvas");
        Sprite[] splashes = { Blank("Splash1"), Blank("Splash2"), Blank("Splash3") };

        // The mini game, before a run: its splashes are its children.
        GameObject miniGame = Make("MiniGame");
        MiniGame mini = miniGame.AddComponent<MiniGame>();
        // Prefab keeps Splash out of the scene; its SpriteRenderer is added afterwards, so each
        // copy made by Instantiate has one too.
        mini.SplashGO = Prefab("Splash");
        mini.SplashGO.AddComponent<SpriteRenderer>();
        mini.spriteSplashDB = splashes;

        // The base at the centre, with its eyes.
        GameObject baseObject = Make("Base", null, "Base");
        baseObject.AddComponent<CircleCollider2D>().radius = 1;
        Base theBase = baseObject.AddComponent<Base>();
        theBase.baseAnim = baseObject.AddComponent<Animator>();
        theBase.eyes = new[] { Make("BaseEyeL", baseObject).transform, Make("BaseEyeR", baseObject).transform };

        // The player, resting on the base.
        GameObject playerObject = Make("Player");
        playerObject.AddComponent<SpriteRenderer>();
        playerObject.AddComponent<TrailRenderer>();
        // Player and base both start at the origin; with radii 0.5 and 1 their circles overlap
        // until the centres are 1.5 units apart, and the engine reports a contact only when a pair
        // starts to overlap.
        playerObject.AddComponent<CircleCollider2D>().radius = 0.5f;
        Player player = playerObject.AddComponent<Player>();
        player.PlayerAnimator = playerObject.AddComponent<Animator>();
        player.playerRB = playerObject.AddComponent<Rigidbody2D>();
        player.playerRB.drag = 2.5f;
        player.throwForce = 2;
        player._base = theBase;
        theBase.playerAnim = player.PlayerAnimator;
        player.eyes = new[] { Make("EyeL", playerObject).transform, Make("EyeR", playerObject).transform };
        player.StandartEffect = Make("StandartEffect", playerObject);
        player.SmokeEffect = Prefab("Smoke");
        player.FireEffect = Prefab("Fire");
        player.plusOne = Prefab("PlusOne");
        player.spriteSplashDB = splashes;
        // Preview and arrow hang from one pivot and start inactive, so Engine.Active leaves them
        // out until they are set active.
        GameObject pivot = Make("ArrowPivot", playerObject);
        GameObject preview = Make("Preview", pivot);
        GameObject arrow = Make("Arrow", pivot);
        preview.SetActive(false);
        arrow.SetActive(false);
        Text damage = Label("Damage", gameCanvas);
        player.damageText = damage;
        GameObject splashEffect = Prefab("StarEffect");
        splashEffect.AddComponent<ParticleSystem>();
        GameObject splashSprite = Prefab("KillSplash");
        splashSprite.AddComponent<SpriteRenderer>();
        Wire(player, "preview", preview.transform);
        Wire(player, "arrow", arrow);
        Wire(player, "dmg", damage.transform);
        Wire(player, "playerTransform", playerObject.transform);
        Wire(player, "hitEffect", Prefab("HitEffect"));
        Wire(player, "splashEffect", splashEffect);
        Wire(player, "splashSprite", splashSprite);
        // Each sound gets its own child object whose name is also the field it fills, which is how
        // Host's show command lists the plays of each sound.
        foreach (string sound in new[] { "SplashSound", "DamageSound", "BarrierSound", "DamageBoostSound", "Fire" })
        {
            Wire(player, sound, Make(sound, playerObject).AddComponent<AudioSource>());
        }

        // The enemy: the player's touch is a trigger on the wide collider, the base's a collision
        // on the narrow one.
        GameObject enemyPrefab = Prefab("Enemy", "Enemy");
        enemyPrefab.AddComponent<SpriteRenderer>();
        enemyPrefab.AddComponent<LineRenderer>();
        enemyPrefab.AddComponent<Rigidbody2D>().drag = 2;
        // Each pair of colliders is tested on its own and counts as a trigger if either side is
        // one: the player (radius 0.5) meets this wide trigger under 1.1 apart, and the base
        // (radius 1) meets the narrow solid one under 1.3 but also enters this trigger under 1.6.
        CircleCollider2D touch = enemyPrefab.AddComponent<CircleCollider2D>();
        touch.radius = 0.6f;
        touch.isTrigger = true;
        enemyPrefab.AddComponent<CircleCollider2D>().radius = 0.3f;
        // The HP label is a child of the prefab, so each copy made by Instantiate points its
        // hpText at its own label, not the prefab's.
        enemyPrefab.AddComponent<Enemy>().hpText = Label("HP", enemyPrefab);
        ExplosionForce2D blast = enemyPrefab.AddComponent<ExplosionForce2D>();
        blast.Power = 10;
        blast.Radius = 10;

        GameObject chest = Prefab("Chest", "Chest");
        chest.AddComponent<Animator>();
        chest.AddComponent<ParticleSystem>();
        chest.AddComponent<BoxCollider2D>().isTrigger = true;

        MobSpawner spawner = Make("MobSpawner").AddComponent<MobSpawner>();
        spawner.enemyGO = enemyPrefab;
        spawner.chest = chest;
        spawner.hearth = Prefab("Heart");
        spawner._base = theBase;
        spawner.stageText = Label("Stage", gameCanvas);
        spawner.currentLevelText = Label("CurrentLevel", gameCanvas);
        spawner.nextLevelText = Label("NextLevel", gameCanvas);
        spawner.slider = Make("StageSlider", gameCanvas).AddComponent<Slider>();

        // Pickups in the arena and the walls around it.
        Pickup("PlusDamage", new Vector3(2.5f, 4));
        Pickup("Coin", new Vector3(-2.5f, 4));
        // Walls are 0.4 thick, so their inner faces sit at x = ±5.1 and y = ±9.1, just beyond the
        // camera's view of about ±5.06 by ±9.
        Wall(new Vector3(-5.3f, 0), new Vector2(0.4f, 19));
        Wall(new Vector3(5.3f, 0), new Vector2(0.4f, 19));
        Wall(new Vector3(0, 9.3f), new Vector2(11, 0.4f));
        Wall(new Vector3(0, -9.3f), new Vector2(11, 0.4f));

        GameController controller = Make("GameController").AddComponent<GameController>();
        controller.UIAnimator = Make("UI", gameCanvas).AddComponent<Animator>();
        controller.miniGame = miniGame;
        controller.ressurectionGO = Make("ReviveButton", gameCanvas);
        controller.plusCoinsInDieMenu = Make("MoreCoinsButton", gameCanvas);
        // Hidden at start: an inactive object and its children are left out of Engine.Active and
        // FindObjectOfType until set active.
        controller.plusCoinsInDieMenu.SetActive(false);
        controller.particleDieBase = Prefab("DieParticles");
        controller.hearhbroke = Prefab("BrokenHeart");
        controller.thisLevelSR = Picture("ThisLevel", gameCanvas);
        controller.nextLevelSR = Picture("NextLevelColor", gameCanvas);
        controller.sliderSR = Picture("SliderColor", gameCanvas);
        controller.fillareaSR = Picture("FillArea", gameCanvas);
        controller.backgroundareaSR = Picture("BackgroundArea", gameCanvas);
        controller.panelNextLevel = Picture("PanelNextLevel", gameCanvas);
        GameObject pausePanel = Make("PausePanel", gameCanvas);
        pausePanel.SetActive(false);
        Wire(controller, "pausePanel", pausePanel);
        Wire(controller, "soundImage", Picture("SoundButton", gameCanvas));
        Wire(controller, "soundOn", Blank("SoundOn"));
        Wire(controller, "soundOff", Blank("SoundOff"));
        Wire(controller, "comments", new[] { "Nice!", "Great!", "Awesome!", "Unstoppable!" });
        foreach (string text in new[] { "scoreText", "commentText", "coinText", "highScore", "coinsInMenu", "scoreindead", "bestscoreindead", "stageindead" })
        {
            Wire(controller, text, Label(text, gameCanvas));
        }

        // The shop: one grid cell per skin, each a background with the skin's icon on it.
        Shop shop = Make("Shop").AddComponent<Shop>();
        shop.shopCanvas = shopCanvas;
        shop.inGameCanvas = gameCanvas;
        shop.miniGame = miniGame;
        shop.player = playerObject;
        // The skin count is read from Resources when the scene is built, and the loop below makes
        // one grid cell per skin; with no skins there are no cells.
        shop.skinsNum = Resources.LoadAll<Sprite>("Sprites/Skins").Length;
        shop.skinCost = 100;
        shop.coinText = Label("ShopCoins", shopCanvas);
        // Adding a RectTransform replaces the object's plain Transform but keeps its parent, so
        // ShopView stays under the shop canvas.
        shop.rtshop = Make("ShopView", shopCanvas).AddComponent<RectTransform>();
        shop.rtshop.sizeDelta = new Vector2(630, 700);
        shop.grid2 = Make("Grid", shop.rtshop.gameObject).AddComponent<RectTransform>();
        shop.grid = shop.grid2;
        for (int i = 0; i < shop.skinsNum; i++)
        {
            Picture("Icon", Picture("Cell" + i, shop.grid2.gameObject).gameObject);
        }

        Make("Ads").AddComponent<AppodealScript>();
        Make("Store").AddComponent<PurchaseManager>();
    }

    /// <summary>
    /// With worldPositionStays false and a new object at the origin, the child sits exactly on its
    /// parent; a null parent leaves the object at the root.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.SetParent(parent?.transform, false);
        return go;
    }

    /// <summary>A prefab: kept out of the scene, copied by Instantiate.</summary>
    static GameObject Prefab(string name, string tag = "Untagged")
    {
        GameObject go = Make(name, null, tag);
        // isPrefab on the root keeps the object and its children out of Engine.Active, so they get
        // no Awake or Update; copies made by Instantiate start with isPrefab false and join the
        // scene.
        go.isPrefab = true;
        return go;
    }

    static Text Label(string name, GameObject parent)
    {
        GameObject go = Make(name, parent);
        go.AddComponent<RectTransform>();
        return go.AddComponent<Text>();
    }

    static Image Picture(string name, GameObject parent)
    {
        GameObject go = Make(name, parent);
        go.AddComponent<RectTransform>();
        return go.AddComponent<Image>();
    }

    static Sprite Blank(string name) => new Sprite { name = name };

    static void Pickup(string tag, Vector3 position)
    {
        GameObject go = Make(tag, null, tag);
        go.transform.position = position;
        CircleCollider2D collider = go.AddComponent<CircleCollider2D>();
        collider.radius = 0.4f;
        collider.isTrigger = true;
    }

    static void Wall(Vector3 position, Vector2 size)
    {
        GameObject go = Make("Barrier", null, "Barrier");
        go.transform.position = position;
        go.AddComponent<BoxCollider2D>().size = size;
    }

    /// <summary>Sets a field the scene file would set, private [SerializeField] ones too.</summary>
    static void Wire(object target, string field, object value)
    {
        // GetField does not find a private field declared in a base class, and a name it does not
        // find gives null, so SetValue throws and Build stops there.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
