/*
 * Plays music and sound effects through one looping background source and four effect sources, all
 * added to a single persistent instance. Effects rotate through the four sources in turn, so a
 * fifth sound cuts off the oldest one still playing. Each source's volume is its channel volume
 * times the master volume, and this is reapplied whenever a setter runs.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
	
	public static SoundManager current;
	
	private static AudioSource bgmChannel;
	/// <summary>
	/// The sources and the rotation index are static but are created in Awake of the first
	/// instance, so they exist only after that instance has awoken.
	/// </summary>
	private const int NUM_CHANNELS = 4;
	private static AudioSource[] sfxChannel;
	private static int channelIndex = 0;
	
	private float masterVolume = 1;
	private float bgmVolume = 1;
	private float sfxVolume = 1;
	
	
	
	/* Setters */
	public static void SetMasterVol(float vol){
		// Values outside 0–1 are clamped. For example, a master of 0.5 with SFX at 0.8 gives the
		// effect sources 0.4.
		current.masterVolume = Mathf.Clamp01(vol);
		
		foreach(AudioSource src in sfxChannel){
			src.volume = current.sfxVolume * current.masterVolume;
		}
		bgmChannel.volume = current.bgmVolume * current.masterVolume;
	}
	
	public static void SetBGMVol(float vol){
		current.bgmVolume = Mathf.Clamp01(vol);
		bgmChannel.volume = current.bgmVolume * current.masterVolume;
	}
	
	public static void SetSFXVol(float vol){
		current.sfxVolume = Mathf.Clamp01(vol);
		
		foreach(AudioSource src in sfxChannel){
			src.volume = current.sfxVolume * current.masterVolume;
		}
	}
	
	/* Getters */
	public static float GetMasterVol(){return current.masterVolume;}
	public static float GetBGMVol(){return current.bgmVolume;}
	public static float GetSFXVol(){return current.sfxVolume;}
	
	
	/* Unity Methods */
	void Awake(){
		if(current == null){
			current = this;
			DontDestroyOnLoad(current.transform.gameObject);
		}
		else{
			Debug.LogWarning ("Attempted to instantiate a second SoundManager");
			DestroyImmediate(gameObject);
			return;
		}
		
		// create a bgm channel
		bgmChannel = current.gameObject.AddComponent<AudioSource>();
		bgmChannel.loop = true;
		bgmChannel.playOnAwake = true;
		
		// create an sfx source channel
		sfxChannel = new AudioSource[NUM_CHANNELS];
		for(int i = 0; i < NUM_CHANNELS; i++){
			sfxChannel[i] = current.gameObject.AddComponent<AudioSource>();
			sfxChannel[i].loop = false;
			sfxChannel[i].playOnAwake = true;	
		}
		
	}
	
	void Update(){
	}
	
	
	/* Play SFX */
	public static void PlaySound(AudioClip audio){
		// Any source already holding this clip is stopped first, so a repeated sound restarts
		// instead of overlapping.
		foreach(AudioSource src in sfxChannel){
			if(src.clip == audio){
				src.Stop();	
			}
		}
		sfxChannel[channelIndex].pitch = 1;
		sfxChannel[channelIndex].clip = audio;
		sfxChannel[channelIndex].volume = current.sfxVolume * current.masterVolume;
		sfxChannel[channelIndex].panStereo = 0;
		
		sfxChannel[channelIndex].Play();
		incrementChannelIndex();
	}
	
	
	// additional method to play sounds with pitch shift
	public static void PitchShiftSound(AudioClip audio, float minShift, float maxShift)
	{
		// Pitch becomes 1 plus a random shift between minShift and maxShift; sources holding the
		// same clip are not stopped here.
		float shiftAmount = Random.Range (minShift, maxShift);
		
		sfxChannel[channelIndex].pitch = 1;
		sfxChannel[channelIndex].pitch += shiftAmount;
		sfxChannel[channelIndex].clip = audio;
		sfxChannel[channelIndex].volume = current.sfxVolume * current.masterVolume;
		sfxChannel[channelIndex].panStereo = 0;
		
		sfxChannel[channelIndex].Play();
		incrementChannelIndex();
	}
	
	
	public static void Play3DSound(AudioClip audio, Transform soundPosition){
		int resX = 1280;
		// farDiv is 320. Sounds farther than 960 from the camera are skipped and do not advance
		// the channel index.
		float farDiv = resX * 0.25f;
		
		float distance = Vector2.Distance(soundPosition.position, CameraControl.GetCameraPosition().position);		
		
		if(distance <= farDiv * 3){
			float pan = soundPosition.position.x - CameraControl.GetCameraPosition().position.x;
			// resX/2 is the integer 640, so an offset of 320 to the right pans 0.5, and an offset
			// of 640 or more pans fully.
			pan = pan / (resX/2);
			if(pan > 1) pan = 1;
			if(pan < -1) pan = -1;
			
			// Volume stays at 1 within 320 and falls to 0 at 960; at 640 it is 1.5 - 1 = 0.5.
			float volume = 1.5f - distance / farDiv * 0.5f;
			if(volume > 1) volume = 1;
			
			volume *= current.sfxVolume * current.masterVolume;
		
			sfxChannel[channelIndex].pitch = 1;
			sfxChannel[channelIndex].clip = audio;
			sfxChannel[channelIndex].volume = volume;
			sfxChannel[channelIndex].panStereo = pan;
		
			sfxChannel[channelIndex].Play();
			incrementChannelIndex();
		}
		
		
	}
	
	
	private static void incrementChannelIndex(){
		channelIndex++;
		if(channelIndex >= NUM_CHANNELS)
			channelIndex = 0;
	}
	
	
	
	/* Play BGM */
	// pass a music clip with the below method and the music will play indefinitely
	public static void PlayBGM(AudioClip music){
		bgmChannel.clip = music;
		bgmChannel.volume = current.bgmVolume * current.masterVolume;
		bgmChannel.loop = true;
		bgmChannel.playOnAwake = true;
		
		bgmChannel.Play();
	}
	
	// a random song from a list can be played instead
	public static void PlayBGM(AudioClip[] trackList){
		// Random.Range with ints excludes the maximum, so indices 0 to Length-1 can be picked.
		int randomTrack = Random.Range (0, trackList.Length);
		PlayBGM(trackList[randomTrack]);
	}
	
	public static void EndBGM(){
		bgmChannel.Stop();
	}
	
	public static void Destroy(){
		Destroy (current.gameObject);
	}
}
