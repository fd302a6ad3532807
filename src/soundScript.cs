/*
 * Central audio player for a fight: each public method picks a clip, sets volume and pitch on one
 * of several AudioSources, and restarts that source. Music and crowd methods are gated by
 * settings_music and effect and voice methods by settings_sfx, both read from the maingamescript
 * component on the object tagged mainobj, which Start looks up once. Effects share two sources,
 * audio_player and audio_opponent, so a new effect on one side cuts off the last; voice lines use
 * vo_player and vo_opponent so they can overlap effects. Hit and voice sounds start 0.5 s late
 * through PlayDelayed.
 */
using UnityEngine;
using UnityEngine.UI;

public class soundScript : MonoBehaviour {

	/// <summary>
	/// Clips and sources are public fields, so Unity exposes them in the Inspector; nothing in this
	/// class assigns them.
	/// </summary>
	public AudioClip clip_tutsuccess;
	public AudioClip clip_swoosh;
	public AudioSource audio_crowdshock;
	public AudioSource audio_victorymusic;
    public AudioSource audio_crowdloop;
	public AudioSource audio_music;
	public AudioClip music4;
	public AudioClip clip_pla_death;
	public AudioClip clip_opp_death;
	public AudioSource audio_crowd;
    public AudioClip clip_bell;
    public AudioClip clip_startcrowd;

	public AudioClip clip_vo_pla_atk1;
	public AudioClip clip_vo_pla_atk2;
	public AudioClip clip_vo_pla_atk3;
	public AudioClip clip_vo_pla_atk4;
	public AudioClip clip_vo_opp_atk1;
	public AudioClip clip_vo_opp_atk2;
	public AudioClip clip_vo_opp_atk3;
	public AudioClip clip_vo_opp_atk4;

    /// <summary>
    /// Voice sources kept apart from audio_player and audio_opponent, so a grunt can play on top of
    /// a hit effect without stopping it.
    /// </summary>
    public AudioSource vo_player;
    public AudioSource vo_opponent;

	public AudioClip clip_vo_pla_hurt1;
	public AudioClip clip_vo_pla_hurt2;
	public AudioClip clip_vo_pla_hurt3;
	public AudioClip clip_vo_pla_hurt4;
	public AudioClip clip_vo_opp_hurt1;
	public AudioClip clip_vo_opp_hurt2;
	public AudioClip clip_vo_opp_hurt3;
	public AudioClip clip_vo_opp_hurt4;

	public AudioClip clip_punch1;
	public AudioClip clip_punch2;
	public AudioClip clip_punch3;
	public AudioClip clip_punch4;
	public AudioClip clip_punch5;
	public AudioClip clip_punch6;
	public AudioClip clip_punchhard;

	public AudioClip clip_crowdopening;
	public AudioClip clip_kick;
	public AudioClip clip_block;
	public AudioClip clip_hurt;
	public AudioClip clip_startfight;
	public AudioClip clip_punch;

	public AudioSource audio_player;
	public AudioSource audio_opponent; 

	/// <summary>
	/// Readiness check for almost every method: it stays null until Start finds the tagged object,
	/// and while it is null those methods return without playing.
	/// </summary>
	private GameObject mainObj;

	// Use this for initialization
	void Start () {

		// Looked up once; if no object has the mainobj tag it stays null and all guarded sounds
		// stay silent. Settings changes are still seen because each call reads the component
		// again.
		mainObj = GameObject.FindGameObjectWithTag ("mainobj");

	}

	/// <summary>
	/// Swaps the music source to music4 at 0.3 volume; Stop before Play makes a repeat call restart
	/// the track from the beginning.
	/// </summary>
	public void playBGMusic()
	{
        if (mainObj == null)
            return;
        if (mainObj.GetComponent<maingamescript>().settings_music == false)
            return;
		audio_music.clip = music4;
		audio_music.volume = 0.3f;
		audio_music.Stop ();
		audio_music.Play ();
	}

    /// <summary>
    /// Pauses rather than stops, so resumeBGMusic continues both tracks from where they were; this
    /// method has no mainObj or settings check.
    /// </summary>
    public void stopBGMusic()
    {

        audio_music.Pause();
        audio_crowdloop.Pause();
    }

    /// <summary>
    /// The guard returns only when mainObj exists and music is off, so while mainObj is still null
    /// both sources play.
    /// </summary>
    public void resumeBGMusic()
    {
        if (mainObj != null && mainObj.GetComponent<maingamescript>().settings_music == false)
            return;
        audio_music.Play();
        audio_crowdloop.Play();
    }

    /// <summary>
    /// Starts the one-shot crowd opening at 0.5 volume together with the crowd loop; crowd sounds
    /// follow settings_music, not settings_sfx.
    /// </summary>
    public void playCrowdOpeningSound()
    {
        if (mainObj == null)
            return;
        if (mainObj.GetComponent<maingamescript>().settings_music == false)
            return;
        audio_crowd.clip = clip_startcrowd;
        audio_crowd.volume = 0.5f;
        audio_crowd.Stop();
        audio_crowd.Play();
        audio_crowdloop.Play();
    }

	/// <summary>
	/// Plays whatever clip audio_victorymusic already holds; this class never assigns one.
	/// </summary>
	public void playVictoryMusic()
	{
        if (mainObj == null)
            return;
        if (mainObj.GetComponent<maingamescript>().settings_music == false)
            return;
		audio_victorymusic.Play ();
	}

	/// <summary>
	/// Ignores the music setting, so the track can still be stopped if music was turned off after
	/// it started.
	/// </summary>
	public void stopVictoryMusic()
	{
        if (mainObj == null)
            return;
		audio_victorymusic.Stop ();
	}

	public void playCrowdShock()
	{
        if (mainObj == null)
            return;
        if (mainObj.GetComponent<maingamescript>().settings_music == false)
            return;
		audio_crowdshock.Play ();
	}

    /// <summary>
    /// Uses the opponent effect source, cutting off any opponent hit in progress; pitch is reset to
    /// 1 because block and attack methods leave random pitches on this source.
    /// </summary>
    public void playBellOpeningSound()
    {
        if (mainObj == null)
            return;
        if (mainObj.GetComponent<maingamescript>().settings_sfx == false)
            return;     
        audio_opponent.clip = clip_bell;
        audio_opponent.volume = 0.25f;
        audio_opponent.pitch = 1.0f;
        audio_opponent.Stop();
        audio_opponent.Play();
    }

	/// <summary>
	/// Volume 0.05 to 0.1 and pitch 0.9 to 1.1 are drawn per call, and both stay on audio_player
	/// until another method overwrites them.
	/// </summary>
	public void playPlayerBlockSound()
	{
        if (mainObj == null)
            return;
        if (mainObj.GetComponent<maingamescript>().settings_sfx == false)
            return;
		audio_player.clip = clip_block;
		audio_player.volume = Random.Range( 0.05f, 0.1f );
		audio_player.pitch = Random.Range( 0.9f, 1.1f );
		audio_player.Stop ();
		audio_player.Play ();
	}

	/// <summary>
	/// Volume and pitch are set explicitly because earlier calls leave randomized values on the
	/// shared audio_player.
	/// </summary>
	public void playSwooshSound()
	{
        if (mainObj == null)
            return;
        if (mainObj.GetComponent<maingamescript>().settings_sfx == false)
            return;
		audio_player.clip = clip_swoosh;
		audio_player.volume = 1.0f;
		audio_player.pitch = 1f;
		audio_player.Stop ();
		audio_player.Play ();
	}

	public void playTutSuccessSound()
	{
        if (mainObj == null)
            return;
        if (mainObj.GetComponent<maingamescript>().settings_sfx == false)
            return;
		audio_player.clip = clip_tutsuccess;
		audio_player.volume = 1.0f;
		audio_player.pitch = 1f;
		audio_player.Stop ();
		audio_player.Play ();
	}	

	public void playOpponentBlockSound()
	{
        if (mainObj == null)
            return;
        if (mainObj.GetComponent<maingamescript>().settings_sfx == false)
            return;
		audio_opponent.clip = clip_block;
		audio_opponent.volume = Random.Range( 0.05f, 0.1f );
		audio_opponent.pitch = Random.Range( 0.9f, 1.1f );
		audio_opponent.Stop ();
		audio_opponent.Play ();
	}

	/// <summary>
	/// Plays the hurt effect at once, then playPlayerVOHurtSound repeats the checks and queues a
	/// random grunt on vo_player 0.5 s later.
	/// </summary>
	public void playPlayerHurtSound()
	{
        if (mainObj == null)
            return;
        if (mainObj.GetComponent<maingamescript>().settings_sfx == false)
            return;
        audio_player.clip = clip_hurt;
		audio_player.volume = Random.Range(0.025f, 0.1f);
		audio_player.pitch = 1;
		audio_player.Stop ();
		audio_player.Play ();

		playPlayerVOHurtSound ();
	}

	public void playOpponentHurtSound()
	{
        if (mainObj == null)
            return;
        if (mainObj.GetComponent<maingamescript>().settings_sfx == false)
            return;
        audio_opponent.clip = clip_hurt;
		audio_opponent.volume = Random.Range(0.025f, 0.1f);
		audio_opponent.pitch = 1;
		audio_opponent.Stop ();
		audio_opponent.Play ();

		playOpponentVOHurtSound ();
	}

	/// <summary>
	/// Music starts before the sfx check, so with sfx off but music on the track still begins. With
	/// sfx on, the start clip goes on audio_player and the bell on audio_opponent, so neither
	/// interrupts the other.
	/// </summary>
	public void playStartFightSound()
	{
        if (mainObj == null)
            return;
        if (mainObj.GetComponent<maingamescript>().settings_music == true)
			playBGMusic ();
        if (mainObj.GetComponent<maingamescript>().settings_sfx == false)
            return;
		audio_player.clip = clip_startfight;
		audio_player.volume = 0.5f;
		audio_player.Stop ();
		audio_player.Play ();

		playBellOpeningSound ();
	}
		
	public void playPlayerKickSound()
	{
        if (mainObj == null)
            return;
        if (mainObj.GetComponent<maingamescript>().settings_sfx == false)
            return;
        // Integer Random.Range excludes the upper bound, giving 0 to 9: values 0 to 3 pick punch3
        // (4 in 10), 4 to 6 punch5 and 7 to 9 punch6 (3 in 10 each). The three conditions cover
        // every value, so a clip is always set.
        int randomVal = Random.Range (0, 10);		
		
		if (randomVal <= 3)
			audio_player.clip = clip_punch3;
		if (randomVal > 3 && randomVal <= 6)
			audio_player.clip = clip_punch5;
		if (randomVal > 6)
			audio_player.clip = clip_punch6;
        audio_player.volume = Random.Range(0.6f, 0.8f);
        audio_player.pitch = 1;
        audio_player.Stop();
        // The hit plays 0.5 s after the call, the same delay the voice attack methods use.
        audio_player.PlayDelayed(0.5f);
    }

	public void playOpponentKickSound()
	{
        if (mainObj == null)
            return;
        if (mainObj.GetComponent<maingamescript>().settings_sfx == false)
            return;
        int randomVal = Random.Range(0, 10);

        if (randomVal <= 3)
            audio_opponent.clip = clip_punch3;
        if (randomVal > 3 && randomVal <= 6)
            audio_opponent.clip = clip_punch5;
        if (randomVal > 6)
            audio_opponent.clip = clip_punch6;        	
        audio_opponent.volume = Random.Range(0.6f, 0.8f);
        // Same clip split as the player kick, but pitch is drawn from 0.8 to 1.0 instead of fixed
        // at 1.
        audio_opponent.pitch = Random.Range(0.8f, 1.0f);
        audio_opponent.Stop();
        audio_opponent.PlayDelayed(0.5f);
    }

	public void playPlayerSpecialAtkSound()
	{
        if (mainObj == null)
            return;
        if (mainObj.GetComponent<maingamescript>().settings_sfx == false)
            return;
		// Single punchhard clip, quieter than normal hits at 0.1 to 0.3 volume; the opponent
		// version below lowers pitch to 0.6 to 0.8.
		audio_player.clip = clip_punchhard;
		audio_player.volume = Random.Range(0.1f, 0.3f);
        audio_player.pitch = Random.Range(0.9f, 1.1f);
        audio_player.Stop ();
		audio_player.PlayDelayed (0.5f);
    }

	public void playOpponentSpecialAtkSound()
	{
        if (mainObj == null)
            return;
        if (mainObj.GetComponent<maingamescript>().settings_sfx == false)
            return;
        audio_opponent.clip = clip_punchhard;
		audio_opponent.volume = Random.Range(0.1f, 0.3f);
        audio_opponent.pitch = Random.Range(0.6f, 0.8f);
        audio_opponent.Stop ();
		audio_opponent.PlayDelayed (0.5f);
    }

	public void playPlayerPunchSound()
	{
        if (mainObj == null)
            return;
        if (mainObj.GetComponent<maingamescript>().settings_sfx == false)
            return;
        // Range(0, 7) yields 0 to 6. Both 0 and 4 map to punch4, so it comes up 2 times in 7 while
        // each of the other five clips comes up 1 in 7.
        int randomVal = Random.Range (0, 6 + 1);
		if (randomVal == 0)
			audio_player.clip = clip_punch4;
		if (randomVal == 1)
			audio_player.clip = clip_punch1;
		if (randomVal == 2)
			audio_player.clip = clip_punch2;
		if (randomVal == 3)
			audio_player.clip = clip_punch3;
		if (randomVal == 4)
			audio_player.clip = clip_punch4;
		if (randomVal == 5)
			audio_player.clip = clip_punch5;
		if (randomVal == 6)
			audio_player.clip = clip_punch6;		
		audio_player.volume = Random.Range(0.6f, 0.8f);
        audio_player.pitch = 1;
        audio_player.Stop();
        audio_player.PlayDelayed(0.5f);
    }

	public void playOpponentPunchSound()
	{
        if (mainObj == null)
            return;
        if (mainObj.GetComponent<maingamescript>().settings_sfx == false)
            return;
        int randomVal = Random.Range (0, 6 + 1);
		if (randomVal == 0)
			audio_opponent.clip = clip_punch4;
		if (randomVal == 1)
			audio_opponent.clip = clip_punch1;
		if (randomVal == 2)
			audio_opponent.clip = clip_punch2;
		if (randomVal == 3)
			audio_opponent.clip = clip_punch3;
		if (randomVal == 4)
			audio_opponent.clip = clip_punch4;
		if (randomVal == 5)
			audio_opponent.clip = clip_punch5;
		if (randomVal == 6)
			audio_opponent.clip = clip_punch6;	
        audio_opponent.volume = Random.Range(0.6f, 0.8f);
        audio_opponent.pitch = 1;
        audio_opponent.Stop ();
		audio_opponent.PlayDelayed (0.5f);
    }


	public void playPlayerVOHurtSound()
	{
        if (mainObj == null)
            return;
        if (mainObj.GetComponent<maingamescript>().settings_sfx == false)
            return;
        // Range(0, 4) gives 0 to 3, one value per hurt clip, each 1 in 4.
        int randomVal = Random.Range (0, 4);

		if (randomVal == 0)
			vo_player.clip = clip_vo_pla_hurt1;
		if (randomVal == 1)
			vo_player.clip = clip_vo_pla_hurt2;
		if (randomVal == 2)
			vo_player.clip = clip_vo_pla_hurt3;
		if (randomVal == 3)
			vo_player.clip = clip_vo_pla_hurt4;
		
		vo_player.volume = Random.Range(0.1f, 0.3f);
        vo_player.pitch = 1;
        vo_player.Stop();
        vo_player.PlayDelayed(0.5f);
    }	

	public void playPlayerVODeathSound()
	{
        if (mainObj == null)
            return;
        if (mainObj.GetComponent<maingamescript>().settings_sfx == false)
            return;
        // Fixed 0.5 volume and a 0.1 s delay, sooner than the 0.5 s used by the other voice lines.
        vo_player.clip = clip_pla_death;
		vo_player.volume = 0.5f;
        vo_player.pitch = 1;
        vo_player.Stop();
        vo_player.PlayDelayed(0.1f);
    }

	public void playOpponentVODeathSound()
	{
        if (mainObj == null)
            return;
        if (mainObj.GetComponent<maingamescript>().settings_sfx == false)
            return;
        vo_opponent.clip = clip_opp_death;
		vo_opponent.volume = 0.5f;
        vo_opponent.pitch = 1;
        vo_opponent.Stop();
        vo_opponent.PlayDelayed(0.1f);
    }

	public void playPlayerVOAttackSound()
	{
        if (mainObj == null)
            return; 
        if (mainObj.GetComponent<maingamescript>().settings_sfx == false)
            return;
        // Four attack grunts picked evenly from 0 to 3; the call replaces whatever vo_player was
        // playing.
        int randomVal = Random.Range (0, 4);
		
		if (randomVal == 0)
			vo_player.clip = clip_vo_pla_atk1;
		if (randomVal == 1)
			vo_player.clip = clip_vo_pla_atk2;
		if (randomVal == 2)
			vo_player.clip = clip_vo_pla_atk3;
		if (randomVal == 3)
			vo_player.clip = clip_vo_pla_atk4;

		vo_player.volume = Random.Range(0.1f, 0.3f);
        vo_player.pitch = 1;
        vo_player.Stop();
        vo_player.PlayDelayed(0.5f);
    }

	public void playOpponentVOHurtSound()
	{
        if (mainObj == null)
            return;
        if (mainObj.GetComponent<maingamescript>().settings_sfx == false)
            return;
        // Same even 1 in 4 pick as the player hurt voice, on vo_opponent.
        int randomVal = Random.Range (0, 4);
		
		if (randomVal == 0)
			vo_opponent.clip = clip_vo_opp_hurt1;
		if (randomVal == 1)
			vo_opponent.clip = clip_vo_opp_hurt2;
		if (randomVal == 2)
			vo_opponent.clip = clip_vo_opp_hurt3;
		if (randomVal == 3)
			vo_opponent.clip = clip_vo_opp_hurt4;

		vo_opponent.volume = Random.Range(0.1f, 0.3f);
        vo_opponent.pitch = 1;
        vo_opponent.Stop();
        vo_opponent.PlayDelayed(0.5f);
    }

	public void playOpponentVOAttackSound()
	{
        if (mainObj == null)
            return;
        if (mainObj.GetComponent<maingamescript>().settings_sfx == false)
            return;
        int randomVal = Random.Range (0, 4);

		if (randomVal == 0)
			vo_opponent.clip = clip_vo_opp_atk1;
		if (randomVal == 1)
			vo_opponent.clip = clip_vo_opp_atk2;
		if (randomVal == 2)
			vo_opponent.clip = clip_vo_opp_atk3;
		if (randomVal == 3)
			vo_opponent.clip = clip_vo_opp_atk4;
		vo_opponent.volume = Random.Range(0.1f, 0.3f);
        vo_opponent.pitch = 1;
        vo_opponent.Stop();
        vo_opponent.PlayDelayed(0.5f);
    }

	// Update is called once per frame
	void Update () {
	}
}
