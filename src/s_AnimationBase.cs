/*
 * Cycles a sprite's texture through frames while its local x position moves more than mMoveTol per
 * frame, and flips localScale.x to face the motion. When time runs backwards and the object has an
 * s_Rewindable component, the frames play in reverse. Standing still resets the sprite to frame 0.
 * RewindStart, registered with s_TimeManager in Start, sets mStartRewind, which is cleared on the
 * next flip or frame step. Dead and Revive swap between a fixed texture and the normal animation.
 */
using UnityEngine;

public class s_AnimationBase : MonoBehaviour 
{
	public Texture2D[] mAnimation;
	public Texture2D mDeadTexture;
	public float mAnimationSpeed;
	[System.NonSerialized]
	[HideInInspector]
	public float mMoveTol = 0.005f;
	
	private float mCurXPos;
	private float mPreXPos;
	private int mCurAnimFrame;
	private float mTimeToNextFrame;
	private bool mHaveRewind;
	private bool mMoved;
	private bool mChangeDir;
	private bool mStartRewind;
	private bool mDead;
	
	private void Start()
	{
		// Check if have time ability. Start some time rewind functions.
		if(GetComponent<s_Rewindable>() != null){ mHaveRewind = true; }
		mTimeToNextFrame = mAnimationSpeed;
		s_TimeManager.Get.AddStartFunction(new s_TimeManager.mRewindMessage(RewindStart));
	}
	
	private void Update()
	{
		// Make sure we are not dead. Then call some animation functions.
		if(mDead) { return; }
		mCurXPos = transform.localPosition.x;
		// Any change beyond mMoveTol animates, e.g. with 0.005, a step of 0.01 or -0.01 does.
		if(mCurXPos - mPreXPos > mMoveTol || mCurXPos - mPreXPos < -mMoveTol)
		{
			UpdateAnimation();
		}
		else if(mMoved)
		{
			ResetAnimation();
		}
		mPreXPos = mCurXPos;
	}
	
	private void UpdateAnimation()
	{
		// Delay between the next images in animation. Make sure we flip horizontally.
		// If at end of animation, restart, and vice-versa.
		mTimeToNextFrame -= Mathf.Abs(Time.deltaTime * s_TimeManager.sRewindSpeed);
		HorizontalFlip();
		if(mTimeToNextFrame <= 0.0f)
		{
			if(s_TimeManager.sRewindSpeed < 0 && mHaveRewind) { mCurAnimFrame--; }
			else { mCurAnimFrame++; }
			// Wraps at both ends, e.g. with 4 frames, stepping back from 0 gives 3.
			if(mCurAnimFrame >= mAnimation.Length) { mCurAnimFrame = 0; }
			else if(mCurAnimFrame < 0) { mCurAnimFrame = mAnimation.Length - 1; }
			renderer.material.mainTexture = mAnimation[mCurAnimFrame];
			mTimeToNextFrame = mAnimationSpeed;
			mMoved = true;
			mStartRewind = false;
		}
	}
	
	private void ResetAnimation()
	{
		// Reset animation to first frame when player is standing still. 
		if(Time.timeScale == 0.0f) { mChangeDir = true; }
		if(!mStartRewind || s_TimeManager.sRewind)
		{
			if(Time.timeScale != 0.0f)
			{
				// After a pause sets mChangeDir, the first unpaused reset is skipped once.
				if(mChangeDir) { mChangeDir = false; return; }
				mCurAnimFrame = 0; 
				renderer.material.mainTexture = mAnimation[mCurAnimFrame];
				mMoved = false;
			}
		}
	}
	
	private void HorizontalFlip()
	{
		// Check if we need to flip depending on direction we are moving.
		// Flip accordingly.
		if(Time.timeScale == 0) { return; }
		// While rewinding backwards, facing is set opposite to the forward rule, so the sprite
		// keeps facing its forward-time direction as it moves back.
		if(mHaveRewind && s_TimeManager.sRewind && s_TimeManager.sRewindSpeed < 0 && !mStartRewind)
		{
			if(mCurXPos - mPreXPos < mMoveTol && transform.localScale.x > 0.0f)
			{
				transform.localScale = new Vector3(transform.localScale.x * -1,
												   transform.localScale.y, 
												   transform.localScale.z);
			}
			else if(mCurXPos - mPreXPos > -mMoveTol && transform.localScale.x < 0.0f)
			{
				transform.localScale = new Vector3(transform.localScale.x * -1,
												   transform.localScale.y, 
												   transform.localScale.z);
			}
		}
		else
		{
			if(mCurXPos - mPreXPos < -mMoveTol)
			{
				if(transform.localScale.x < 0.0f)
				{
					transform.localScale = new Vector3(transform.localScale.x * -1,
													   transform.localScale.y, 
													   transform.localScale.z);
				}
			}
			else if(mCurXPos - mPreXPos > mMoveTol)
			{
				if(transform.localScale.x > 0.0f)
				{
					transform.localScale = new Vector3(transform.localScale.x * -1,
													   transform.localScale.y, 
													   transform.localScale.z);
				}
			}
		}
		// The rewind facing rule is skipped only on the first flip after RewindStart.
		mStartRewind = false;
	}
	
	public void Dead()
	{
		mDead = true;
		renderer.material.mainTexture = mDeadTexture;
	}
	
	public void Revive()
	{
		mDead = false;
		mCurAnimFrame = 0;
		renderer.material.mainTexture = mAnimation[mCurAnimFrame];
	}
	
	public void RewindStart()
	{
		mStartRewind = true;
	}
}
