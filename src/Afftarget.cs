using UnityEngine;
using UnityEngine.UI;

public class Afftarget : MonoBehaviour {

    public string[] tabtarget;

    public Text textarget;

    private int level;

    // Use this for initialization
    void Start () {

        level = PlayerPrefs.GetInt("level");

        // Levels count from 1, so level 3 shows tabtarget[2]; level must be at least 1.
        textarget.text = tabtarget[level -1 ];

    } // start
	
	// Update is called once per frame
	void Update () {
	
	} // update
}
