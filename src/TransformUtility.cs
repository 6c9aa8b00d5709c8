using System;
using UnityEngine;

[Serializable]
public class TransformUtility : MonoBehaviour
{
	public static void CopyTransformsRecurse(Transform src, Transform dst)
	{
		dst.position = src.position;
		dst.rotation = src.rotation;
		Transform child = null;
		System.Collections.IEnumerator enumerator1 = dst.GetEnumerator();
		while (enumerator1.MoveNext())
		{
			child = (Transform)Boo.Lang.Runtime.RuntimeServices.Coerce(enumerator1.Current, typeof(Transform));
			Transform curSrc = src.Find(child.name);
			if (curSrc)
			{
				CopyTransformsRecurse(curSrc, child);
			}
		}
	}

	public void Main()
	{
	}

}
