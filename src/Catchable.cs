/*
 * Marks an object as catchable with a score and name, and caches its Rigidbody in Start so Catcher
 * can push it without looking it up again.
 */
using System;
using UnityEngine;

[Serializable]
public class Catchable : MonoBehaviour
{
	public Catchable()
	{
		this.objectScore = 100;
		this.objectName = "Something";
		this.caught = false;
	}
	
	public void Start()
	{
		this.rigidbodyC = this.rigidbody;
	}
	
	public void Main()
	{
	}
	
	public int objectScore;
	
	public string objectName;
	
	[HideInInspector]
	public bool caught;
	
	[HideInInspector]
	public float speed;
	
	[HideInInspector]
	public Rigidbody rigidbodyC;
}
