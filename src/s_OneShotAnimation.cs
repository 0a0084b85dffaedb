using UnityEngine;

public class s_OneShotAnimation : MonoBehaviour 
{
	public Texture2D[] mAnimation;
	public float mAnimationSpeed;
	
	private float mTimeToNextFrame;
	private int mCurAnimFrame;
	
	public void Update()
	{
		// Animate happening for one image animation.
		// Once reached the end, disable script.
		mTimeToNextFrame -= Mathf.Abs(Time.deltaTime * s_TimeManager.sRewindSpeed);
		if(mTimeToNextFrame <= 0.0f)
		{
			mCurAnimFrame++;
			renderer.material.mainTexture = mAnimation[mCurAnimFrame];
			mTimeToNextFrame = mAnimationSpeed;
			// Disables itself on the last frame, so the last texture stays shown.
			if(mCurAnimFrame == mAnimation.Length - 1)
			{
				enabled = false;
			}
		}
	}
	
}
