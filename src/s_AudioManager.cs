using UnityEngine;
using System.Collections.Generic;

public class s_AudioManager : MonoBehaviour 
{
	public AudioSource mBackgroundMusic;
	public AudioSource mPlayerJump;
	public AudioSource mPlayerJumpBoost;
	public AudioSource mPlayerDie;
	public AudioSource mEnemyDie;
	public AudioSource mChestOpen;
	
	/// <summary>
	/// Must equal the number of entries filled into mSources in Start.
	/// </summary>
	private const uint mSoundCount = 5;
	private List<LastSound> mSounds;
	private AudioSource[] mSources;
	// Singleton.
	private static s_AudioManager instance;
	/// <summary>
	/// Counts back from the end of mSounds; 1 means the newest recorded sound.
	/// </summary>
	private int mSoundItr = 1;
	private bool mRewindDir = true;
	private bool mPlayRewindSound = true;

	private void Start()
	{
		// Add time functions.
		s_TimeManager.Get.AddStartFunction(new s_TimeManager.mRewindMessage(RewindChange));
		s_TimeManager.Get.AddChangeFunction(new s_TimeManager.mRewindMessage(RewindChange));
		s_TimeManager.Get.AddEndFunction(new s_TimeManager.mRewindMessage(RewindChange));
		s_TimeManager.Get.AddEndFunction(new s_TimeManager.mRewindMessage(RewindEnd));

		// Create info needed.
		mSounds = new List<LastSound>();
		mSources = new AudioSource[mSoundCount];
		
		// Order must match playerstate enums.
		int i = 0;
		// A recorded sound is looked up by the AudioSource priority, so each source's priority
		// must equal its slot here.
		mSources[i++] = mPlayerJump;
		mSources[i++] = mPlayerJumpBoost;
		mSources[i++] = mPlayerDie;
		mSources[i++] = mEnemyDie;
		mSources[i++] = mChestOpen;
	}
	
	private void Update()
	{
		// Rewind logic.
		if(s_TimeManager.sRewind)
		{
			Rewind();
		}
		
		// Set music and sounds if game paused.
		if(Time.timeScale == 0.0f)
		{
			mBackgroundMusic.pitch = 0.0f;
			SetSoundsPitch(0);
		}
	}
	
	private void Rewind()
	{
		if(mSounds.Count > 0)
		{
			// Play the last sound in the list and the previous.
			// Until we reach current time.
			while(s_TimeManager.sRewindSpeed < 0 && mSounds[mSounds.Count - mSoundItr].GetTimeStamp() +
				 (int)(mSources[mSounds[mSounds.Count - mSoundItr].GetSoundIndex()].clip.length / Time.deltaTime) >= s_TimeManager.sTimeStamp ||
				 s_TimeManager.sRewindSpeed > 0 && mSounds[mSounds.Count - mSoundItr].GetTimeStamp() <= s_TimeManager.sTimeStamp)
      		{
      			if(Time.timeScale == 0.0f) { return; }
      			if(mPlayRewindSound)
      			{
					PlaySound(mSources[mSounds[mSounds.Count - mSoundItr].GetSoundIndex()]);
      			}
				// Stops at either end of the list and silences replay until the rewind direction
				// flips.
				if(s_TimeManager.sRewindSpeed < 0 && mSoundItr < mSounds.Count) { mSoundItr ++; }
				else if(s_TimeManager.sRewindSpeed > 0 && mSoundItr > 1) { mSoundItr --; }
				else
				{
					mPlayRewindSound = false;
					break;
				}
			}
		}
	}
	
	private void RewindChange()
	{
		if(Time.timeScale != 0.0f)
		{
			// Change pitch based off of rewind speed.
			mBackgroundMusic.pitch = s_TimeManager.sRewindSpeed;
			SetSoundsPitch(s_TimeManager.sRewindSpeed);
		}
		else if(s_TimeManager.sTimeStamp == 0)
		{
			// Re-adjust song to be in sync with new time
			mBackgroundMusic.time = 0.0f;
		}
		
		// Change rewind direction.
		if(mRewindDir && s_TimeManager.sRewindSpeed > 0)
		{
			mRewindDir = false;
			// A direction change lets the recorded sounds be replayed again in the new direction.
			mPlayRewindSound = true;
		}
		else if(!mRewindDir && s_TimeManager.sRewindSpeed < 0)
		{
			mRewindDir = true;
			mPlayRewindSound = true;
		}
	}
	
	private void RewindEnd()
	{
		// Clear anything beyond the cutoff savepoint.
		for(int i = 1; i <= mSounds.Count; )
		{
			// mSounds is in timestamp order, so trimming from the end stops at the first sound not
			// past the current time.
			if(mSounds[mSounds.Count - i].GetTimeStamp() > s_TimeManager.sTimeStamp)
			{
				mSounds.RemoveAt(mSounds.Count - i);
			}
			else { break; }
		}
		mSoundItr = 1;
	}
	
	public void PlaySound(AudioSource aSound)
	{
		// Play a sound, saving it's index and timestamp
		// in a list, with what direction we are playing the sound
		// in mind.
		if(aSound.isPlaying) { return; }
		// A reversed pitch plays from the clip end toward its start.
		if(s_TimeManager.sRewindSpeed < 0) { aSound.time = aSound.clip.length; }
		else { aSound.time = 0.0f; }
		aSound.Play();
		// Only sounds played in normal time are recorded; replays during rewind are not recorded
		// again.
		if(!s_TimeManager.sRewind) { AddSound(aSound.priority); }
	}
	
	public void PlayNonRewindSound(AudioSource aSound)
	{
		// Play sounds that have no need to rewind.
		aSound.Play();
	}
	
	private void AddSound(int aIndex)
	{
		LastSound sound = new LastSound();
		sound.Set(s_TimeManager.sTimeStamp, (byte)aIndex);
		mSounds.Add(sound);
	}
	
	/// <summary>
	/// mChestOpen is left out, so it keeps its own pitch when time changes.
	/// </summary>
	private void SetSoundsPitch(int aPitch)
	{
		mPlayerJump.pitch = aPitch;
		mPlayerJumpBoost.pitch = aPitch;
		mPlayerDie.pitch = aPitch;
		mEnemyDie.pitch = aPitch;
	}
	
	private void Awake()
	{
		// Singleton.
		if(instance != null) {return;}
		instance = this;
	}
	
	public static s_AudioManager Get
	{
		get
		{
			if(instance == null) { new s_AudioManager(); }
			return instance;
		}
	}
	
	private class LastSound
	{
		private int mTimeStamp;
		private byte mSoundIndex;
		
		public void Set(int aTimeStamp, byte aSoundIndex)
		{
			mTimeStamp = aTimeStamp;
			mSoundIndex = aSoundIndex;
		}
		
		public int GetTimeStamp() { return mTimeStamp; }
		
		public byte GetSoundIndex() { return mSoundIndex; }
	}
}
