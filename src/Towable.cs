/*
 * Records which TowEnd holds this object; DisconnectAll breaks that chain.
 */
using UnityEngine;

[System.Serializable]
public class Towable : MonoBehaviour
{
	public TowEnd connected;
	public bool dead;

	public bool IsOnChain()
	{
		return connected != null;
	}

	public void DisconnectAll()
	{
		if (connected != null)
			connected.chain.Break();
	}
}
