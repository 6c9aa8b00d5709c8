/*
 * Draws the title menu and tracks how far the game level has streamed in. Update rewrites the play
 * button's label every frame from the stream progress. OnGUI draws the version line and the sound
 * toggle, then either the credits view or a column of buttons for the game, sandbox, credits,
 * login and quit flows.
 */
using UnityEngine;

[System.Serializable]
public class SceneTitle : MonoBehaviour {
	
	public GUISkin titleSkin;
	public float buttonHeight;
	
	public int gameLevelIndex 			= 1;
	
	public GUITexture background;
	public Texture2D backgroundTitle;
	public Texture2D backgroundCredits;
	
	//Extras
	private bool showCredits 	= false;
	
	private bool levelLoaded		= false;
	private string playGameString	=  "Loading...";
	
	//Custom Styles
	private GUIStyle styleCentered;
	
	public void Start()
	{
		styleCentered 			= new GUIStyle();
		styleCentered.alignment = TextAnchor.LowerCenter;
	}
	
	public void Update()
	{
		if(!Application.CanStreamedLevelBeLoaded(gameLevelIndex))
		{
			// Progress 0.4567 becomes "45.67%", giving the label "Loading...45.67%".
			string progress = string.Format("{0:0.00}", Application.GetStreamProgressForLevel(gameLevelIndex) * 100 ) + "%";
			playGameString = "Loading..." + progress;
			levelLoaded = false;
		}
		else
		{
			playGameString = "Play Game";
			levelLoaded = true;
		}
	}
	
	public void OnGUI()
	{
		GUI.contentColor = Color.black;
		// The placeholders appear in the order 0, 2, 1, so the asset server version sits between
		// the game version and the version ID, as in "1.57-3"; this line is drawn before the GUI
		// matrix is set, so it is not scaled.
		GUILayout.Label( string.Format( "Version: {0}.{2}-{1}", Global.use.gameVersion, Evvivan.instance.versionID, Global.use.assetServerVersion ) );
		GUI.matrix = Global.instance.guiMatrix;
		if(Global.use.build == EnumBuildTarget.EvvivanStandalone) GUI.Label(new Rect(300, 0, 400, 55), "Property of: " + EvvivanCookies.GetString("orderName") + "\n<" + EvvivanCookies.GetString("orderEmail") + ">", styleCentered);		
		GUI.contentColor = Color.white;
		GUI.skin = titleSkin;
		// The toggle shows sounds as on when not muted, so its result is inverted back into
		// muteSound.
		Global.instance.muteSound = ! GUI.Toggle(new Rect(800, 680, 200, 50), ! Global.instance.muteSound, "Sounds");

		if(showCredits){
		
			if(GUI.Button(new Rect(350, 660, 300, 50), "Back to Title")) {
				showCredits = false;
				background.texture = backgroundTitle;
			}
			// Returning here hides the whole menu while the credits are shown.
			return;
		}
		

		// Buttons stack downward from 470: the play button takes 70, each later one 50, and
		// optional buttons move the offset only when they are drawn.
		int buttonY = 470;
		if(GUI.Button(new Rect(300, buttonY, 400, 70), playGameString)) {
			// Play asks for the intro and sandbox skips it; both set the shared flag before
			// starting their flow.
			GlobalGame.skipIntro = false; //by default try to play intro unless flagged
			Global.instance.FlowGame();
		}
		buttonY += 70;
		
		if( Global.use.CanPlaySandbox() )
		{
			if(GUI.Button(new Rect(350, buttonY, 300, 50), "Sandbox Mode")) {
				GlobalGame.skipIntro = true;
				Global.instance.StartCoroutine( Global.instance.FlowSandbox() );
			}//if
			buttonY += 50;
		}
		
		if(GUI.Button(new Rect(350, buttonY, 300, 50), "Credits")) {
			showCredits = true;
			background.texture = backgroundCredits;
		}//if
		buttonY += 50;
		
		// Online profiles get a Change User button and their name, others get a Log In button;
		// both buttons open the login flow with true.
		if( Evvivan.instance.profile.online )
		{
			if(GUI.Button(new Rect(350, buttonY, 300, 50), "Change User")) Global.instance.FlowLogin( true );
			buttonY += 50;
			GUI.Label(new Rect(10, 710, 1000, 50), "User: " + Evvivan.instance.profile.name );
		}
		else
		{
			if(GUI.Button(new Rect(350, buttonY, 300, 50), "Log In")) Global.instance.FlowLogin( true );
			buttonY += 50;
			GUI.Label(new Rect(10, 710, 1000, 50), "Not Logged In", GlobalGUI.instance.styleLabelCentered );
		}
			
	
		if(Global.use.build == EnumBuildTarget.EvvivanStandalone || Global.use.build == EnumBuildTarget.MacAppStore) {
			if(GUI.Button(new Rect(350, buttonY, 300, 50), "Quit")) Application.Quit();
			buttonY += 50;
		}

	}//OnGUI()
	

	
}//SceneTitle
