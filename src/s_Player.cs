using UnityEngine;

public class s_Player : s_PhysicsBase 
{
	public static bool sDead;
	public float mJumpSpeed = 10.0f;
	public float mJumpBoostSpeed = 14.0f;
	
	private s_Killable mKillScript;
	
	private void Awake()
	{
		// A new level starts with the player alive.
		sDead = false;
	}
	
	private void Start()
	{
		// Use the char controller. Die with the player's sound.
		Init();
		mKillScript = GetComponent<s_Killable>();
		mKillScript.mDieSound = s_AudioManager.Get.mPlayerDie;
	}
	
	private void Update()
	{
		// Check if we are dead, and if so update that.
		// Or if we are rewinding, s_Rewindable moves us.
		// Else walk and jump.
		if(mKillScript.mWasDead || mKillScript.mDead)
		{
			mKillScript.UpdateDead();
			if(mKillScript.mDead) { return; }
		}
		if(s_TimeManager.sRewind) { return; }
		
		// Preserve movement on the Y, walk on the X from input.
		mVerticalVelocity = mMoveVector.y;
		float walk = 0.0f;
		if(Input.GetKey(KeyCode.LeftArrow)) { walk -= 1.0f; }
		if(Input.GetKey(KeyCode.RightArrow)) { walk += 1.0f; }
		mMoveVector = new Vector3(walk, 0, 0);
		
		// Jump only from the ground.
		if(Input.GetKeyDown(KeyCode.Space) && IsGrounded(gameObject))
		{
			s_AudioManager.Get.PlaySound(s_AudioManager.Get.mPlayerJump);
			AddVerticalVelocity(mJumpSpeed, 0);
		}
		else
		{
			Move();
		}
	}
	
	public void Jump()
	{
		// Bounce off an enemy, higher than a jump.
		s_AudioManager.Get.PlaySound(s_AudioManager.Get.mPlayerJumpBoost);
		AddVerticalVelocity(mJumpBoostSpeed, 0);
	}
	
	public void SavePosition()
	{
		// Save at position where collision occured.
		GetComponent<s_Rewindable>().AddCurrentPosition();
	}
}
