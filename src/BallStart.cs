/*
 * Runs one level of a ball game scene. Start reads saved progress from PlayerPrefs, instantiates
 * the level prefab, places the ball and camera, and looks up how many keys the level needs. Update
 * then slides the ball and camera toward their targets, explodes the "key" object once nbkeys
 * reaches that total, and takes stars away as a time slider fills. When the public winlevel or
 * looselevel flag is found true, the next Update saves stars and the next level (unless star
 * totals block it), then shows a popup and an ad after short delays. On level 11 a chain of
 * coroutines keeps turning one floor square brown at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class BallStart : MonoBehaviour
{
    /// <summary>
    /// Units per second for both the ball and the camera; setballcamposition replaces it with 10, 8
    /// or 6 depending on the level group.
    /// </summary>
    private float speed = 7f;
    /// <summary>
    /// Set by setballcamposition with the same x offset generatelevel gives the level prefab, so
    /// the ball rises inside its tunnel.
    /// </summary>
    private Vector3 targetpos;
    /// <summary>
    /// Each target sits 3.76 above the matching start position used in setballcamposition (y 1
    /// against y -2.76).
    /// </summary>
    private Vector3 targetposlev123 = new Vector3(0f, 1f, 15.81f);
    private Vector3 targetposlev456 = new Vector3(-0.24f, 1f, 20.5f);
    private Vector3 targetposlev678 = new Vector3(-0.1f, 1f, 24.12f);
    private Vector3 targetcam;
    private Vector3 targetcamlev123 =  new Vector3(9.2f, 20.4f, 7f);
    private Vector3 targetcamlev456 =  new Vector3(12.03f, 23.68f, 9.11f);
    private Vector3 targetcamlev678 =  new Vector3(13.4f, 27.5f, 10.9f);
    public GameObject ballman;
    public GameObject cam;
    /// <summary>
    /// Stays false until WaitForTime2 fires after 1 s, and WaitForTime clears it 1.1 s later.
    /// </summary>
    private bool moveman = false;
    public GameObject[] TabLevels;
    public bool ballok = false;
    /// <summary>
    /// Keeps the key explosion and its sound to a single time.
    /// </summary>
    private bool keynok = true;
    /// <summary>
    /// These three locks let each star threshold take away exactly one star.
    /// </summary>
    private bool lock33 = false;
    private bool lock66 = false;
    private bool lock100 = false;
    public int nbkeys;
    public int nbkeystotal;
    private AudioSource audioman;
    public int level;
    public int lastlevel;
    public bool winlevel;
    public bool looselevel;
    public bool gagne;
    public Text textman;
    public Text textstar;
    public GameObject spotman;
    public GameObject directman;
    public GameObject directman2;
    /// <summary>
    /// Starts at 3 and loses one at each slider threshold, so it ends between 0 and 3.
    /// </summary>
    private int star = 3;
    public GameObject explode;
    private GameObject[] TabSquares;
    public Material matfloor;
    public Material matfloorbrown;
    /// <summary>
    /// Index of the square that is brown now; it wraps from the last square back to 0.
    /// </summary>
    private int idxfloor = 0;
    /// <summary>
    /// Once set by a win or a loss, movement, the timer and the star drain stop.
    /// </summary>
    private bool fini = false;
    public int nbcoins;
    public Text affnbcoins;
    public Slider timeslider;
    private float actualTime = 0f;
    private float timer = 0f;
    private float seconds = 0f;
    public Image starslider1;
    public Image starslider2;
    public Image starslider3;
    public Sprite greystar;
    private Canvas m_canvas;
    private GameObject popupsave;
    public GameObject ObjCanvas;
    public GameObject winobj;
    public GameObject loseobj;
    public GameObject winobj2;
    public GameObject winobj3;
    /// <summary>
    /// Indexed by level - 1: the number of seconds that fills the time slider.
    /// </summary>
    public int[] timetable;
    /// <summary>
    /// Best star count per level, loaded from keys "startable0" to "startable29".
    /// </summary>
    public int[] startable;
    private int totalstar = 0;
    /// <summary>
    /// Set when level 10 is won with under 20 total stars, or level 20 with under 40; it blocks the
    /// level advance and the replay step-back.
    /// </summary>
    public bool lockman = false;
    private AudioSource maudio;
    public GameObject MusicManager;
    private int musicman = 1;
    private pubmanager pubManager;
    /// <summary>
    /// pub10 and pub20 are saved flags that make the rewarded ad play only once for each of the two
    /// milestones.
    /// </summary>
    private int pub10;
    private int pub20;


    // Use this for initialization
    void Start()
    {
        maudio = MusicManager.GetComponent<AudioSource>();
        pubManager = GameObject.Find("PubManager").GetComponent<pubmanager>();

        // Lights go on first so setballcamposition can turn them off for the dark levels (8, 9,
        // 10, 18, 19, 20); the later call wins.
        switchonthelight(); // switch on the light by default 
        //retrieve level number
        level = PlayerPrefs.GetInt("level");
        lastlevel = PlayerPrefs.GetInt("lastlevel");
        nbcoins = PlayerPrefs.GetInt("nbcoins");
        musicman = PlayerPrefs.GetInt("music");
        // One slot per level, 30 levels.
        startable = new int[30];
        for (int a = 0; a < 30; a++)
        {
            startable[a] = PlayerPrefs.GetInt("startable" + a);
        }
        totalstar = PlayerPrefs.GetInt("nbstars");
        //initialize audio man
        audioman = GetComponent<AudioSource>();
        m_canvas = ObjCanvas.GetComponent<Canvas>();
        // Must run before TabOfSquares, which looks up the instantiated "Level11(Clone)" by name.
        generatelevel(level); // generate tunnel and pb

        //collect all squares we want to change the color after upon generation
        TabOfSquares();

        //affect good posotion to the camera and the ball
        setballcamposition(level);
        print("level here = " + level);
        // Update compares this with nbkeys to decide when the key explodes.
        nbkeystotal = retrievenbkeys(level); // get the correct number of key to get
        print("nbkeystotal = " + nbkeystotal);

        pub10 = PlayerPrefs.GetInt("pub10");
        pub20 = PlayerPrefs.GetInt("pub20");

        textman.text = string.Empty;
        // A saved value of 0 disables the music source; any other value enables it.
        if (musicman == 0)
        {
            maudio.enabled = false;
        }
        else
        {
            maudio.enabled = true;
        }
        //wait a little bit to start the game
        StartCoroutine(WaitForTime2(1f));
        //affich de bd level
        textman.text = "Level : " + level.ToString();
        // Both ads are requested at scene start; WaitForPUB shows one of them 2 s after a win.
        pubManager.RequestInterstitial();
        pubManager.RequestRewardBasedVideo();
    }

    // Update is called once per frame
    void Update()
    {
        // Skipped entirely after a win or a loss.
        if (!fini)
        {
            //move cam and ball
            float step = speed * Time.deltaTime;
            // The ball moves only during its 1.1 s rise window, while the camera keeps easing
            // toward targetcam.
            if (moveman)
            {
                ballman.transform.position = Vector3.MoveTowards(ballman.transform.position, targetpos, step);
            }

            cam.transform.position = Vector3.MoveTowards(cam.transform.position, targetcam, step);

            // If no object named "key" exists, keynok stays true and the lookup is tried again
            // every frame.
            if (nbkeys == nbkeystotal && keynok)
            {
                if (GameObject.Find("key") != null)
                {
                    //explosion key animation
                    Instantiate(explode, GameObject.Find("key").transform.position, GameObject.Find("key").transform.rotation);
                    Destroy(GameObject.Find("key"));
                    keynok = false;
                    audioman.Play();

                }
            }

            //affect slider
            actualTime += Time.deltaTime;
            // The slider moves in whole-second steps. With a 60 s entry it shows 0.333 at 20 s,
            // just over 0.33, which costs the first star.
            seconds = Mathf.Floor(actualTime);
            // Once the 95% mark is reached the slider is frozen there. Example with 60 s: at 57 s
            // the value is 0.95, the third star is lost and the slider stays at 0.95.
            if (!lock100)
            {
                timeslider.value = seconds / (timetable[level - 1]);
            }
            //affect star thanks to the timeslider value

            if (timeslider.value > (33f / 100f) && !lock33)
            {
                star--;
                lock33 = true;
                starslider1.sprite = greystar;
            }
            // Same as the 33% threshold: with 60 s, 40 s gives 0.667 and the second star goes.
            if (timeslider.value > (66f / 100f) && !lock66)
            {
                star--;
                lock66 = true;
                starslider2.sprite = greystar;
            }
            // Uses >= and also freezes the slider through lock100; the grey sprite is reassigned
            // every frame after that.
            if (timeslider.value >= (95f / 100f))
            {
                if (!lock100)
                {
                    star--;
                    lock100 = true;
                }
                starslider3.sprite = greystar;
            }
            //affich de nbcoins
            affnbcoins.text = nbcoins.ToString();

        }
       



        // Handles a win once: winlevel is cleared and fini is set in the same step.
        if (winlevel)
        {
            gagne = true;
            winlevel = false;
            fini = true;

            //update star data
            if (star > startable[level - 1])
            {
                // Only the improvement is added. Example: best 1, now 3 gives totalstar + 2 and a
                // saved best of 3.
                totalstar += (star - startable[level - 1]);
                PlayerPrefs.SetInt("nbstars", totalstar);
                PlayerPrefs.SetInt("startable" + (level-1), star);
                PlayerPrefs.Save();
            }

            //update level
            if (level < 30)
            {
                //case lock man
                if (level == 10 && totalstar < 20)
                {
                    // Example: finishing level 10 with 18 stars in total keeps level at 10 and
                    // leads to the winobj3 popup.
                    lockman = true;
                }
                if (level == 20 && totalstar < 40)
                {
                    lockman = true;
                }
                //case no lock man
                if (!lockman)
                {
                    level++;
                }
                // The saved level is the next one to play; it stays the same when locked or on
                // level 30.
                PlayerPrefs.SetInt("level", level);
                // lastlevel is the highest level reached so far.
                if (level > lastlevel)
                {
                    lastlevel = level;
                    PlayerPrefs.SetInt("lastlevel", lastlevel);
                }
            }
            //update nbcoins
            PlayerPrefs.SetInt("nbcoins", nbcoins);
            PlayerPrefs.Save();
            // level has already been advanced at this point, so for example winning 9 is checked
            // here as 10.
            if (level < 30)
            {
                if (!lockman)
                {
                    StartCoroutine(WaitForTime3(1f, winobj));
                }
                else
                {
                    StartCoroutine(WaitForTime3(1f, winobj3));
                }

            }
            else
            {
                StartCoroutine(WaitForTime3(1f, winobj2));
            }
            // pub display
            if (level == 10 && pub10 == 0 && !lockman || level == 20 && pub20 == 0 && !lockman)
            {
                // Because level was already incremented, 10 here means level 9 was just won and
                // advanced. The rewarded ad plays, then the saved pub10 or pub20 flag sends later
                // wins down the interstitial branch.
                StartCoroutine(WaitForPUB(2f, true));
                if (level == 10)
                {
                    PlayerPrefs.SetInt("pub10", 1);
                }
                if (level == 20)
                {
                    PlayerPrefs.SetInt("pub20", 1);
                }
                PlayerPrefs.Save();
            }
            else
            {
                StartCoroutine(WaitForPUB(2f, false));
            }
        }

        // A loss shows loseobj after 1 s and saves nothing.
        if (looselevel)
        {
            looselevel = false;
            fini = true;
            StartCoroutine(WaitForTime3(1f, loseobj));
        }



        // Still refreshed after fini, along with the debug prints below.
        textstar.text = totalstar.ToString();
        print("star = " + star);
        print("slider value = " + timeslider.value);



        // quit the game
        if (Input.GetKeyDown("escape"))
        {
            Application.Quit();
        }
    }

    //generate n level
    public void generatelevel(int level)
    {
        // Each level's x offset matches the one setballcamposition adds to the ball, so the ball
        // lines up with the tunnel.
        Vector3 pospref;
        switch (level)
        {
            case 1:
            case 8:
                pospref = new Vector3(1.4f, 0f, 0f); break;
            case 2:
            case 3:
            case 9:
                pospref = new Vector3(-0.5f, 0f, 0f); break;
            case 4:
            case 10:
            case 11:
            case 12:
            case 18:
            case 19:
            case 21:
            case 22:
            case 23:
                pospref = new Vector3(1f, 0f, 0f); break;
            case 5:
            case 13:
            case 24:
            case 25:
                pospref = new Vector3(0f, 0f, 0f); break;
            case 6:
            case 7:
            case 14:
            case 15:
            case 16:
            case 17:
            case 20:
            case 26:
            case 27:
            case 28:
            case 29:
            case 30:
                pospref = new Vector3(0.5f, 0f, 0f); break;
            // An unknown level builds prefab 1. Only the parameter is reset; the field level is
            // unchanged.
            default:
                level = 1;
                pospref = new Vector3(1.4f, 0f, 0f);
                break;
        }

        // TabLevels is indexed by level - 1, so levels 1 to 30 need 30 entries.
        Instantiate(TabLevels[level - 1], pospref, Quaternion.identity);
    }

    /// <summary>
    /// Only level 11 fills TabSquares. For other levels it stays unassigned, and RandomFloor is
    /// started only for level 11.
    /// </summary>
    public void TabOfSquares()
    {

        // instantiation du tab des squares pour light them randomly

        if (level == 11)
        {

            TabSquares = new GameObject[5];
            TabSquares[0] = GameObject.Find("Level11(Clone)").transform.FindChild("Floor1").gameObject;
            TabSquares[1] = GameObject.Find("Level11(Clone)").transform.FindChild("Floor2").gameObject;
            TabSquares[2] = GameObject.Find("Level11(Clone)").transform.FindChild("Floor3").gameObject;
            TabSquares[3] = GameObject.Find("Level11(Clone)").transform.FindChild("Floor4").gameObject;
            TabSquares[4] = GameObject.Find("Level11(Clone)").transform.FindChild("Floor5").gameObject;
        }
    }
    /// <summary>
    /// Squares go brown in index order 0, 1, 2, 3, 4, 0…, each for 3 s, so a full round of the five
    /// takes 15 s.
    /// </summary>
    public void RandomFloor()
    {
        print("length = " + TabSquares.Length);
        print("idxfloor = " + idxfloor);
        TabSquares[idxfloor].GetComponent<Renderer>().sharedMaterial = matfloorbrown;
        TabSquares[idxfloor].tag = "floorbrown";


        // The int overload is chosen. It restores this square, advances idxfloor and calls
        // RandomFloor again, so the cycle never stops while the scene lives.
        StartCoroutine(WaitForTime3(3f, idxfloor));




    }

    //load scene level
    public void startlevelsmanager()
    {
        // Build index 1 is the level manager scene, and build index 0 is the home scene.
        UnityEngine.SceneManagement.SceneManager.LoadScene(1);//level manager
    }

    //load scene home
    public void startHome()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);//home
    }

    //set position according to the level generate
    public void setballcamposition(int levelman)
    {
        // Places the ball 3.76 below its target and picks the camera target and speed for each
        // level group. The dark levels also move the spot light and turn the lights off. A level
        // outside 1–30 matches no case, which leaves targetpos and targetcam at Vector3.zero.
        switch (levelman)
        {

            case 1:
            case 8:
                if (levelman == 8)
                {
                    spotman.transform.position = new Vector3(0.18f, 5.11f, 15.29f);
                    switchoffthelight();
                }
                ballman.transform.position = new Vector3(0f, -2.76f, 15.81f) + new Vector3(1.4f, 0f, 0f);
                targetcam = targetcamlev123;
                targetpos = targetposlev123 + new Vector3(1.4f, 0f, 0f);
                speed = 10f;
                break;
            case 2:
            case 3:
            case 9:
                if (levelman == 9)
                {
                    spotman.transform.position = new Vector3(0.18f, 5.11f, 15.29f);
                    switchoffthelight();
                }
                ballman.transform.position = new Vector3(0f, -2.76f, 15.81f) + new Vector3(-0.5f, 0f, 0f);
                targetcam = targetcamlev123;
                targetpos = targetposlev123 + new Vector3(-0.5f, 0f, 0f);
                speed = 10f;
                break;
            case 4:
            case 10:
            case 11:
            case 12:
            case 18:
            case 19:
            case 21:
            case 22:
            case 23:
                if (levelman == 10 || levelman == 18 || levelman == 19)
                {
                    spotman.transform.position = new Vector3(-0.06f, 5.11f, 20f);
                    switchoffthelight();
                }
                if (levelman == 11)
                {
                    // Starts the brown floor cycle 2 s after load.
                    StartCoroutine(WaitForTime4(2f));
                }
                ballman.transform.position = new Vector3(-0.24f, -2.76f, 20.5f) + new Vector3(1f, 0f, 0f);
                targetpos = targetposlev456 + new Vector3(1f, 0f, 0f);
                targetcam = targetcamlev456;
                speed = 8f;
                break;
            case 5:
            case 13:
            case 24:
            case 25:
                // No x offset here, because generatelevel uses a zero offset for these levels.
                ballman.transform.position = new Vector3(-0.24f, -2.76f, 20.5f);
                targetpos = targetposlev456;
                targetcam = targetcamlev456;
                speed = 8f;
                break;
            case 6:
            case 7:
            case 14:
            case 15:
            case 16:
            case 17:
            case 20:
                if (levelman == 20)
                {
                    spotman.transform.position = new Vector3(-0.06f, 5.11f, 20f);
                    switchoffthelight();
                }
                ballman.transform.position = new Vector3(-0.1f, -2.76f, 24.12f);
                targetpos = targetposlev678;
                targetcam = targetcamlev678;
                speed = 6f;
                break;


            //park levels
            case 26:
            case 27:
            case 28:
            case 29:
            case 30:
                // The park levels share the level 6 layout: same start, target, camera and speed.
                ballman.transform.position = new Vector3(-0.1f, -2.76f, 24.12f);
                targetpos = targetposlev678;
                targetcam = targetcamlev678;
                speed = 6f;
                break;
        }
    }

    //return the number of key for a level generate
    public int retrievenbkeys(int levelman)
    {

        // A fixed table of keys per level; the default of 3 matches level 1, which is
        // generatelevel's fallback.
        switch (levelman)
        {



            case 1: return 3;
            case 2: return 5;
            case 3: return 6;
            case 4: return 5;
            case 5: return 10;
            case 6: return 10;
            case 7: return 13;
            case 8: return 5;
            case 9: return 5;
            case 10: return 5;
            case 11: return 6;
            case 12: return 9;
            case 13: return 9;
            case 14: return 13;
            case 15: return 18;
            case 16: return 14;
            case 17: return 12;
            case 18: return 8;
            case 19: return 6;
            case 20: return 8;
            case 21: return 14;
            case 22: return 13;
            case 23: return 12;
            case 24: return 13;
            case 25: return 16;
            case 26: return 14;
            case 27: return 20;
            case 28: return 16;
            case 29: return 26;
            case 30: return 29;

            default: return 3;


        }


    }

    //switch on the light
    public void switchonthelight()
    {
        // Full ambient and reflection light with both directional lights on; the spot and its
        // CameraFollow are off.
        RenderSettings.ambientIntensity = 1f;
        RenderSettings.reflectionIntensity = 1f;
        spotman.GetComponent<Light>().enabled = false;
        spotman.GetComponent<CameraFollow>().enabled = false;
        directman.GetComponent<Light>().enabled = true;
        directman2.GetComponent<Light>().enabled = true;
    }

    //switch of the light
    public void switchoffthelight()
    {
        print("switch off the light");
        // The opposite of switchonthelight. Enabling CameraFollow makes the spot track its target
        // and ramp up its intensity.
        RenderSettings.ambientIntensity = 0f;
        RenderSettings.reflectionIntensity = 0f;
        spotman.GetComponent<Light>().enabled = true;
        spotman.GetComponent<CameraFollow>().enabled = true;
        directman.GetComponent<Light>().enabled = false;
        directman2.GetComponent<Light>().enabled = false;
    }



    /// <summary>
    /// The copy is activated, shrunk to zero scale and parented to the canvas with
    /// worldPositionStays false, so it takes canvas-local placement before Popup.Open runs. The
    /// latest popup is kept in popupsave.
    /// </summary>
    private void AffPopUp(GameObject GameObj)
    {
        GameObject popup = Instantiate(GameObj);
        popup.SetActive(true);
        popup.transform.localScale = Vector3.zero;
        popup.transform.SetParent(m_canvas.transform, false);
        popup.GetComponent<Ricimi.Popup>().Open();
        popupsave = popup;
    }

    //reload the current scene
    public void reloadscene()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }

    public void loadlevelscene()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(1);
    }
    public void loadhomescene()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }

    //repeat scene for button replay
    public void repeatscene()
    {
        // After a normal win the saved level was already advanced, so stepping back replays the
        // same level. Example: won 5, saved 6, replay saves 5 again. A locked win was not
        // advanced, so it is left alone.
        if (gagne && !lockman)
        {
            level--;
            PlayerPrefs.SetInt("level", level);
            PlayerPrefs.Save();
        }
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }


    // IEnumerator
    IEnumerator WaitForTime(float waitTime)
    {
        // Ends the rise and sets ballok.
        yield return new WaitForSeconds(waitTime);
        moveman = false;
        ballok = true;

    }
    // IEnumerator
    IEnumerator WaitForTime2(float waitTime)
    {
        // The rise lasts 1.1 s, which covers at least 6.6 units even at speed 6, more than the
        // 3.76 gap. MoveTowards stops at the target, so the ball arrives exactly there.
        yield return new WaitForSeconds(waitTime);
        moveman = true;
        StartCoroutine(WaitForTime(1.1f));


    }

    // IEnumerator
    IEnumerator WaitForTime3(float waitTime, int i)
    {
        // Restores the square given by i. idxfloor then wraps after the last index, and the next
        // square is lit.
        yield return new WaitForSeconds(waitTime);
        TabSquares[i].GetComponent<Renderer>().sharedMaterial = matfloor;
        TabSquares[i].tag = "Floor";
        if (idxfloor == (TabSquares.Length - 1))
        {
            idxfloor = 0;
        }
        else
        {
            idxfloor++;
        }

        RandomFloor();


    }

    /// <summary>
    /// Overload used for the win and lose popups.
    /// </summary>
    IEnumerator WaitForTime3(float waitTime, GameObject objman)
    {
        yield return new WaitForSeconds(waitTime);
        AffPopUp(objman);

    }

    IEnumerator WaitForTime4(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        RandomFloor();

    }
    /// <summary>
    /// true plays the rewarded video, false plays the interstitial.
    /// </summary>
    IEnumerator WaitForPUB(float waitTime, bool pubrew)
    {
        yield return new WaitForSeconds(waitTime);
        if (pubrew)
        {
            pubManager.ShowRewarded();
        }
        else
        {
            pubManager.ShowInter();

        }


    }







}
