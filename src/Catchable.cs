using System;
using UnityEngine;

[Serializable]
public class Catchable : MonoBehaviour
{
	public Catchable() : base()
	{
		this.objectScore = 100;
		this.objectName = "Something";
		this.caught = false;
		return;
	}
	
	public void Start()
	{
		this.rigidbodyC = this.rigidbody;
		return;
	}
	
	public void Main()
	{
		return;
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
