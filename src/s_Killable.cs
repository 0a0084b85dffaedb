using UnityEngine;

public class s_Killable : MonoBehaviour 
{
	[System.NonSerialized]
	[HideInInspector]
	public AudioSource mDieSound;
	[System.NonSerialized]
	[HideInInspector]
	public bool mDead;
	[System.NonSerialized]
	[HideInInspector]
	public bool mWasDead;
	
	private int mDeadTime;
	private float mDelayTimer;
	private float mDeadDelay = 1.0f;
	private float mDeadPosX;
	private float mDeadPosY;
	
	private void Start()
	{
		// Time functions.
		s_TimeManager.Get.AddEndFunction(new s_TimeManager.mRewindMessage(RewindEnd));
	}
	
	public void UpdateDead()
	{
		// Revive or kill based on time.
		// When game object is player, and when we are dead.
		// Freeze the game once the death delay has
		// gone by since their death event.
		if(mDead && mDeadTime > s_TimeManager.sTimeStamp) { Revive(); }
		if(!mDead && mDeadTime < s_TimeManager.sTimeStamp) { Kill();}
		// Only the player counts the death delay; it moves with rewind speed, is held between 0
		// and mDeadDelay, and pauses the game once it reaches the delay.
		if(gameObject.tag == "Player" && mDead && 
		   mDelayTimer >= 0.0f && mDelayTimer <= mDeadDelay)
		{
			mDelayTimer += Time.deltaTime * s_TimeManager.sRewindSpeed;
			if(mDelayTimer >= mDeadDelay) { Stop(); }
			if(mDelayTimer < 0.0f) { mDelayTimer = 0.0f; }
			else if(mDelayTimer > mDeadDelay) { mDelayTimer = mDeadDelay; }
		}
	}
	
	public void RewindEnd()
	{
		// Should not be reverted back to alive, when time has
		// been rewinded on the death timestamp.
		// If it did. Make sure player is also not stuck.
		if(mDeadTime > s_TimeManager.sTimeStamp)
		{
			mWasDead = false;
			mDeadTime = 0;
			if(gameObject.tag == "Player") { s_Player.sDead = false; }
		}
		// A still-dead object is put back where it died.
		if(mDead) { transform.position = new Vector3(mDeadPosX, mDeadPosY, 
													 transform.position.z); }
	}
	
	public void Kill()
	{
		// Set us as dead, save timestamp, disable scripts and animations.
		s_AudioManager.Get.PlaySound(mDieSound);
		// Keeps the first death timestamp; a repeat kill from UpdateDead does not move it.
		if(mDeadTime == 0) { mDeadTime = s_TimeManager.sTimeStamp; }
		mDeadPosX = transform.position.x;
		mDeadPosY = transform.position.y;
		mDead = true;
		mWasDead = true;
		collider.enabled = false;
		DisableScripts();
	}
	
	private void Revive()
	{
		// Revive self, enable everything back again.
		mDead = false;
		collider.enabled = true;
		EnableScripts();
	}
	
	private void DisableScripts()
	{
		// Disable everything.
		if(GetComponent<s_AnimationBase>() != null)
		{
			GetComponent<s_AnimationBase>().Dead();
		}
		if(GetComponent<s_Rewindable>() != null)
		{
			GetComponent<s_Rewindable>().enabled = false;
		}
	}
	
	private void EnableScripts()
	{
		// Enable everything.
		if(GetComponent<s_AnimationBase>() != null)
		{
			GetComponent<s_AnimationBase>().Revive();
		}
		if(GetComponent<s_Rewindable>() != null)
		{
			GetComponent<s_Rewindable>().enabled = true;
		}
	}
	
	private void Stop()
	{
		// Stop and pause the game. Set Player.sDead to true
		// to allow the user to replay the level.
		Time.timeScale = 0.0f;
		s_Player.sDead = true;
	}
}
