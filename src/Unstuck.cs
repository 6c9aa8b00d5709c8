/*
 * Helps a car that stays slow. After the car-spawned message it follows that car's rigidbody.
 * While the game is playing, time spent at or below minSpeed adds up. Once that time passes
 * waitBeforeHelp, it sets showLabel and pushes the car along its own axes in the direction of the
 * Speed and Steering input. Any speed above minSpeed resets the timer.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class Unstuck : MonoBehaviour
{
    public float minSpeed;
    public float waitBeforeHelp = 10; // seconds
    public int appliedForce = 5;
    private float timeIdle;
    private YCar car;
    private Rigidbody carRB;
    private Transform carTR;
    private bool tracking = false;

    private bool showLabel = false;

    public void Start()
    {
        Messenger.instance.Listen("car", this);
    }

    public void _CarSpawned(MessageCarSpawned msg)
    {
        car = msg.car;
        carRB = car.rigidbody;
        carTR = car.transform;
        tracking = true;
    }

    public void Update()
    {
        if (!GameLevel.instance.gamePlaying)
            return;

        // carRB stays unset until _CarSpawned, so nothing runs before a car exists.
        if (!tracking)
            return;
        if (carRB.velocity.magnitude > minSpeed)
        {
            timeIdle = 0;
            showLabel = false;
        }
        else
        {
            timeIdle += Time.deltaTime;
            // With the default of 10 s, help starts on the first frame after 10 s of slowness.
            // Before that the method returns.
            if (timeIdle > waitBeforeHelp)
                showLabel = true;
            else
                return;

            // Each frame the input is held, a push of appliedForce is added along forward or
            // right, signed by the input's direction. ForceMode.Acceleration ignores the car's
            // mass.
            if (Input.GetAxis("Speed") > 0)
                carRB.AddForce(carTR.forward * appliedForce, ForceMode.Acceleration);
            if (Input.GetAxis("Steering") < 0)
                carRB.AddForce(carTR.right * appliedForce * -1, ForceMode.Acceleration);
            if (Input.GetAxis("Speed") < 0)
                carRB.AddForce(carTR.forward * appliedForce * -1, ForceMode.Acceleration);
            if (Input.GetAxis("Steering") > 0)
                carRB.AddForce(carTR.right * appliedForce, ForceMode.Acceleration);

        }
    }
}
