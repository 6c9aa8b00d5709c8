/*
 * When its hinge breaks, breaks the whole chain holding its Towable.
 */
using UnityEngine;

[System.Serializable]
public class TowableChild : MonoBehaviour
{
	public Towable towable;

	public void OnJointBreak(float breakForce)
	{
		if (towable != null)
			towable.DisconnectAll();
	}
}
