using UnityEngine;
using UnityEngine.UI;

public class AffUnlock : MonoBehaviour {

    public Text text20;
    public Text text40;

    private int level;


	// Use this for initialization
	void Start () {

        level = PlayerPrefs.GetInt("level");

        // Only level 10 keeps text20 visible; any other level, including an unset key (0), keeps
        // text40.
        if(level ==10)
            text40.enabled = false;
        else
        text20.enabled = false;

       

    } // start
	
	// Update is called once per frame
	void Update () {
	
	} // update
}
