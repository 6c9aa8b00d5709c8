/*
 * Has no behaviour of its own; it only marks objects such as the catcher.
 */
using UnityEngine;

[System.Serializable]
public class RadarObject : MonoBehaviour
{
}
