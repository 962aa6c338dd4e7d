/*
 * Drives a Rigidbody ball. While go is set, it locks Y, forces a forward z velocity of accvelocity
 * and, with tilt, pushes sideways by device tilt; otherwise it adds a heavy downward force.
 * Collision tags switch modes: "quad" and untagged hits start driving, "ennemy" explodes the ball
 * and makes the camera's CameraFollow reload the scene, "victory" shows text and reloads after 2
 * s, and "pipe" pauses driving for 1 s. Leaving any contact stops driving.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class accelerman : MonoBehaviour {


    private bool go;
    private bool tilt;
    public float accvelocity;
    public GameObject explosion;
    public GameObject cam;
    public Rigidbody rbman;
    public bool freezeman;
    public Text textman;
    private AudioSource audioman;


    // Use this for initialization
    void Start () {
        textman.text = string.Empty;
        rbman = GetComponent<Rigidbody>();
        audioman = GetComponent<AudioSource>();

	}
	
	// Update is called once per frame
	void FixedUpdate () {
        if (go)
        {
            // Set again on every driving step, because collision exits and untagged hits clear the
            // constraints.
            rbman.constraints = RigidbodyConstraints.FreezePositionY;

            // Velocity is overwritten each physics step, so any sideways speed from the tilt force
            // lasts only one step.
            GetComponent<Rigidbody>().velocity = new Vector3(0, 0, accvelocity);
            if (tilt)
            {
                Vector3 dir = new Vector3(Input.acceleration.x, 0, 0);
                // With a 0.02 s step this is 2000 units of force per g of sideways tilt.
                GetComponent<Rigidbody>().AddForce(dir * 100000 * Time.deltaTime);
            }

            
        }
        else
        {
            print("mass");
            // With a 0.02 s step this adds ten times the ball's weight as an extra downward force.
            GetComponent<Rigidbody>().AddForce(Physics.gravity * GetComponent<Rigidbody>().mass * Time.deltaTime * 500);
        }
    }

    void OnCollisionEnter(Collision col)
    {
        if(col.collider.tag == "quad")
        {
            print("ok ca constraint");
            go = true;
            tilt = true;
        }else if(col.collider.tag == "ennemy")
        {
            cam.GetComponent<CameraFollow>().ok = false;
            Instantiate(explosion, transform.position, transform.rotation);
            // The ball is destroyed right away; CameraFollow then handles the sound and the
            // reload.
            Destroy(gameObject);
        }else if(col.collider.tag == "victory"){
            textman.text = "you win !";
            audioman.Play();
            StartCoroutine(WaitForTime2(2f));
        }else if(col.collider.tag == "pipe")
        {
            go = false;
            tilt = false;
            // Driving stops at once, then WaitForTime turns it back on after 1 s.
            StartCoroutine(WaitForTime(1f));
        }
        else
        {
            // Any other hit releases the constraints, but the next driving step locks Y again.
            go = true;
            tilt = true;
            rbman.constraints = RigidbodyConstraints.None;
        }
    }

    /// <summary>
    /// Keeps driving on while the ball rests on a "quad", which restores go after another contact
    /// ends.
    /// </summary>
    void OnCollisionStay(Collision col)
    {
        print("trigger");
        if (col.collider.tag == "quad")
        {
            go = true;
            tilt = true;
        }
    }
    void OnCollisionExit(Collision col)
    {
        // Fires for any contact, including floor contacts, so the ball falls under the extra force
        // until the next collision.
        go = false;
        rbman.constraints = RigidbodyConstraints.None;


    }

    // IEnumerator
    IEnumerator WaitForTime(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        print("yalala");
        go = true;
        tilt = true;



    }


    // IEnumerator
    IEnumerator WaitForTime2(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        print("top man");
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);


    }




}
