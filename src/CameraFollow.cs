/*
 * Keeps this object at the offset it had from target at Start and raises its Light intensity by
 * 0.4 each physics step up to 45. Once ok is cleared, it plays its sound once and reloads the
 * active scene after 0.5 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraFollow : MonoBehaviour {

    public Transform target;
    public float smoothing = 5f;
    private Vector3 offset;
    public bool ok = true;
    private AudioSource audioman;
    private bool playman = true;


    // Use this for initialization
    void Start () {
    audioman = gameObject.GetComponent<AudioSource>();
        offset = transform.position - target.position;
	}

    void FixedUpdate()
    {

        if (ok)
        {
            transform.position = target.position + offset;
            // Starting from 0, reaching 45 takes 113 steps of 0.4.
            if (GetComponent<Light>().intensity < 45f)
            {
                GetComponent<Light>().intensity += 0.4f;
            }
        }
        else
        {
            if (playman)
            {
                audioman.Play();
                playman = false;
            }
            // A new coroutine starts on every physics step while ok is false; the first one to
            // finish reloads the scene.
            StartCoroutine(WaitForTime2(0.5f));
        }
    }

    // IEnumerator
    IEnumerator WaitForTime2(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        print("top man");
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);

    }
}
