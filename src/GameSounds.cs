/*
 * Plays the game's named sound effects through a SoundPlayer from one shared static instance.
 * Start subscribes to seven Messenger channels, and Messenger calls the underscore methods by name
 * with the matching message; EnemyFall, CarHit and OrbCollect are called directly instead. The
 * handlers that play at the jeep use the transform stored by _CarSpawned, so the car message must
 * arrive first. _GameStart and Update together schedule a single end-of-game tick.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//Lets other game objects access the sounds via Messenger
//Lets us relay sound events via Messenger

[System.Serializable]
[AddComponentMenu("Sounds/Game Sound Manager")]
public class GameSounds : MonoBehaviour {
	public static GameSounds instance;

    public SoundPlayer player;
	public AudioClip[] gameEnd;
	
	private bool endSoundPlaying = false;
	
	// Private
	private bool gameStarted 		= false;
	private float endTime				= 0;
	
	//Other objects
	private Transform theJeep;
	
	public void Awake()
	{
        // The first instance survives, and any later copy destroys its whole game object; the
        // survivor is moved to the scene root.
        if (instance != null) { //destroy ourselves if we are a duplicate
            Destroy(this.gameObject);
        } else {
            instance = this;
            transform.parent = null;
        }//if
	}//Awake()
 
	public void Start() 
	{
		Messenger.instance.Listen("gameloop", this);
		Messenger.instance.Listen("catcher", this);
		Messenger.instance.Listen("chain", this);
		Messenger.instance.Listen("jeep", this);
		Messenger.instance.Listen("enemy", this);
		Messenger.instance.Listen("boost", this);
		Messenger.instance.Listen("car", this);
	}
	
	public void _GameStart()
	{
		gameStarted = true;
		// Starts the tick one end-clip length before the game ends: a start at 10 s, a 120 s game
		// and a 5 s clip give 125. gameEnd must hold at least one clip.
		endTime = Time.time + GameLevel.instance.gameLength - gameEnd[0].length;
	}
	
	public void _CarSpawned()
	{
		theJeep = GameLevel.instance.playerCar.transform;
	}
	
	public void Update()
	{
		// endSoundPlaying is never cleared here, so the tick plays at most once per instance, and
		// never in sandbox mode.
		if( gameStarted && ( !Global.use.isSandbox ) && Time.time > endTime && !endSoundPlaying )
		{
			player.Play( "GameEndTick", 0.7f );
			endSoundPlaying = true;
		}
	}
 
    //-------------------------------------------------------------------------
    //--------------------------------------------------------------- Enemies ---
	public IEnumerator _RaptorDeath( MessageRaptorDeath msg )
	{
		player.Play( "EnemyKilled", msg.position, 1.0f );
		// Because this returns an IEnumerator, Messenger runs it as a coroutine, so the scream
		// follows the kill sound by 0.05–0.1 s.
		yield return new WaitForSeconds( Random.Range( 0.05f, 0.1f ) );
		player.Play( "EnemyScream", msg.position, 1.0f );
	}
	
	public void EnemyFall( float sqrMagnitude, Transform atTransform )
	{
		if( !enabled ) return;
		
		// Checked against squared values: above 1225 plays the bad fall, above 4 the normal one,
		// and 4 or less plays nothing.
		if( sqrMagnitude > 35 * 35 )
			player.Play( "EnemyFallBad", atTransform.position, 1.0f);
		else if( sqrMagnitude > 2 * 2 )
			player.Play( "EnemyFall", atTransform.position, 1.0f);
	}
 
 
    //-------------------------------------------------------------------------
    //---------------------------------------------------------- Chain/Jeep ---
	public void _ChainConnect( MessageChainConnect msg )
	{
		player.Play( "ChainConnect", msg.towEnd.transform.position, 1.0f );
	}
	
	public void _ChainDeploy( MessageChainDeploy msg )
	{
		player.Play( "ChainDeploy", msg.towChain.transform.position, 0.8f );
	}
	
	public void _ChainBreak( MessageChainBreak msg )
	{
		player.Play( "ChainBreak", msg.towChain.transform.position, 1.0f );
	}
		
	public void CarHit( float sqrMagnitude, YCar car)
	{
		// Each band excludes its edges, so exactly 361 or 1936 plays nothing, as does anything at
		// or below 0.25; 400 gives the medium hit.
		if( sqrMagnitude > (0.5f * 0.5f) && sqrMagnitude < (19 * 19) )
		{
			player.Play("CarHitSmall", car.transform.position, 1.0f );		
		}
		else if( sqrMagnitude > (19 * 19) && sqrMagnitude < (44 * 44) )
		{
			player.Play("CarHitMed", car.transform.position, 1.0f );
		}
		else if( sqrMagnitude > (44 * 44) )
		{
			player.Play("CarHitBig", car.transform.position, 1.0f );
		}
	}
	
	//-------------------------------------------------------------------------
    
    public void _JeepDamage( MessageJeepDamage msg )
    {
    	// The final hit, with no pieces left, gets no sound here.
    	if(msg.piecesLeft > 0 )
    		player.Play( "CarHitBig", theJeep.position, 1.1f );
    }
    
    public void _Catcher( MessageCatcher msg )
    {
    	player.Play( "Catcher", theJeep.position, 1.1f );
    }
    
	public void OrbCollect( Transform atTransform )
	{
		player.Play( "OrbCollect", atTransform.position, 0.9f );
	}
	
	public void _BoostReady()
	{
		player.Play( "BoostReady", 1.0f );
	}
	
	public void _BoostStart()
	{
		player.Play( "BoostStart", theJeep.position, 0.85f );
	}

}//GameSounds
