/*
 * Drives two car sounds: a looping dirt crunch whose loudness follows average wheel slip, and the
 * main source whose pitch follows motor speed. Start must run first, because it takes the four
 * wheel scripts from YCar and starts the easing coroutine. Update sets a target volume each frame,
 * and UpdateCrunchVolume moves the loop's real volume toward it every 0.1 s. When sound is muted,
 * both skip their work.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class EngineSound : MonoBehaviour{
	
	public AudioClip[] carLoop;
 	public AudioClip[] carSqueal;
 	public AudioClip[] dirtCrunch;
 	
 	public AudioClip[] dirtCrunchLoop;
 	public AudioSource dirtLoop;

 	//private
	private bool changeVolume 	= true;
	private float newVol				   	= 0.0f;
	private float newPitch				= 0.0f;
	
	private float seekVol					= 0.0f;
	private float seekPitch				= 0.0f;
	
	private float currentVol 				= 0.0f;
	private float currentPitch 			= 0.0f;

	//scripts
	private YWheel scriptWheelFL;
	private YWheel scriptWheelFR;
	private YWheel scriptWheelRL;
	private YWheel scriptWheelRR;
	
	private YCar car;
	
 	public void Start () {
 	
 		if(Global.instance.muteSound) audio.enabled = false;
 		else audio.enabled = true;
 	
 		//define objects and scripts
 		car = GetComponent<YCar>();
 		
		scriptWheelFL 		= car.scriptWheelFL;
		scriptWheelFR 		= car.scriptWheelFR;
		scriptWheelRL 		= car.scriptWheelRL;
		scriptWheelRR 		= car.scriptWheelRR;
		 
		//start engine running
		dirtLoop.clip = dirtCrunchLoop[Random.Range(0, dirtCrunchLoop.Length)];
		dirtLoop.volume = 0;
		dirtLoop.pitch = 1.2f;
		dirtLoop.Play();
		
		StartCoroutine( UpdateCrunchVolume() );
	}
	
	public void Update()
	{
		if(Global.instance.muteSound) return;
	
		//Set the Dirt Noise
		if(scriptWheelFL.isGrounded()|| scriptWheelFR.isGrounded() || scriptWheelRL.isGrounded() || scriptWheelRR.isGrounded())
		{
			float soundStart	= 0.01f;
			float soundEnd	= 3.0f;
			float averageSlip = Mathf.Clamp01((scriptWheelFL.forwardSlip + scriptWheelFR.forwardSlip + scriptWheelRL.forwardSlip + scriptWheelRR.forwardSlip) / 4);
			
			if( averageSlip > soundStart )
			{
				// Slip is clamped to 0..1 but the ramp runs to 3, so volume tops out near 0.331 ×
				// 8 ≈ 2.65; slip 0.5 gives (0.49 / 2.99) × 8 ≈ 1.31 and pitch ≈ 1.16.
				seekVol		= Mathf.Clamp01((averageSlip - soundStart )/ (soundEnd - soundStart)) * 8;
				seekPitch	= Mathf.Clamp01((averageSlip - soundStart )/ (soundEnd - soundStart)) + 1;
			}
			else
			{
				seekVol		= 0.0f;
			}//if-else
		}
		else
		{
			seekVol			= 0.0f;
		}//if-else
		

		// Forward above 10, pitch is speed / 15 clamped to 0.3..3, so 30 gives 2 and anything past
		// 45 gives 3; below -4, 0.3 is subtracted before the absolute value, so -15 gives 1.3; in
		// between, pitch is 1.
		if( car.motorSpeed > 10 )
		{
			audio.pitch = Mathf.Clamp( Mathf.Abs( car.motorSpeed / 15 ), 0.3f, 3 );
		}
		else if( car.motorSpeed < ( -5 * 0.8f ) )
		{
			audio.pitch = Mathf.Clamp( Mathf.Abs( car.motorSpeed / 15  - 0.3f ), 0.3f, 3 );
		}
		else
		{
			audio.pitch = 1;
		}//if
	}
	
	public IEnumerator UpdateCrunchVolume()
	{
		if(Global.instance.muteSound) yield break;
		
		while(changeVolume)
		{
			yield return new WaitForSeconds(0.1f);
			
			// Each step closes deltaTime × 16 of the gap, about 27% at 60 frames per second, and
			// the result is held within 0..10.
			newVol = Time.deltaTime * (seekVol-currentVol) * 16 + currentVol ;
			newVol = Mathf.Clamp(newVol, 0, 10);
			
			dirtLoop.volume = newVol;
			currentVol = newVol;
		}//while
	}
	
}//EngineSound
