/*
 * Over duration seconds, spins the object faster, shrinks the particle shape radius toward 0.1,
 * and ramps the z force toward 100 and the emission rate toward 1000. After that it hides the
 * parent's "Base" child and lifts the parent until this object reaches y 3, then destroys the
 * parent.
 */
using UnityEngine;

public class Desintegration : MonoBehaviour {

    ParticleSystem particule;
    bool stop;
    Vector3 euler;

    float deltaSpeed;
    public float duration = 5f;
    public float startSpeed = 100;
    public float endSpeed = 500;
    float angularSpeed ;
    float time;

    float deltaSize;

    ParticleSystem.MinMaxCurve forceCurve;
    float deltaForce;

    ParticleSystem.MinMaxCurve rateCurve;
    float deltaRate;

    // Use this for initialization
    void Start () {
        particule = GetComponent<ParticleSystem>();
        // The increments are per second, applied for each Update's share of duration. From 100 to
        // 500 over 5 s that is 400 / 5, 80 a second.
        deltaSpeed = (endSpeed - startSpeed) / duration;
        angularSpeed = startSpeed;
        time = 0f;
        stop = false;

        // Example: a radius of 2.1 shrinks by 0.4 a second to reach 0.1 after 5 s.
        deltaSize = (particule.shape.radius - 0.1f) / duration;

        forceCurve = new ParticleSystem.MinMaxCurve();
        forceCurve.mode = ParticleSystemCurveMode.Constant;
        forceCurve.constant = particule.forceOverLifetime.z.constant;
        // The force target is 100 and the rate target is 1000, whatever the starting values are.
        deltaForce = (100f - forceCurve.constant) / duration;

        rateCurve = new ParticleSystem.MinMaxCurve();
        rateCurve.mode = ParticleSystemCurveMode.Constant;
        rateCurve.constant = particule.emission.rateOverTime.constant;
        deltaRate = (1000f - rateCurve.constant) / duration;
    }
	
	// Update is called once per frame
	void Update () {
        if (!stop)
        {
            euler = transform.rotation.eulerAngles;
            transform.rotation = Quaternion.Euler(euler.x, euler.y + angularSpeed * Time.deltaTime, euler.z);
            // Clamps the last frame so the values land exactly on their end values. Example: at
            // time 4.98 with a frame of 0.05, step is only 0.02.
            float step = Mathf.Min(Time.deltaTime, duration - time);
            angularSpeed += deltaSpeed * step;

            // Advances by the full frame time so time passes duration and the else-branch starts.
            time += Time.deltaTime;

            ParticleSystem.ShapeModule shapeModule = particule.shape;
            shapeModule.radius -= deltaSize * step;

            ParticleSystem.ForceOverLifetimeModule forceModule = particule.forceOverLifetime;
            forceCurve.constant += deltaForce * step;
            forceModule.z = forceCurve;

            ParticleSystem.EmissionModule emissionModule = particule.emission;
            rateCurve.constant += deltaRate * step;
            emissionModule.rateOverTime = rateCurve;

        }
        // Runs every frame after stop, rising at 3 units a second until this object's y reaches 3.
        if(time> duration)
        {
                stop = true;
                transform.parent.FindChild("Base").gameObject.SetActive(false);
                if (transform.position.y < 3f)
                {
                    transform.parent.transform.position += Vector3.up * Time.deltaTime * 3;
                }
                else
                {
                        Destroy(transform.parent.gameObject);
                }
  
        }
	}
}
