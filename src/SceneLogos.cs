/*
 * Runs the pre-game logo sequence and then hands off to the login flow. Start waits, fades the
 * partner logo out, optionally fades a second logo, and waits again. For web builds it continues
 * only when the page URL matches the allowed list. OnGUI draws the hardware warning while show is
 * 1. Leaving Start early keeps the scene on its logos.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
[AddComponentMenu("Scenes/Pregame Logos")]
public class SceneLogos : MonoBehaviour {
	public GUITexture logoPartner;
	public GUITexture logoFlashbang;
	public bool fadeFlashbangLogo 	= false;
	
	//GUI
	public int show = 0;
	
	//URL checking
	public string[] validUrls;
		
	//fade in/out this logo over a time period
	public IEnumerator Start() {
		yield return new WaitForSeconds( 1.5f );
		
		// The standalone build stops here unless its cookie data passed the check.
		if( (Global.use.build == EnumBuildTarget.EvvivanStandalone) && (! EvvivanCookies.dataOK) ) yield break;
		
		float oldAlpha = 0;
		
		//fade out first logo
		oldAlpha = 0.5f;
		// Alpha starts at 0.5 and falls 0.8 per second, so the fade takes about 0.625 s; the last
		// step may leave it slightly below zero.
		while(oldAlpha > 0)
		{
			oldAlpha -= Time.deltaTime * 0.8f;
			Color color = logoPartner.color;
			color.a = oldAlpha;
			
			logoPartner.color = color;
			
			yield return null;
		}//while
		
		if( fadeFlashbangLogo )
		{
			yield return new WaitForSeconds( 1.5f );
			
			//fade out second logo
			oldAlpha = 0.5f;
			while(oldAlpha > 0)
			{
				oldAlpha -= Time.deltaTime * 0.8f;
				Color color = logoFlashbang.color;
				color.a = oldAlpha;
				
				logoFlashbang.color = color;
				
				yield return null;
			}//while
			logoFlashbang.enabled = false;
		}
				
		yield return new WaitForSeconds( 1 );
		
		//determine if okay to play web
		if(Evvivan.instance.isWebPlayer && (Global.instance.build == EnumBuildTarget.EvvivanWeb))
		{
			bool bValidUrlFound = false;
			// Any listed entry found anywhere in the URL is enough; with an empty list, no URL
			// passes.
			for( int i=0; i<validUrls.Length; i++) {
				if(Application.absoluteURL.Contains(validUrls[i])){
					bValidUrlFound = true;
				}
			}
			
			//No valid url found...quitting...
			if(!bValidUrlFound) yield break;
		}//if
		
		Global.instance.FlowLogin(false);
	}//Start()
	
	public void OnGUI()
	{
		switch(show)
		{
		  case 1: GUIHardware(); break;
		}//switch
	}//OnGUI()
	
	public void GUIHardware()
	{
		GUILayout.BeginArea(Helpers.RectCentered(250, 150), "System Requirements Not Met", "window");
		GUILayout.Label("Unfortunately, your computer isn't fast enough to play Jetpack Brontosaurus.  Why not try one of our other games?");
		GUILayout.Label("Specifically, your video card does not support pixel/fragment shaders.");
		GUILayout.EndArea();
	}
	
}//SceneLogos
