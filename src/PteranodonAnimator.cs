/*
 * On Start, cross-fades to the flight clip if the object has an Animation.
 */
using UnityEngine;

[System.Serializable]
public class PteranodonAnimator : MonoBehaviour
{
	public string flightAnimation = "fly";

	public void Start()
	{
		if (animation != null)
			animation.CrossFade(flightAnimation);
	}
}
