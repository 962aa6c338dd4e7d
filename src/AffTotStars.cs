using UnityEngine;
using UnityEngine.UI;

public class AffTotStars : MonoBehaviour {

   
    public Text textstars;

    private int totalstars;


    void Start()
    {
        // Read once at Start; an unset "nbstars" key shows as 0.
        totalstars = PlayerPrefs.GetInt("nbstars");
        textstars.text = totalstars.ToString();
        

    }//start

    // Update is called once per frame
    void Update()
    {

    } //update
}
