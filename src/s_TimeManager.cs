using UnityEngine;

public class s_TimeManager : MonoBehaviour 
{
	public delegate void mRewindMessage();
	
	public static bool sRewind;
	public static int sRewindSpeed = 1;
	public static int sTimeStamp;
	
	private static int[] sSpeeds = { -8, -4, -2, -1, 1, 2, 4, 8 };
	private const int mRewindStartIndex = 3; // Index of -1 in sSpeeds.
	// Singleton.
	private static s_TimeManager instance;
	private mRewindMessage mStartFunctions = delegate {};
	private mRewindMessage mChangeFunctions = delegate {};
	private mRewindMessage mEndFunctions = delegate {};
	private int mSpeedIndex;
	private int mLatestTimeStamp;
	
	private void Update()
	{
		// Holding shift rewinds, releasing it plays on from there.
		// Else time moves on while the game is not paused.
		if(!sRewind && Input.GetKey(KeyCode.LeftShift)) { RewindStart(); }
		else if(sRewind && !Input.GetKey(KeyCode.LeftShift)) { RewindEnd(); }
		
		if(sRewind)
		{
			Rewind();
		}
		else if(Time.timeScale != 0.0f)
		{
			sTimeStamp++;
			mLatestTimeStamp = sTimeStamp;
		}
	}
	
	private void RewindStart()
	{
		// Run back at normal speed, also when the game was paused by a death.
		sRewind = true;
		mSpeedIndex = mRewindStartIndex;
		sRewindSpeed = sSpeeds[mSpeedIndex];
		Time.timeScale = 1.0f;
		mStartFunctions();
	}
	
	private void Rewind()
	{
		// Arrows step the speed one notch down or up.
		if(Input.GetKeyDown(KeyCode.LeftArrow) && mSpeedIndex > 0) { ChangeSpeed(-1); }
		if(Input.GetKeyDown(KeyCode.RightArrow) && mSpeedIndex < sSpeeds.Length - 1) { ChangeSpeed(1); }
		if(Time.timeScale == 0.0f) { return; }
		
		// Move time by the speed, between the level's start and the latest moment played.
		// Hold still on reaching either end.
		sTimeStamp = System.Math.Clamp(sTimeStamp + sRewindSpeed, 0, mLatestTimeStamp);
		if(sTimeStamp == 0 || sTimeStamp == mLatestTimeStamp)
		{
			Time.timeScale = 0.0f;
			mChangeFunctions();
		}
	}
	
	private void ChangeSpeed(int aStep)
	{
		// A new speed lets time run again.
		mSpeedIndex += aStep;
		sRewindSpeed = sSpeeds[mSpeedIndex];
		Time.timeScale = 1.0f;
		mChangeFunctions();
	}
	
	private void RewindEnd()
	{
		// Play on from the timestamp reached, which is now the latest.
		// Stay paused if the player is still dead.
		sRewind = false;
		sRewindSpeed = 1;
		Time.timeScale = 1.0f;
		mLatestTimeStamp = sTimeStamp;
		mEndFunctions();
		if(s_Player.sDead) { Time.timeScale = 0.0f; }
	}
	
	public void AddStartFunction(mRewindMessage aFunction) { mStartFunctions += aFunction; }
	
	public void AddChangeFunction(mRewindMessage aFunction) { mChangeFunctions += aFunction; }
	
	public void AddEndFunction(mRewindMessage aFunction) { mEndFunctions += aFunction; }
	
	private void Awake()
	{
		// Singleton. A new level starts at its first timestamp in normal time.
		if(instance != null) {return;}
		instance = this;
		sRewind = false;
		sRewindSpeed = 1;
		sTimeStamp = 0;
		Time.timeScale = 1.0f;
	}
	
	public static s_TimeManager Get
	{
		get { return instance; }
	}
}
