using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

    public GameObject sphereman;
    private Rigidbody rb;

    public float thrust; // Amount of thrust for the thrusters
    public bool go = false;
    public bool unefois = false;
    private accelerman acc;

    public Text textman;
    

    // Use this for initialization
    void Start () {

        // sphereman must be assigned in the scene, since both components are read from it here.
        rb = sphereman.GetComponent<Rigidbody>();
        acc = sphereman.GetComponent<accelerman>();


       
	}
	
	// Update is called once per frame
	void Update () {
	  

   



        // quit the game
        if (Input.GetKeyDown("escape"))
        {
            Application.Quit();
        }
    }

 






    // IEnumerator
    IEnumerator WaitForTime(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        go = false;

        textman.text = string.Empty;
        acc.freezeman = true;


    }






}
