/*
 * The Chain button toggles the chain. A press while it is in places the tow end at the car's tow
 * point, turns it on and sends deploy. A press while it is out breaks it, releasing whatever is
 * towed.
 */
using UnityEngine;

[System.Serializable]
public class TowChain : MonoBehaviour
{
	public TowEnd towEnd;
	public float breakForce = 3000;
	[HideInInspector] public bool deployed;

	public void Update()
	{
		if (!Input.GetButtonDown("Chain"))
			return;
		if (deployed)
		{
			Break();
			return;
		}
		deployed = true;
		towEnd.transform.position = ((YCar)GetComponent(typeof(YCar))).towPoint.position;
		towEnd.gameObject.active = true;
		new MessageChainDeploy(this);
	}

	public void Break()
	{
		// When the chain is not deployed this returns at once, so repeated calls send only one
		// break message.
		if (!deployed)
			return;
		deployed = false;
		towEnd.Release();
		towEnd.gameObject.active = false;
		new MessageChainBreak(this);
	}
}
