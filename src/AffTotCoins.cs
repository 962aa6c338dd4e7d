using UnityEngine;
using UnityEngine.UI;


public class AffTotCoins : MonoBehaviour {

    public Text textcoins;

    private int totalcoins;
	
	void Start () {
        // Reads once at Start, so later changes aren't shown; an unset key gives 0.
        totalcoins = PlayerPrefs.GetInt("nbcoins");
        textcoins.text = totalcoins.ToString();
        

    }//start
	
	// Update is called once per frame
	void Update ()
    {

	} //update
}
