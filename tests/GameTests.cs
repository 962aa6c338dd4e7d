// The game's jobs, one test each, and the rules they rest on, through the scenes as the
// example builds them, on the engine stand-in's frame loop.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Every test starts from the same blank state because prefs, the quit flag, the frame rate,
    /// the tilt and the registered scenes are shared statics; without this reset one test's saved
    /// progress would leak into the next.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        Engine.quit = false;
        Engine.fps = 60;
        Input.acceleration = Vector3.zero;
        Scenes.Register();
    }

    /// <summary>
    /// Saves the level first, because the game scene reads it on load; the single frame lets the
    /// loaded scene start before GameManager is looked up.
    /// </summary>
    private static BallStart Play(int level)
    {
        PlayerPrefs.SetInt("level", level);
        // Build index 2 is the game scene, as the button test below confirms.
        Engine.Load(2);
        Engine.Frame();
        return GameObject.Find("GameManager").GetComponent<BallStart>();
    }

    private static T Get<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    private static Collider NewCollider(string tag)
    {
        return new GameObject(tag) { tag = tag }.AddComponent<Collider>();
    }

    /// <summary>
    /// Captures what act prints, and restores the old console in finally so a failing act cannot
    /// leave later tests writing into this buffer.
    /// </summary>
    private static string Output(Action act)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { act(); } finally { Console.SetOut(console); }
        return output.ToString();
    }

    /// <summary>
    /// Compares each axis to two decimal places, so float drift from many small frame steps does
    /// not fail a placement check.
    /// </summary>
    private static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.Equal(expected.x, actual.x, 2);
        Assert.Equal(expected.y, actual.y, 2);
        Assert.Equal(expected.z, actual.z, 2);
    }

    /// <summary>
    /// With no prefs the coin total shows "0"; a reload after saving 12 coins and 7 stars must show
    /// the new totals.
    /// </summary>
    [Fact]
    public void HomeShowsTheSavedTotals()
    {
        Engine.Load(0);
        Engine.Frame();
        Assert.Equal("0", Get<Text>("Coins").text);
        PlayerPrefs.SetInt("nbcoins", 12);
        PlayerPrefs.SetInt("nbstars", 7);
        Engine.Load(0);
        Engine.Frame();
        Assert.Equal("12", Get<Text>("Coins").text);
        Assert.Equal("7", Get<Text>("Stars").text);
    }

    /// <summary>
    /// Targets are zero-based by level, so saved level 3 shows targets[2].
    /// </summary>
    [Fact]
    public void LevelListShowsTheSavedLevelsTarget()
    {
        PlayerPrefs.SetInt("level", 3);
        Engine.Load(1);
        Engine.Frame();
        Assert.Equal(Scenes.targets[2], Get<Text>("Target").text);
    }

    /// <summary>
    /// Level 8 is lit by the spot alone, with both directional lights off; music 0 disables the
    /// music source, and the per-level star slot for level 8 is startable7.
    /// </summary>
    [Fact]
    public void ADarkLevelIsSetUpFromTheSavedProgress()
    {
        PlayerPrefs.SetInt("music", 0);
        PlayerPrefs.SetInt("lastlevel", 9);
        PlayerPrefs.SetInt("nbcoins", 4);
        PlayerPrefs.SetInt("nbstars", 5);
        PlayerPrefs.SetInt("startable7", 2);
        BallStart game = Play(8);
        Near(new Vector3(1.4f, 0f, 0f), GameObject.Find("Level8(Clone)").transform.position);
        // The ball starts below the floor at y -2.76 and rises later, as the next tests check.
        Near(new Vector3(1.4f, -2.76f, 15.81f), game.ballman.transform.position);
        Assert.Equal(5, game.nbkeystotal);
        Assert.Equal(9, game.lastlevel);
        Assert.Equal(4, game.nbcoins);
        Assert.Equal(2, game.startable[7]);
        Assert.Equal("5", game.textstar.text);
        Assert.Equal("Level : 8", game.textman.text);
        Assert.False(Get<AudioSource>("MusicManager").enabled);
        Near(new Vector3(0.18f, 5.11f, 15.29f), game.spotman.transform.position);
        Assert.True(game.spotman.GetComponent<Light>().enabled);
        Assert.False(game.directman.GetComponent<Light>().enabled);
        Assert.False(game.directman2.GetComponent<Light>().enabled);
    }

    /// <summary>
    /// Levels fall into groups that share a level offset, ball start, camera speed and camera x: 1,
    /// 2, 4 to 5, and 6 onward (26 matches 6). For level 4 the camera covers 8 units in the first
    /// second, and after 5 s the ball has risen to y 1 at (0.76, 1, 20.5).
    /// </summary>
    [Theory]
    [InlineData(1, 1.4f, 1.4f, 15.81f, 9.2f, 10f)]
    [InlineData(2, -0.5f, -0.5f, 15.81f, 9.2f, 10f)]
    [InlineData(4, 1f, 0.76f, 20.5f, 12.03f, 8f)]
    [InlineData(5, 0f, -0.24f, 20.5f, 12.03f, 8f)]
    [InlineData(6, 0.5f, -0.1f, 24.12f, 13.4f, 6f)]
    [InlineData(26, 0.5f, -0.1f, 24.12f, 13.4f, 6f)]
    public void EachLevelGroupHasItsPlacesAndSpeed(int level, float levelX, float ballX, float ballZ, float camX, float speed)
    {
        BallStart game = Play(level);
        Vector3 cam = game.cam.transform.position;
        Assert.Equal(levelX, GameObject.Find("Level" + level + "(Clone)").transform.position.x, 2);
        Near(new Vector3(ballX, -2.76f, ballZ), game.ballman.transform.position);
        Assert.True(game.directman.GetComponent<Light>().enabled);
        Assert.False(game.spotman.GetComponent<Light>().enabled);
        Engine.Run(1f);
        Vector3 moved = game.cam.transform.position - cam;
        // Checks the camera's distance travelled, not one axis, so the speed holds whatever
        // direction it moves in.
        Assert.Equal(speed, Math.Sqrt(moved.x * moved.x + moved.y * moved.y + moved.z * moved.z), 2);
        Engine.Run(4f);
        Near(new Vector3(ballX, 1f, ballZ), game.ballman.transform.position);
        Assert.Equal(camX, game.cam.transform.position.x, 2);
    }

    /// <summary>
    /// Traced from load: still at -2.76 at 0.95 s, at 1 by 1.45 s, not ready at 2.05 s and ready at
    /// 2.15 s, with the camera then at (9.2, 20.4, 7).
    /// </summary>
    [Fact]
    public void TheBallRisesAfterASecondAndIsReady11SLater()
    {
        BallStart game = Play(1);
        Engine.Run(0.95f);
        Assert.Equal(-2.76f, game.ballman.transform.position.y, 2);
        Engine.Run(0.5f);
        Assert.Equal(1f, game.ballman.transform.position.y, 2);
        Engine.Run(0.6f);
        Assert.False(game.ballok);
        Engine.Run(0.1f);
        Assert.True(game.ballok);
        Near(new Vector3(9.2f, 20.4f, 7f), game.cam.transform.position);
    }

    /// <summary>
    /// After 19.5 s the slider reads 19/60. Star 1 greys between 19.5 and 20.5 s, star 2 between
    /// 39.5 and 40.5 s, star 3 between 56.5 and 57.5 s. At 62.5 s the slider holds at 0.95, i.e.
    /// 57/60, so it stops rather than running on to 1.
    /// </summary>
    [Fact]
    public void StarsGreyAtTheirThresholdsAndTheSliderStops()
    {
        BallStart game = Play(1);
        Engine.Run(19.5f);
        Assert.Equal(19f / 60f, game.timeslider.value, 4);
        Assert.NotSame(game.greystar, game.starslider1.sprite);
        Engine.Run(1f);
        Assert.Same(game.greystar, game.starslider1.sprite);
        Engine.Run(19f);
        Assert.NotSame(game.greystar, game.starslider2.sprite);
        Engine.Run(1f);
        Assert.Same(game.greystar, game.starslider2.sprite);
        Engine.Run(16f);
        Assert.NotSame(game.greystar, game.starslider3.sprite);
        Engine.Run(1f);
        Assert.Same(game.greystar, game.starslider3.sprite);
        // Coins set directly must reach the coin label on a later frame.
        game.nbcoins = 4;
        Engine.Run(5f);
        Assert.Equal(0.95f, game.timeslider.value, 4);
        Assert.Equal("4", game.affnbcoins.text);
    }

    /// <summary>
    /// Saved stars 5 with level 1 at 1 star: an instant win earns 3, so the total grows by the 2
    /// gained to 7 and the slot becomes 3.
    /// </summary>
    [Fact]
    public void BetterStarsAloneAreSaved()
    {
        PlayerPrefs.SetInt("nbstars", 5);
        PlayerPrefs.SetInt("startable0", 1);
        Play(1).winlevel = true;
        Engine.Frame();
        Assert.Equal(7, PlayerPrefs.GetInt("nbstars"));
        Assert.Equal(3, PlayerPrefs.GetInt("startable0"));
        BallStart game = Play(1);
        // After 21 s the first star is grey, so this win earns fewer than the saved 3 and neither
        // pref changes.
        Engine.Run(21f);
        game.winlevel = true;
        Engine.Frame();
        Assert.Equal(7, PlayerPrefs.GetInt("nbstars"));
        Assert.Equal(3, PlayerPrefs.GetInt("startable0"));
    }

    /// <summary>
    /// Level 1 needs 3 keys: at 2 the key stays, at 3 it is removed and an explosion appears where
    /// it stood, with GameManager's sound playing.
    /// </summary>
    [Fact]
    public void TheKeyExplodesOnceAllKeysAreTaken()
    {
        BallStart game = Play(1);
        Vector3 key = GameObject.Find("key").transform.position;
        game.nbkeys = 2;
        Engine.Frame();
        Assert.NotNull(GameObject.Find("key"));
        game.nbkeys = 3;
        Engine.Frame();
        Assert.Null(GameObject.Find("key"));
        Near(key, GameObject.Find("Explode(Clone)").transform.position);
        Assert.True(Get<AudioSource>("GameManager").isPlaying);
    }

    /// <summary>
    /// A win saves everything on its first frame: level and lastlevel move from 1 to 2, the coins
    /// are kept, and an instant win gives 3 stars.
    /// </summary>
    [Fact]
    public void AWinSavesProgressThenOpensThePopupAndAnAd()
    {
        BallStart game = Play(1);
        game.nbcoins = 3;
        game.winlevel = true;
        Engine.Frame();
        Assert.Equal(2, PlayerPrefs.GetInt("level"));
        Assert.Equal(2, PlayerPrefs.GetInt("lastlevel"));
        Assert.Equal(3, PlayerPrefs.GetInt("nbcoins"));
        Assert.Equal(3, PlayerPrefs.GetInt("nbstars"));
        Assert.Equal(3, PlayerPrefs.GetInt("startable0"));
        // The popup opens between 0.9 and 1.1 s after the win, under the canvas at unit scale, and
        // an interstitial follows within the next second.
        Engine.Run(0.9f);
        Assert.Null(GameObject.Find("WinPopup(Clone)"));
        Engine.Run(0.2f);
        GameObject popup = GameObject.Find("WinPopup(Clone)");
        Assert.Same(game.ObjCanvas.transform, popup.transform.parent);
        Near(Vector3.one, popup.transform.localScale);
        Assert.Contains("interstitial", Output(() => Engine.Run(1f)));
    }

    /// <summary>
    /// Saving stars - 3 means an instant 3-star win brings the total to exactly stars. With 19
    /// stars level 10 stays saved at 10 and the unlock popup shows only Text20; with 20 it advances
    /// to 11. Level 20 does the same at 39 and 40 with Text40.
    /// </summary>
    [Theory]
    [InlineData(10, 19, 10, "UnlockPopup", "Text20")]
    [InlineData(10, 20, 11, "WinPopup", null)]
    [InlineData(20, 39, 20, "UnlockPopup", "Text40")]
    [InlineData(20, 40, 21, "WinPopup", null)]
    public void LevelsTenAndTwentyStayLockedUnderTheirStars(int level, int stars, int saved, string popup, string text)
    {
        PlayerPrefs.SetInt("nbstars", stars - 3);
        Play(level).winlevel = true;
        Engine.Run(1.2f);
        Assert.Equal(saved, PlayerPrefs.GetInt("level"));
        Transform opened = GameObject.Find(popup + "(Clone)").transform;
        if (text != null)
        {
            Assert.True(opened.FindChild(text).GetComponent<Text>().enabled);
            Assert.False(opened.FindChild(text == "Text20" ? "Text40" : "Text20").GetComponent<Text>().enabled);
        }
        // Replay must put the saved level back to the level just played, whether or not it
        // advanced.
        Get<BallStart>("GameManager").repeatscene();
        Assert.Equal(level, PlayerPrefs.GetInt("level"));
    }

    /// <summary>
    /// Winning 29 or 30 both leave level 30 saved, keep the coins and open the end popup instead of
    /// the win popup.
    /// </summary>
    [Theory]
    [InlineData(29)]
    [InlineData(30)]
    public void AWinThatReachesLevelThirtyOpensTheLastPopup(int level)
    {
        BallStart game = Play(level);
        game.nbcoins = 5;
        game.winlevel = true;
        Engine.Run(1.2f);
        Assert.Equal(30, PlayerPrefs.GetInt("level"));
        Assert.Equal(5, PlayerPrefs.GetInt("nbcoins"));
        Assert.NotNull(GameObject.Find("EndPopup(Clone)"));
        Assert.Null(GameObject.Find("WinPopup(Clone)"));
    }

    /// <summary>
    /// Saving 40 stars keeps the level 10 and 20 locks from blocking. The first win into level 10
    /// or 20 prints a rewarded ad and sets its pub flag to 1; a second win finds the flag set and
    /// prints only an interstitial.
    /// </summary>
    [Theory]
    [InlineData(9, "pub10")]
    [InlineData(19, "pub20")]
    public void TheRewardedVideoShowsOnceOnReachingLevelTenOrTwenty(int level, string saved)
    {
        PlayerPrefs.SetInt("nbstars", 40);
        Play(level).winlevel = true;
        Assert.Contains("rewarded", Output(() => Engine.Run(2.1f)));
        Assert.Equal(1, PlayerPrefs.GetInt(saved));
        Play(level).winlevel = true;
        string second = Output(() => Engine.Run(2.1f));
        Assert.Contains("interstitial", second);
        Assert.DoesNotContain("rewarded", second);
    }

    /// <summary>
    /// The loss popup is absent 0.9 s after the loss and present by 30.9 s. The slider keeps the
    /// value it had on the loss frame, so 35.9 s in the first star is still not grey, and the saved
    /// level stays 3.
    /// </summary>
    [Fact]
    public void ALossOpensTheLosePopupAndStopsTheTimer()
    {
        BallStart game = Play(3);
        Engine.Run(5f);
        game.looselevel = true;
        Engine.Frame();
        float value = game.timeslider.value;
        Engine.Run(0.9f);
        Assert.Null(GameObject.Find("LosePopup(Clone)"));
        Engine.Run(30f);
        Assert.NotNull(GameObject.Find("LosePopup(Clone)"));
        Assert.Equal(value, game.timeslider.value);
        Assert.NotSame(game.greystar, game.starslider1.sprite);
        Assert.Equal(3, PlayerPrefs.GetInt("level"));
    }

    /// <summary>
    /// Both popups show the level's target and the current key count, checked with 4 keys on a win
    /// and 2 on a loss.
    /// </summary>
    [Fact]
    public void PopupsShowTheTargetAndTheKeysReached()
    {
        foreach (bool win in new[] { true, false })
        {
            BallStart game = Play(3);
            game.nbkeys = win ? 4 : 2;
            game.winlevel = win;
            game.looselevel = !win;
            Engine.Run(1.2f);
            Transform popup = GameObject.Find(win ? "WinPopup(Clone)" : "LosePopup(Clone)").transform;
            Assert.Equal(Scenes.targets[2], popup.FindChild("Target").GetComponent<Text>().text);
            Assert.Equal(game.nbkeys.ToString(), popup.FindChild("Reached").GetComponent<Text>().text);
        }
    }

    /// <summary>
    /// Each public button method is called by name through reflection. A frame later the active
    /// scene index must match and an object of that scene must exist. For reloadscene that object
    /// must be a new GameManager, not the old one.
    /// </summary>
    [Theory]
    [InlineData("startlevelsmanager", 1, "Target")]
    [InlineData("loadlevelscene", 1, "Target")]
    [InlineData("startHome", 0, "Quit")]
    [InlineData("loadhomescene", 0, "Quit")]
    [InlineData("reloadscene", 2, "GameManager")]
    public void ButtonsLoadTheirScenes(string button, int scene, string shown)
    {
        BallStart game = Play(1);
        typeof(BallStart).GetMethod(button).Invoke(game, null);
        Engine.Frame();
        Assert.Equal(scene, SceneManager.GetActiveScene().buildIndex);
        GameObject found = GameObject.Find(shown);
        Assert.NotNull(found);
        Assert.NotSame(game.gameObject, found);
    }

    /// <summary>
    /// After a win at 4 the saved level is 5; replay steps it back to 4 and the reloaded scene
    /// plays 4. A second replay with no win leaves 4 and reloads scene 2.
    /// </summary>
    [Fact]
    public void ReplayStepsTheLevelBackAfterAWinAlone()
    {
        Play(4).winlevel = true;
        Engine.Run(1.2f);
        Get<BallStart>("GameManager").repeatscene();
        Engine.Frame();
        Assert.Equal(4, PlayerPrefs.GetInt("level"));
        Engine.Frame();
        Assert.Equal(4, Get<BallStart>("GameManager").level);
        Get<BallStart>("GameManager").repeatscene();
        Engine.Frame();
        Assert.Equal(4, PlayerPrefs.GetInt("level"));
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// Floor 1 turns brown between 1.9 and 2.1 s and back by 5.1 s, when floor 2 is brown. Tag and
    /// material change together. By 17.1 s floor 5 is back to Floor and floor 1 is brown again, so
    /// the turn wraps round.
    /// </summary>
    [Fact]
    public void LevelElevensFloorsTurnBrownInTurn()
    {
        BallStart game = Play(11);
        Transform level = GameObject.Find("Level11(Clone)").transform;
        Func<int, Renderer> floor = i => level.FindChild("Floor" + i).GetComponent<Renderer>();
        Engine.Run(1.9f);
        Assert.Equal("Floor", floor(1).tag);
        Engine.Run(0.2f);
        Assert.Equal("floorbrown", floor(1).tag);
        Assert.Same(game.matfloorbrown, floor(1).sharedMaterial);
        Engine.Run(3f);
        Assert.Equal("Floor", floor(1).tag);
        Assert.Same(game.matfloor, floor(1).sharedMaterial);
        Assert.Equal("floorbrown", floor(2).tag);
        Engine.Run(12f);
        Assert.Equal("Floor", floor(5).tag);
        Assert.Equal("floorbrown", floor(1).tag);
    }

    /// <summary>
    /// Escape quits from the home scene. In the game scene it still quits with either BallStart or
    /// GameManager disabled, so each one handles escape on its own, and a frame without the key
    /// never quits.
    /// </summary>
    [Fact]
    public void EscapeQuits()
    {
        Engine.Load(0);
        Engine.Frame("escape");
        Assert.True(Engine.quit);
        BallStart game = Play(1);
        foreach (Behaviour other in new Behaviour[] { game, Get<GameManager>("GameManager") })
        {
            Engine.quit = false;
            other.enabled = false;
            Engine.Frame();
            Assert.False(Engine.quit);
            Engine.Frame("escape");
            Assert.True(Engine.quit);
            other.enabled = true;
        }
    }

    /// <summary>
    /// The spot's brightness is near 20 after 1 s and 45 to 45.4 after 3 s, and by then it keeps
    /// its starting offset from the ball.
    /// </summary>
    [Fact]
    public void TheSpotFollowsTheBallAndReloadsOnceItIsLost()
    {
        BallStart game = Play(8);
        Light light = game.spotman.GetComponent<Light>();
        Vector3 offset = game.spotman.transform.position - game.ballman.transform.position;
        Engine.Run(1f);
        Assert.InRange(light.intensity, 19.5f, 20.5f);
        Engine.Run(2f);
        Near(offset, game.spotman.transform.position - game.ballman.transform.position);
        Assert.InRange(light.intensity, 45f, 45.4f);
        // Clearing ok marks the ball lost. A sound plays within 0.4 s and the scene reloads
        // between 0.4 and 0.6 s, seen as a new BallStart.
        game.spotman.GetComponent<CameraFollow>().ok = false;
        Engine.Run(0.4f);
        Assert.True(game.spotman.GetComponent<AudioSource>().isPlaying);
        Assert.Same(game, Get<BallStart>("GameManager"));
        Engine.Run(0.2f);
        Assert.NotSame(game, Get<BallStart>("GameManager"));
    }

    /// <summary>
    /// On a quad the ball's y is frozen, it runs at z speed 5, and an x tilt of 0.5 gives an x
    /// speed of 20; leaving the quad lifts the freeze and it starts to fall.
    /// </summary>
    [Fact]
    public void TheBallRunsOnAQuadAndStopsOffIt()
    {
        Rigidbody ball = Play(1).ballman.GetComponent<Rigidbody>();
        Collider quad = NewCollider("quad");
        Input.acceleration = new Vector3(0.5f, 0f, 0f);
        Engine.Collide(ball.gameObject, quad, "Enter");
        Engine.Run(0.1f);
        Assert.Equal(RigidbodyConstraints.FreezePositionY, ball.constraints);
        Assert.Equal(5f, ball.velocity.z);
        Assert.Equal(20f, ball.velocity.x, 2);
        Engine.Collide(ball.gameObject, quad, "Exit");
        Engine.Run(0.1f);
        Assert.Equal(RigidbodyConstraints.None, ball.constraints);
        Assert.True(ball.velocity.y < 0f);
    }

    /// <summary>
    /// A wall hit while on a quad lifts the constraint at once, and the next frames leave speed (0,
    /// 0, 5). A pipe makes it fall for a while, with y speed back to 0 by 1.1 s.
    /// </summary>
    [Fact]
    public void TheBallAnswersEachKindOfContact()
    {
        BallStart game = Play(8);
        Rigidbody ball = game.ballman.GetComponent<Rigidbody>();
        Engine.Collide(ball.gameObject, NewCollider("quad"), "Enter");
        Engine.Run(0.1f);
        Engine.Collide(ball.gameObject, NewCollider("wall"), "Enter");
        Assert.Equal(RigidbodyConstraints.None, ball.constraints);
        Engine.Run(0.1f);
        Assert.Equal(new Vector3(0f, 0f, 5f), ball.velocity);
        Engine.Collide(ball.gameObject, NewCollider("pipe"), "Enter");
        Engine.Run(0.5f);
        Assert.True(ball.velocity.y < 0f);
        Engine.Run(0.6f);
        Assert.Equal(0f, ball.velocity.y);

        // Victory shows the win text and plays the ball's sound. The scene reloads between 1.9 and
        // 2.1 s; the new GameManager gets one frame to start before its ball is used.
        Engine.Collide(ball.gameObject, NewCollider("victory"), "Enter");
        Assert.Equal("you win !", ball.GetComponent<accelerman>().textman.text);
        Assert.True(ball.GetComponent<AudioSource>().isPlaying);
        Engine.Run(1.9f);
        Assert.Same(game, Get<BallStart>("GameManager"));
        Engine.Run(0.2f);
        game = Get<BallStart>("GameManager");
        Engine.Frame();

        Vector3 place = game.ballman.transform.position;
        // Touching the enemy removes the ball, explodes at its place and marks the spot lost.
        Engine.Collide(game.ballman, Get<Collider>("Enemy"), "Enter");
        Assert.Null(GameObject.Find("BallPrefab"));
        Near(place, GameObject.Find("Explode(Clone)").transform.position);
        Assert.False(game.spotman.GetComponent<CameraFollow>().ok);
    }

    /// <summary>
    /// Each bump swaps the patrol goal between the two destinations. A collider named Cone is
    /// ignored even when tagged bump, so the goal stays destination1.
    /// </summary>
    [Fact]
    public void TheEnemyPatrolsBetweenItsDestinations()
    {
        Play(1);
        Engine.Frame();
        MoveAI enemy = Get<MoveAI>("Enemy");
        NavMeshAgent nav = enemy.GetComponent<NavMeshAgent>();
        Near(enemy.destination1.position, nav.destination);
        Collider bump = NewCollider("bump");
        Engine.Collide(enemy.gameObject, bump, "Enter");
        Engine.Frame();
        Near(enemy.destination2.position, nav.destination);
        Engine.Collide(enemy.gameObject, bump, "Enter");
        Engine.Frame();
        Near(enemy.destination1.position, nav.destination);
        Collider cone = NewCollider("Untagged");
        cone.name = "Cone";
        Engine.Collide(enemy.gameObject, cone, "Enter");
        cone.tag = "bump";
        Engine.Collide(enemy.gameObject, cone, "Enter");
        Engine.Frame();
        Near(enemy.destination1.position, nav.destination);
    }

    /// <summary>
    /// From level 14 the enemy's goal is zero until about 2 s. It then tracks the ball and keeps
    /// its last goal once the ball is destroyed.
    /// </summary>
    [Fact]
    public void FromLevelFourteenTheEnemyChasesTheBall()
    {
        BallStart game = Play(14);
        NavMeshAgent nav = Get<NavMeshAgent>("Enemy");
        Engine.Run(1.9f);
        Near(Vector3.zero, nav.destination);
        Engine.Run(0.2f);
        Near(game.ballman.transform.position, nav.destination);
        Vector3 last = nav.destination;
        UnityEngine.Object.Destroy(game.ballman);
        Engine.Run(0.1f);
        Near(last, nav.destination);
    }

    /// <summary>
    /// The walker moves 3 units a second along z. A floor hit with an up normal does not turn it,
    /// while a wall hit facing -z turns it to move along x.
    /// </summary>
    [Fact]
    public void TheWalkerWalksAndTurnsAtEachCollision()
    {
        Play(1);
        GameObject walker = GameObject.Find("Walker");
        Vector3 start = walker.transform.position;
        Engine.Run(1f);
        Near(start + new Vector3(0f, 0f, 3f), walker.transform.position);
        Engine.Hit(walker, NewCollider("Floor"), Vector3.up);
        Engine.Hit(walker, NewCollider("wall"), new Vector3(0f, 0f, -1f));
        Engine.Run(1f);
        Near(start + new Vector3(3f, 0f, 3f), walker.transform.position);
    }

    /// <summary>
    /// Run at 60 and 144 fps to show the timings hold in seconds, not frames.
    /// </summary>
    [Theory]
    [InlineData(60)]
    [InlineData(144)]
    public void TheExplosionDisintegratesThenLeaves(int fps)
    {
        Engine.fps = fps;
        BallStart game = Play(1);
        game.nbkeys = 3;
        Engine.Run(0.1f);
        GameObject explode = GameObject.Find("Explode(Clone)");
        Transform particles = explode.transform.FindChild("Particles");
        ParticleSystem system = particles.GetComponent<ParticleSystem>();
        float y = particles.rotation.eulerAngles.y;
        Engine.Frame();
        float firstTurn = particles.rotation.eulerAngles.y - y;
        Engine.Run(4.8f);
        y = particles.rotation.eulerAngles.y;
        Engine.Frame();
        // Near the end the spin per frame must exceed four times the first frame's, so it speeds
        // up over time.
        Assert.True(particles.rotation.eulerAngles.y - y > 4f * firstTurn);
        // After about 5.1 s the particles have their final shape, force and rate, the base is
        // hidden and the explosion has risen above 0.5; it is removed by 6.1 s.
        Engine.Run(0.2f);
        Assert.Equal(0.1f, system.shape.radius, 2);
        Assert.Equal(100f, system.forceOverLifetime.z.constant, 0);
        Assert.Equal(1000f, system.emission.rateOverTime.constant, 0);
        Assert.False(explode.transform.FindChild("Base").gameObject.activeSelf);
        Assert.True(explode.transform.position.y > 0.5f);
        Engine.Run(1f);
        Assert.Null(GameObject.Find("Explode(Clone)"));
    }

    /// <summary>
    /// Play requests both ads, so each shows once when asked; a second interstitial prints nothing
    /// until another is loaded.
    /// </summary>
    [Fact]
    public void AdsRequestedAtStartShowWhenAskedOnceLoaded()
    {
        Play(1);
        pubmanager pub = Get<pubmanager>("PubManager");
        Assert.Contains("interstitial", Output(pub.ShowInter));
        Assert.Contains("rewarded", Output(pub.ShowRewarded));
        Assert.Equal("", Output(pub.ShowInter));
    }
}
