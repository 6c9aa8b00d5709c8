/*
 * Gives the car a timed forward push. Pressing "Boost" while ready and playing runs Boost, which
 * sets the boost flag and shows flames for `duration` seconds. While the flag is set, FixedUpdate
 * applies the force. Update re-arms the boost and sends MessageBoostReady once the reload time
 * passes.
 */
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class PowerupBoost : MonoBehaviour
{
    public YCar car;
    public bool boost = false;
    public Transform attach;

    public ParticleEmitter prefabFlames;
    public ParticleEmitter flames;

    public float strength = 1200;
    public float slopeFactor = 0.8f;
    public float duration = 1.0f;
    public float reload = 5.0f;

    private float lastDown = 0.0f;
    private float reloadAt = 0.0f;
    private bool boostReady = false;

    private float test;
    public void Start()
    {
        car = (YCar)GetComponent(typeof(YCar));
        flames = (ParticleEmitter)Instantiate(prefabFlames, attach.position, attach.rotation);
        flames.transform.parent = attach;
        flames.emit = false;
    }

    public void FixedUpdate()
    {
        if (boost)
        {
            // No push is added once the car's speed reaches 40.
            if (rigidbody.velocity.magnitude < 40)
            {
                float force = 0;
                foreach (YWheel wheel in car.wheels)
                    if (wheel.isGrounded())
                        force += (1 - slopeFactor) * strength + slopeFactor * strength * wheel.slopeReduce;
                rigidbody.AddRelativeForce(Vector3.forward * force * Time.deltaTime, ForceMode.Acceleration);
            }
        }
    }

    public void Update()
    {
        // The boost is ready once Time.time ≥ reloadAt and no boost is running. Because reloadAt
        // starts at 0, it is ready on the first Update.
        if (!boostReady && !boost && !(Time.time < reloadAt))
        {
            boostReady = true;
            new MessageBoostReady();
        }
        if (Input.GetButtonDown("Boost") && boostReady && GameLevel.instance.gamePlaying)
            StartCoroutine(Boost());
    }

    public IEnumerator Boost()
    {
        // Reload counts from the start of the boost. With the defaults it is ready again 5 s after
        // the press, which is 4 s after the flames stop.
        reloadAt = Time.time + reload;
        boostReady = false;
        boost = true;
        flames.emit = true;
        new MessageBoostStart();
        yield return new WaitForSeconds(duration);
        flames.emit = false;
        boost = false;
        new MessageBoostEnd();
        yield return null;
    }
}
