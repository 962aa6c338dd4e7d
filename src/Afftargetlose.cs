/*
 * Shows the level's target text and the key count from the GameManager's BallStart when the scene
 * starts, using the saved "level" value as a one-based index into tabletarget.
 */
using UnityEngine;
using UnityEngine.UI;

public class Afftargetlose : MonoBehaviour {

    public string[] tabletarget;

    private BallStart ballStart;

    public Text texttarget;
    public Text textreached;

    private int level;


    // Use this for initialization
    void Start () {

        level = PlayerPrefs.GetInt("level");

        ballStart = GameObject.Find("GameManager").GetComponent<BallStart>();

        // An object whose name contains "Win" reads one entry earlier: at level 3 it shows
        // tabletarget[1], any other object shows tabletarget[2].
        if (name.Contains("Win"))
            texttarget.text = tabletarget[level - 2];
        else
            texttarget.text = tabletarget[level - 1];

        textreached.text = ballStart.nbkeys.ToString();
        
    

    }//start
	
	// Update is called once per frame
	void Update () {
	
	}//update
}
