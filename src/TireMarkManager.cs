/*
 * Lays tire marks for one wheel each time MarkUpdate is called. When the wheel is grounded and
 * skidding or alwaysOn is set, and it hits layer 9 or 10, points go into currentMark. A TireMark
 * is created the first time, and later a new point is added every timeIncrement seconds. Between
 * additions, the newest point is dragged along with the wheel. If nothing is laid for longer than
 * waitBeforeNewObject, the current mark is released so the next skid starts a new object.
 */
using System;
using UnityEngine;

[Serializable]
public class TireMarkManager : MonoBehaviour
{
	public TireMarkManager()
	{
		this.minAbsoluteSdForSkid = 5;
		this.minAbsoluteFsForSkid = 0.05f;
		this.waitBeforeNewObject = 0.2f;
	}
	
	public void Start()
	{
		this.wheel = (YWheel)this.GetComponent(typeof(YWheel));
		this.transformC = this.transform;
	}
	
	public void MarkUpdate()
	{
		if (this.wheel.isGrounded())
		{
			// A squared forward slip above 0.05 means an absolute slip above about 0.224.
			if ((this.alwaysOn || ((Mathf.Abs(this.wheel.sidewaysDifference) > this.minAbsoluteSdForSkid) || ((this.wheel.forwardSlip * this.wheel.forwardSlip) > this.minAbsoluteFsForSkid))))
			{
				RaycastHit hit = this.wheel.getHitInfo();
				if ((hit.collider.gameObject.layer == 9) || (hit.collider.gameObject.layer == 10))
				{
					if (this.currentMark == null)
					{
						this.currentMark = ((TireMark)UnityEngine.Object.Instantiate(this.tireMarkPrefab, Vector3.zero, Quaternion.identity));
						this.nextIncrement = (Time.time + this.timeIncrement);
						// The point is lifted 0.01 units off the surface along the hit normal.
						this.currentMark.AddPoint((hit.point + (hit.normal * 0.01F)), this.transformC.forward, hit.normal);
					}
					else
					{
						if ((Time.time > this.nextIncrement))
						{
							this.nextIncrement = (Time.time + this.timeIncrement);
							this.currentMark.AddPoint((hit.point + (hit.normal * 0.01F)), this.transformC.forward, hit.normal);
						}
						else
						{
							this.currentMark.UpdateLastPoint((hit.point + (hit.normal * 0.01F)), this.transformC.forward, hit.normal);
						}
					}
					this.lastGrounding = Time.time;
				}
				// A skid on any other layer still returns here, so currentMark is kept but
				// lastGrounding is not refreshed.
				return;
			}
		}
		if ((Time.time > (this.lastGrounding + this.waitBeforeNewObject)))
		{
			// The released TireMark keeps fading and destroys itself on its own.
			this.currentMark = null;
		}
	}
	
	public void Main()
	{
	}
	
	public float timeIncrement;
	
	public TireMark tireMarkPrefab;
	
	public bool alwaysOn;
	
	public float minAbsoluteSdForSkid;
	
	public float minAbsoluteFsForSkid;
	
	private float nextIncrement;
	
	private YWheel wheel;
	
	private TireMark currentMark;
	
	private float lastGrounding;
	
	private float waitBeforeNewObject;
	
	private Transform transformC;
}
