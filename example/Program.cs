// The example stands for Unity's editor and player, on the engine stand-in in stubs/. Scenes builds
// the objects of the three scenes, with the game's scripts on them and the fields that the scenes'
// inspectors would set; level art is a blank placeholder. Program plays a level of the game scene.
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stands in for the three scene files. Engine.Load destroys every root object of the old scene,
/// calls the builder registered for the new build index, then sends Awake to what that builder left
/// in the scene.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Holds one target text per level, at index level minus 1. The same array object goes to the
    /// level list and to both target popups, so all three read the same texts.
    /// </summary>
    public static readonly string[] targets = new string[30];

    static Scenes()
    {
        for (int i = 0; i < 30; i++)
            targets[i] = "Level " + (i + 1) + " : take every key before the time runs out";
    }

    // The build indexes that BallStart loads: 0 home, 1 level list, 2 the game.
    public static void Register()
    {
        Engine.Register(0, Home);
        Engine.Register(1, LevelList);
        Engine.Register(2, Game);
    }

    private static void Home()
    {
        GameObject canvas = Canvas();
        GameObject coins = Child(canvas, "Coins");
        // Each Text sits on the same object as the script it is given to. That lets
        // GameObject.Find("Coins").GetComponent<Text>() in Main reach the text handed to
        // AffTotCoins.
        coins.AddComponent<AffTotCoins>().textcoins = coins.AddComponent<Text>();
        GameObject stars = Child(canvas, "Stars");
        stars.AddComponent<AffTotStars>().textstars = stars.AddComponent<Text>();
        new GameObject("Quit").AddComponent<Quit>();
    }

    private static void LevelList()
    {
        GameObject target = Child(Canvas(), "Target");
        Afftarget afftarget = target.AddComponent<Afftarget>();
        afftarget.tabtarget = targets;
        afftarget.textarget = target.AddComponent<Text>();
    }

    private static void Game()
    {
        GameObject manager = new GameObject("GameManager");
        // BallStart and GameManager share this object, and Main finds it by the name GameManager
        // to reach BallStart.
        BallStart game = manager.AddComponent<BallStart>();
        manager.AddComponent<AudioSource>();
        new GameObject("PubManager").AddComponent<pubmanager>();
        game.MusicManager = new GameObject("MusicManager");
        game.MusicManager.AddComponent<AudioSource>();

        game.ObjCanvas = Canvas();
        game.textman = Child(game.ObjCanvas, "LevelText").AddComponent<Text>();
        game.textstar = Child(game.ObjCanvas, "StarsText").AddComponent<Text>();
        game.affnbcoins = Child(game.ObjCanvas, "CoinsText").AddComponent<Text>();
        game.timeslider = Child(game.ObjCanvas, "TimeSlider").AddComponent<Slider>();
        game.starslider1 = Child(game.ObjCanvas, "Star1").AddComponent<Image>();
        game.starslider2 = Child(game.ObjCanvas, "Star2").AddComponent<Image>();
        game.starslider3 = Child(game.ObjCanvas, "Star3").AddComponent<Image>();
        // This is a single Sprite instance. Main counts a star as earned when its Image holds any
        // sprite other than this very object; Sprite has no equality of its own here, so the test
        // is by reference.
        game.greystar = new Sprite { name = "greystar" };

        game.cam = new GameObject("Main Camera");
        game.cam.transform.position = new Vector3(0f, 10f, 0f);
        game.spotman = new GameObject("Spot");
        game.spotman.AddComponent<Light>();
        game.spotman.AddComponent<AudioSource>();
        game.directman = new GameObject("Directional Light");
        game.directman.AddComponent<Light>();
        game.directman2 = new GameObject("Directional Light 2");
        game.directman2.AddComponent<Light>();

        // This object is built with new GameObject, so it is in the scene from the start. The
        // level, explosion and popup objects below are made as prefabs instead.
        game.ballman = new GameObject("BallPrefab");
        game.ballman.AddComponent<Rigidbody>();
        game.ballman.AddComponent<AudioSource>();
        game.ballman.AddComponent<Collider>();
        // The spot light carries CameraFollow aimed at the ball, and the same spot is what the
        // ball script gets as cam.
        game.spotman.AddComponent<CameraFollow>().target = game.ballman.transform;
        game.explode = Explode();
        accelerman ball = game.ballman.AddComponent<accelerman>();
        ball.cam = game.spotman;
        ball.explosion = game.explode;
        ball.textman = Child(game.ObjCanvas, "MessageText").AddComponent<Text>();
        ball.accvelocity = 5f;
        manager.AddComponent<GameManager>().sphereman = game.ballman;

        game.matfloor = new Material { name = "floor" };
        game.matfloorbrown = new Material { name = "floorbrown" };
        // Slot i holds level i + 1 and that level's time limit in seconds. Main reads
        // timetable[level - 1] to turn the slider into seconds.
        game.TabLevels = new GameObject[30];
        game.timetable = new int[30];
        for (int i = 0; i < 30; i++)
        {
            game.TabLevels[i] = Level(i + 1, game.matfloor);
            game.timetable[i] = 60;
        }

        // The popups are prefabs, outside the scene. A copy made by Instantiate gets "(Clone)"
        // added to its name, which is the name Main searches for.
        game.winobj = TargetPopup("WinPopup");
        game.loseobj = TargetPopup("LosePopup");
        game.winobj2 = Engine.Prefab("EndPopup");
        game.winobj2.AddComponent<Ricimi.Popup>();
        game.winobj3 = Engine.Prefab("UnlockPopup");
        game.winobj3.AddComponent<Ricimi.Popup>();
        AffUnlock unlock = game.winobj3.AddComponent<AffUnlock>();
        // Children and their Text components are copied with the popup, so each copy has its own
        // Text20 and Text40.
        unlock.text20 = Child(game.winobj3, "Text20").AddComponent<Text>();
        unlock.text20.text = "20 stars open level 11";
        unlock.text40 = Child(game.winobj3, "Text40").AddComponent<Text>();
        unlock.text40.text = "40 stars open level 21";
    }

    private static GameObject Level(int n, Material floor)
    {
        // Engine.Prefab keeps the level out of the scene, and Child keeps its pieces out with it,
        // until a copy is instantiated. The offsets below are measured from the level's origin.
        GameObject level = Engine.Prefab("Level" + n);
        Child(level, "key", 0f, 0.5f, 30f);
        GameObject enemy = Child(level, "Enemy", 0f, 0.5f, 26f);
        enemy.tag = "ennemy";
        enemy.AddComponent<UnityEngine.AI.NavMeshAgent>();
        enemy.AddComponent<Collider>();
        MoveAI ai = enemy.AddComponent<MoveAI>();
        ai.destination1 = Child(level, "Destination1", -2f, 0.5f, 26f).transform;
        ai.destination2 = Child(level, "Destination2", 2f, 0.5f, 26f).transform;
        GameObject walker = Child(level, "Walker", 0f, 0.5f, 22f);
        walker.AddComponent<CharacterController>();
        walker.AddComponent<Wander>();
        // The n == 11 test sits in the loop condition, so every other level gets no squares. Level
        // 11 gets Floor1 to Floor5 at z = 16 + 2i, that is 18, 20, 22, 24 and 26, all sharing the
        // one floor material.
        for (int i = 1; n == 11 && i <= 5; i++)
        {
            GameObject square = Child(level, "Floor" + i, 0f, 0f, 16f + 2f * i);
            square.tag = "Floor";
            square.AddComponent<Renderer>().sharedMaterial = floor;
        }
        return level;
    }

    private static GameObject Explode()
    {
        GameObject explode = Engine.Prefab("Explode");
        Child(explode, "Base");
        GameObject particles = Child(explode, "Particles");
        particles.AddComponent<ParticleSystem>();
        particles.AddComponent<Desintegration>();
        return explode;
    }

    private static GameObject TargetPopup(string name)
    {
        // Win and lose popups are built alike: a Popup, plus Afftargetlose given the shared target
        // texts and its own Target and Reached texts.
        GameObject popup = Engine.Prefab(name);
        popup.AddComponent<Ricimi.Popup>();
        Afftargetlose afftarget = popup.AddComponent<Afftargetlose>();
        afftarget.tabletarget = targets;
        afftarget.texttarget = Child(popup, "Target").AddComponent<Text>();
        afftarget.textreached = Child(popup, "Reached").AddComponent<Text>();
        return popup;
    }

    private static GameObject Canvas()
    {
        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        return canvas;
    }

    /// <summary>
    /// new GameObject puts the child among the scene roots, and SetParent takes it out again and
    /// under the parent. A child of a prefab therefore stays out of the scene with it. With
    /// worldPositionStays false, the position is then set to the parent's position plus (x, y, z);
    /// for an unrotated level at the origin, the key lands at (0, 0.5, 30).
    /// </summary>
    private static GameObject Child(GameObject parent, string name, float x = 0f, float y = 0f, float z = 0f)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        child.transform.position = parent.transform.position + new Vector3(x, y, z);
        return child;
    }
}

public static class Program
{
    // dotnet run --project example -- [level] [lose]
    public static void Main(string[] args)
    {
        // This must come before Engine.Load, which looks the builder up in a dictionary by index
        // and throws KeyNotFoundException for an unregistered one.
        Scenes.Register();
        // As the level list's buttons do; without a level, the saved one, or 1 on a first start.
        int level = args.Length > 0 ? int.Parse(args[0]) : Math.Max(PlayerPrefs.GetInt("level"), 1);
        // The level is set and written to PlayerPrefs.txt before the game scene is built, so it is
        // in the prefs from that scene's first frame.
        PlayerPrefs.SetInt("level", level);
        PlayerPrefs.Save();
        // Load sends Awake to the new scene's active behaviours; Start runs only in the first
        // Frame after it.
        Engine.Load(2);
        BallStart game = GameObject.Find("GameManager").GetComponent<BallStart>();
        // Frames run one at a time until BallStart reports the ball ready by setting ballok.
        while (!game.ballok)
            Engine.Frame();
        Console.WriteLine(game.textman.text + ", keys to get: " + game.nbkeystotal);

        // Stands for the ball's pickups: a key and a coin a second.
        while (game.nbkeys < game.nbkeystotal)
        {
            // This is one second of frames: at the default 60 fps, Math.Round(1 * 60) gives 60
            // Frame calls.
            Engine.Run(1f);
            // The counters are raised directly, in place of a pickup. The extra Frame below lets
            // Update run on the new counts before the texts, slider and stars are read.
            game.nbkeys++;
            game.nbcoins++;
            Engine.Frame();
            int stars = 0;
            foreach (Image star in new[] { game.starslider1, game.starslider2, game.starslider3 })
                if (star.sprite != game.greystar)
                    stars++;
            // The seconds shown are the slider's value times the level's limit, rounded; a value
            // of 0.75 with a 60 s limit prints 45 s.
            Console.WriteLine("keys " + game.nbkeys + "/" + game.nbkeystotal + ", coins " + game.affnbcoins.text
                + ", " + Math.Round(game.timeslider.value * game.timetable[level - 1]) + " s, stars " + stars);
        }
        // GameObject.Find sees only active objects still in the scene, so a key that was destroyed
        // or deactivated is reported as exploded.
        if (GameObject.Find("key") == null)
            Console.WriteLine("The key exploded");

        // "lose" anywhere in the arguments sets looselevel; otherwise the level counts as won.
        if (Array.IndexOf(args, "lose") >= 0)
            game.looselevel = true;
        else
            game.winlevel = true;
        // 1.2 s is 72 frames at 60 fps, in which the scripts react to the flag just set.
        Engine.Run(1.2f);
        foreach (string name in new[] { "WinPopup", "LosePopup", "EndPopup", "UnlockPopup" })
        {
            // Only instantiated copies carry "(Clone)". The prefabs built in Game are never in the
            // scene, so Find does not return them.
            GameObject popup = GameObject.Find(name + "(Clone)");
            if (popup == null)
                continue;
            Console.WriteLine("Popup opened: " + name);
            foreach (string text in new[] { "Target", "Reached", "Text20", "Text40" })
            {
                // FindChild looks at direct children only. Each name that is found carries a Text
                // built in Scenes, and a disabled Text is left unprinted.
                Transform t = popup.transform.FindChild(text);
                if (t != null && t.GetComponent<Text>().enabled)
                    Console.WriteLine("  " + text + ": " + t.GetComponent<Text>().text);
            }
        }
        // Another second runs before the prefs are read; GetInt gives 0 for any key never set.
        Engine.Run(1f);
        Console.WriteLine("Saved: level " + PlayerPrefs.GetInt("level") + ", lastlevel " + PlayerPrefs.GetInt("lastlevel")
            + ", coins " + PlayerPrefs.GetInt("nbcoins") + ", stars " + PlayerPrefs.GetInt("nbstars"));

        // The popup's home button.
        game.startHome();
        // This is 6 frames at 60 fps. A scene load asked for during a frame is carried out at that
        // frame's end, and the frames after it run the new scene's Start and Update before Coins
        // and Stars are read.
        Engine.Run(0.1f);
        Console.WriteLine("Home: coins " + GameObject.Find("Coins").GetComponent<Text>().text
            + ", stars " + GameObject.Find("Stars").GetComponent<Text>().text);
    }
}
