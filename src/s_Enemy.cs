using UnityEngine;

public class s_Enemy : s_PhysicsBase 
{
	public Vector3 mDirection;
	
	private s_Killable mKillScript;
	private bool mHasRewind;
	private bool mFirstRewindFrame;
	/// <summary>
	/// -1 and 5 are handed to s_Rewindable.mRecordFrame; CheckSaveAir switches between them as the
	/// enemy leaves or touches ground.
	/// </summary>
	private int mSaveFrame = -1; // Save frame value at ground state.
	private int mSaveFrameAir = 5; // Save frame value at air state.
	
	private void Start()
	{
		// Check for time ability.
		// Setup values for each script based on what we have.
		if(GetComponent<s_Rewindable>() != null)
		{
			mHasRewind = true;
			GetComponent<s_Rewindable>().mRecordFrame = mSaveFrame;
		}
		
		if(GetComponent<s_AnimationBase>() != null)
		{
			// A zero tolerance makes any X change count as movement for the animation.
			GetComponent<s_AnimationBase>().mMoveTol = 0.0f;
		}
		
		if(GetComponent<s_Killable>() != null)
		{
			mKillScript = GetComponent<s_Killable>();
			mKillScript.mDieSound = s_AudioManager.Get.mEnemyDie;
		}
	}
	
	private void Update()
	{
		// Check if we are dead, and if so update that.
		// Or if we are rewinding.
		// Else move.
		if(mKillScript != null && (mKillScript.mWasDead || mKillScript.mDead))
		{
			mKillScript.UpdateDead();
			if(mKillScript.mDead) { return; }
		}
		
		if(mHasRewind && s_TimeManager.sRewind)
		{
			UpdateRewindDirection();
		}
		else
		{
			ProcessMovement();
		}
	}
	
	private void ProcessMovement()
	{
		mFirstRewindFrame = true;
		
		// Preserve movement on the Y before setting it back to 0 on default.
		mVerticalVelocity = mMoveVector.y;
		
		// Set movement to current direction.
		mMoveVector = mDirection;
		Move();
		CheckSaveAir();
	}
	
	private void CheckSaveAir()
	{
		if(mHasRewind)
		{
			if(IsGrounded(gameObject) && GetComponent<s_Rewindable>().mRecordFrame == mSaveFrameAir)
			{
				GetComponent<s_Rewindable>().mRecordFrame = mSaveFrame;
			}
			else if(!IsGrounded(gameObject) && GetComponent<s_Rewindable>().mRecordFrame == mSaveFrame)
			{
				GetComponent<s_Rewindable>().mRecordFrame = mSaveFrameAir;
			}
		}
	}
	
	private void UpdateRewindDirection()
	{
		// Reverse direction if the facing of the game object
		// does not fit its moving direction, and vice-versa.
		if(transform.localScale.x > 0.0f && mDirection.x > 0.0f)
		{
			// The first rewind frame after normal movement is skipped so the direction is not
			// flipped straight away.
			if(mFirstRewindFrame) { mFirstRewindFrame = false; return;}
			mDirection *= -1;
		}
		
		if(transform.localScale.x < 0.0f && mDirection.x < 0.0f)
		{
			if(mFirstRewindFrame) { mFirstRewindFrame = false; return;}
			mDirection *= -1;
		}
	}
	
	private void OnTriggerEnter(Collider other)
	{
		// Collision trigger event.
		// If player came into contact with us, see how they came into contact.
		// Ignore this if we are rewinding.
		if((mHasRewind && !s_TimeManager.sRewind) || !mHasRewind)
		{
			if(other.gameObject.tag == "Player") 
			{
				HitPlayer(other.gameObject);
			}
			else
			{
				// Make sure we are not hitting something below us.
				if(mHasRewind)
				{
					// Contacts below the lower edge of this collider are ground, not walls, and
					// must not turn the enemy around.
					if(other.transform.position.y < transform.position.y - collider.bounds.extents.y)
					{
						return;
					}
				}
				
				// Flip direction if we get blocked.
				if((mDirection.x < 0.0f && other.transform.position.x < transform.position.x) ||
				 (mDirection.x > 0.0f && other.transform.position.x > transform.position.x))
				{
					// Save position if we can rewind.
					if(mHasRewind) { SavePosition(); }
					mDirection *= -1;
					Move();
				}
			}
		}
	}
	
	private void HitPlayer(GameObject aPlayer)
	{
		// Check prespective of the collision.
		// Kill us, make player bounce off us and save frame, if player is directly over us.
		// Or save frame and kill player if that does not apply.
		if(aPlayer.collider.bounds.center.y - 0.75f > transform.position.y)
		{
			aPlayer.GetComponent<s_Player>().Jump();
			// Records the position before Kill disables s_Rewindable.
			SavePosition();
			mKillScript.Kill();
		}
		else
		{
			aPlayer.GetComponent<s_Player>().SavePosition();
			aPlayer.GetComponent<s_Killable>().Kill();
		}
	}
	
	private void SavePosition()
	{
		// Save at position where collision occured.
		if(mHasRewind) { GetComponent<s_Rewindable>().AddCurrentPosition(); }
	}
}
