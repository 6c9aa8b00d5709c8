/*
 * While active, the first trigger entry by an object whose TowableChild links to a live,
 * unattached Towable is hooked on. That object gets a hinge to the car's rigidbody with the
 * chain's break force, is marked connected, and a connect message is sent. Release undoes the
 * hinge and the link.
 */
using UnityEngine;

[System.Serializable]
public class TowEnd : MonoBehaviour
{
	public TowChain chain;
	Towable towable;
	HingeJoint joint;

	public void OnTriggerEnter(Collider other)
	{
		// Holds one towable at a time; later entries are ignored until Release.
		if (towable != null)
			return;
		TowableChild child = (TowableChild)other.GetComponent(typeof(TowableChild));
		if (child == null || child.towable == null || child.towable.dead || child.towable.connected != null)
			return;
		towable = child.towable;
		// The hinge goes on the collider's own object, where TowableChild receives its
		// OnJointBreak.
		joint = (HingeJoint)other.gameObject.AddComponent(typeof(HingeJoint));
		joint.connectedBody = chain.rigidbody;
		joint.breakForce = chain.breakForce;
		towable.connected = this;
		new MessageChainConnect(this);
	}

	public void Release()
	{
		if (joint != null)
			Destroy(joint);
		if (towable != null)
			towable.connected = null;
		towable = null;
	}
}
