using UnityEngine;


[RequireComponent(typeof(CharacterController))]
public class Wander : MonoBehaviour {
    public float speed = 3.0f;
    public float directionChangeInterval = 0.2f;
    public float maxHeadingChange = 30.0f;
    public float maxHeadingChangemax = 180.0f;
    CharacterController controller;
    float heading;
    Vector3 targetRotation;
    bool onetime = true;
    int nbfois = 1;
    bool road = true;
    float angle = 180f;
    bool obstacle;
    bool dirchg;
    int randint;

    void Awake()
    {
        controller = GetComponent<CharacterController>();

    }

    void Update()
    {
        var forward = transform.TransformDirection(Vector3.forward);
        // SimpleMove takes units per second, ignores y and applies gravity itself.
        controller.SimpleMove(forward * speed);
    }

    // Moves of a CharacterController raise this, not OnCollisionEnter. Each move also touches the
    // floor, and that hit does not turn it.
    void OnControllerColliderHit(ControllerColliderHit col)
    {
        if (col.normal.y > 0.5f)
        {
            return;
        }

        if (col.collider.tag == "wall")
        {
            print("yo man");

           

        }
        // Every other hit turns it 90 degrees, whatever it hit.
        transform.Rotate(0f, 90f, 0f);

    }


}
