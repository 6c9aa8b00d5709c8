/*
 * Breaks doors off the jeep on hard impacts. A fast collision picks an unbroken door from the side
 * that was hit and swaps the fixed door for a hinged copy attached to the jeep. The copy is tagged
 * with a JeepDamagePiece. When that hinge breaks, the piece calls PieceBroke. So `broken` marks
 * doors knocked loose and `gone` marks doors fully detached, and each change is announced with
 * MessageJeepDamage.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class JeepDamage : MonoBehaviour
{
    /// <summary>
    /// doors, damageDoors and names share one index per door, and leftSide, rightSide and front
    /// hold indices into them.
    /// </summary>
    public Transform[] doors;
    public HingeJoint[] damageDoors;
    public bool[] broken;  /// doors set to broken when hit regardless
    public bool[] gone;  /// actually gone
    public string[] names;
    public int[] leftSide;
    public int[] rightSide;
    public int[] front;
    public float damageThreshold = 10;

    private Rigidbody rigidbodyC;

    public void Start()
    {
        rigidbodyC = rigidbody;
        broken = new bool[doors.Length];
        gone = new bool[doors.Length];
    }

    public void PieceBroke(int id)
    {
        gone[id] = true;
        new MessageJeepDamage(names[id], id, true, CountRemaining());
    }
    public void BreakSomething(int[] toBreak)
    {
        int thingToBreak = -1;
        Vector3 oldCenterofMass;
        HingeJoint damage;
        JeepDamagePiece piece;

        // The loop keeps the last unbroken index, not the first: with {2, 3} and neither broken,
        // door 3 is chosen.
        foreach (var tb in toBreak)
        {
            if (!broken[tb])
                thingToBreak = tb;
        }
   
        if (thingToBreak == -1)
            return;

        broken[thingToBreak] = true;

        // The jeep's center of mass is read before the hinge is attached and written back after,
        // so it ends at its prior value.
        oldCenterofMass = rigidbodyC.centerOfMass;
        damage = (HingeJoint)Instantiate(damageDoors[thingToBreak], doors[thingToBreak].position, doors[thingToBreak].rotation);
        damage.connectedBody = rigidbodyC;
        damage.transform.parent = null;
        // The loose door starts with the jeep's own motion, so it does not appear to stop dead.
        damage.rigidbody.velocity = rigidbodyC.velocity;
        damage.rigidbody.angularVelocity = rigidbodyC.angularVelocity;
        rigidbodyC.centerOfMass = oldCenterofMass;

        Destroy(doors[thingToBreak].gameObject);
        piece = (JeepDamagePiece)damage.gameObject.AddComponent(typeof(JeepDamagePiece));
        piece.id = thingToBreak;
        piece.jeepDamage = this;
        new MessageJeepDamage(names[thingToBreak], thingToBreak, false, CountRemaining());
    }

    public int CountRemaining()
    {
        int count = 0;
        foreach (var g in gone)
        {
            if (!g)
                count++;
        }
        return count;
    }
    public void OnCollisionEnter(Collision col)
    {
        string name;
        // Squared speeds are compared. With the default threshold of 10, the sides break above 10
        // units/s. The bumper needs a squared speed over 200, about 14.1 units/s.
        if (col.relativeVelocity.sqrMagnitude > damageThreshold * damageThreshold)
        {
            // Every contact point is checked, so one collision can break doors on several sides.
            foreach(ContactPoint contact in col.contacts)
            {
                name = contact.thisCollider.name;
                if (name == "Damage Left")
                    BreakSomething(leftSide);
                else if (name == "Damage Right")
                    BreakSomething(rightSide);
                else if (name == "Bumper")
                    if (col.relativeVelocity.sqrMagnitude > damageThreshold * damageThreshold * 2)
                        BreakSomething(front);
            }
        }
    }
}
