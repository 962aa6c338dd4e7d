/*
 * Steers a NavMeshAgent. Below level 14 (read from BallStart) it patrols between two destinations
 * and swaps when it hits a "bump" collider. From level 14 on, starting 2 s after Awake, it chases
 * the object named "BallPrefab". Collisions with an object named "Cone" are turned off after the
 * first contact.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class MoveAI : MonoBehaviour {

    public  Transform destination1;
    public  Transform destination2;

    UnityEngine.AI.NavMeshAgent nav;
    BallStart gameManager;
    private bool navok;

    private bool d1 = true;
    private bool colman = true; // eviter les double collisions

    void Awake()
    {
        nav = GetComponent<UnityEngine.AI.NavMeshAgent>();

        // Needs a scene object named "GameManager" carrying BallStart.
        gameManager = GameObject.Find("GameManager").GetComponent<BallStart>();
        StartCoroutine(WaitForTime2(2f));

    }

    void Update()
    {

            // Checked every frame, so the destination is set again on each frame.
            if (gameManager.level < 14)
            {
            if (d1)
                nav.SetDestination(destination1.position);
            else
                nav.SetDestination(destination2.position);
            }
            else
            {
            if (navok)
            {
                // Searched by name every frame; once the ball is gone the agent keeps its last
                // destination.
                if (GameObject.Find("BallPrefab") != null)
                {
                    nav.SetDestination(GameObject.Find("BallPrefab").transform.position);
                }
            }
            }
        
    }

    private void OnCollisionEnter(Collision col)
    {
        print("collide man");
        print(" tag = " + col.collider.tag);
        if (col.collider.tag == "bump")
        {
            print("cubasse !");
            d1 = !d1;
        }else if(col.collider.name == "Cone")
        {
            // Only this pair of colliders stops colliding; other collisions still happen.
            Physics.IgnoreCollision(col.collider, GetComponent<Collider>());
        }
    }



    // IEnumerator
    IEnumerator WaitForTime(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        colman = true;


    }
    IEnumerator WaitForTime2(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        // Holds back the chase for the first 2 s.
        navok = true;


    }
}
