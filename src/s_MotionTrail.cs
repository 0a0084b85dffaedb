using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class s_MotionTrail : MonoBehaviour 
{
	public class Position
	{
		public float mX;
		public float mY;
		public float mXScale;
		public Texture mTexture;
		
		public void Set(float aX, float aY, float aXScale, Texture aTexture)
		{
			// Store info about the position, texture and scale of the object.
			mX = aX;
			mY = aY;
			mXScale = aXScale;
			mTexture = aTexture;
		}
		
		// Get accessors.
		public float GetX(){ return mX; }
		public float GetY(){ return mY; }
		public float GetXScale(){ return mXScale; }
		public Texture GetTexture(){ return mTexture; }
	}
	
	/// <summary>
	/// UpdateOpacity reaches index mActiveTrails + mTrailChunk - 1, which is 11 at the largest
	/// setting, so this must stay at least 12.
	/// </summary>
	private const int mNumOfTrails = 12;
	private List<GameObject> mTrails;
	private List<Position> mPositions;
	private int mActiveTrails;
	private int mFrameCounter;
	private int mTrailChunk = 3;
	/// <summary>
	/// Trails sample every mAddFrame + 1 frames: every 5th frame at normal speed, every other frame
	/// at speed 2, every frame at 4 and 8.
	/// </summary>
	private int mAddFrame = 4;
	private float mMaxOpacity = 0.3f;
	/// <summary>
	/// At this step, fading from 0 to mMaxOpacity takes about 61 frames.
	/// </summary>
	private float mFadeSpeed = 0.00495f;
	private float mFadeTol = 0.01f;
	
	private void Start()
	{
		// Add time events.
		s_TimeManager.Get.AddChangeFunction(new s_TimeManager.mRewindMessage(RewindChange));
		s_TimeManager.Get.AddStartFunction(new s_TimeManager.mRewindMessage(RewindChange));
		s_TimeManager.Get.AddEndFunction(new s_TimeManager.mRewindMessage(RewindEnd));
		
		// Save this game objects children, which will be used
		// as the sprites of this trail.
		// Make sure they are invisible to start.
		mTrails = new List<GameObject>();
		// Trail sprites are this object's siblings, the other children of its parent.
		foreach(Transform child in transform.parent)
		{
			if(child == transform) { continue; }
			mTrails.Add(child.gameObject);
			Color col = child.renderer.material.color;
			child.renderer.material.color = new Color(col.r, col.g, col.b, 0.0f);
		}
		
		// Create info needed.
		mPositions = new List<Position>();
		for(int i = 0; i < mNumOfTrails; i ++)
		{
			Position position = new Position();
			position.Set(transform.position.x, transform.position.y, 
						 transform.lossyScale.x, renderer.material.mainTexture);
			mPositions.Add(position);
		}
	}
	
	private void LateUpdate()
	{
		if(Time.timeScale == 0.0f) { return; }
		
		// Save holder values to some gameobjects.
		// And changes opacity of the gameobjects if rewinding.
		if(mFrameCounter == mAddFrame) 
		{
			mFrameCounter = 0;
			UpdateTrails();
		}
		else
		{
			mFrameCounter ++;
		}
	}
	
	private void RewindChange()
	{
		// Rewind value should reflect how many sprites of this gameobject
		// should be shown at all times.
		if(s_TimeManager.sRewindSpeed == 1 || s_TimeManager.sRewindSpeed == -1) 
		{
			mActiveTrails = 0; 
			mAddFrame = 4;
		}
		else if(s_TimeManager.sRewindSpeed == 2 || s_TimeManager.sRewindSpeed == -2)
		{ 
			mActiveTrails = mTrailChunk * 1; 
			mAddFrame = 1;
		}
		else if(s_TimeManager.sRewindSpeed == 4 || s_TimeManager.sRewindSpeed == -4)
		{ 
			mActiveTrails = mTrailChunk * 2; 
			mAddFrame = 0;
		}
		else if(s_TimeManager.sRewindSpeed == 8 || s_TimeManager.sRewindSpeed == -8)
		{ 
			mActiveTrails = mTrailChunk * 3; 
			mAddFrame = 0;
		}
		
		mFrameCounter = mAddFrame;
		// Running fades are stopped first so two coroutines never drive the same material.
		StopAllCoroutines();
		UpdateOpacity();
	}
	
	private void UpdateOpacity()
	{
		// Increment opacity in groups.
		int i = 0;
		for(; i < mActiveTrails; i ++)
		{
			StartCoroutine(Fade(mTrails[i].renderer.material, mMaxOpacity));
		}
		// The chunk after the full trails tapers: 0.3, 0.15 and 0.1 opacity.
		int counter = 1;
		while(i < mActiveTrails + mTrailChunk)
		{
			StartCoroutine(Fade(mTrails[i].renderer.material, mMaxOpacity / counter));
			i ++;
			counter ++;
		}	
		for(; i < mNumOfTrails; i ++)
		{
			StartCoroutine(Fade(mTrails[i].renderer.material, 0.0f));
		}
	}
	
	private void RewindEnd()
	{
		// Stop the rewind coroutine action, reset movement speed, and
		// fade out trails.
		StopAllCoroutines();
		mAddFrame = 4;
		mActiveTrails = 0;
		foreach(GameObject trail in mTrails)
		{
			StartCoroutine(Fade(trail.renderer.material, 0.0f));
		}
	}
	
	private IEnumerator Fade(Material aMat, float aFadeTo)
	{
		// Increment position's opacity.
		// If less than desired, increment, else decrement. 
		// Return when to next frame.
		while(aMat.color.a - aFadeTo > mFadeTol || aMat.color.a - aFadeTo < -mFadeTol)
		{
			Color col = aMat.color;
			if(col.a < aFadeTo) { col.a += mFadeSpeed; }
			else { col.a -= mFadeSpeed; }
			aMat.color = col;
			yield return null;
		}
		
		// Make sure value is where it was intended to be.
		Color color = aMat.color;
		color.a = aFadeTo;
		aMat.color = color;
	}
	
	private bool UpdatePositions()
	{
		// If the position of our game object does not match with 
		// one of the saved positions, save us.
		// Get rid of the last position in the list.
		// Add a new one to the top of the list.
		bool savePos = false;
		// Only a changed position is recorded, so a standing object does not fill the history with
		// duplicates.
		if(transform.position.x != mPositions[0].GetX() || 
		   transform.position.y != mPositions[0].GetY())
		{
			savePos = true;
			Position pos = mPositions[mNumOfTrails - 1];
			mPositions.RemoveAt(mNumOfTrails - 1);
			pos.Set(transform.position.x, transform.position.y, transform.lossyScale.x, 
					renderer.material.mainTexture);
			mPositions.Insert(0, pos);
		}
		return savePos;
	}
	
	private void UpdateTrails()
	{
		if(!UpdatePositions())
		{
			return;
		}
		
		// Copy values from position list to trail gameobjects. 
		// Adjust index based on rewinding value.
		GameObject trailSprite;
		int pos = 0;
		// While rewinding, the oldest sprite is placed just past the visible trails, so it stays
		// hidden.
		if(s_TimeManager.sRewind) { pos = mActiveTrails + mTrailChunk; }
		if(pos < mNumOfTrails)
		{
			mTrails[mNumOfTrails - 1].transform.position = 
				new Vector3(mPositions[pos].GetX(), mPositions[pos].GetY(), 
							transform.position.z);
			mTrails[mNumOfTrails - 1].transform.localScale = 
				new Vector3(mPositions[pos].GetXScale(), transform.lossyScale.y, 
							transform.lossyScale.z);
			mTrails[mNumOfTrails - 1].renderer.material.mainTexture = 	
				mPositions[pos].GetTexture();
			trailSprite = mTrails[mNumOfTrails - 1];
			mTrails.RemoveAt(mNumOfTrails - 1);
			mTrails.Insert(pos, trailSprite);
		}
		
		if(s_TimeManager.sRewind)
		{
			// The newest visible slot takes the second-latest position and copies the front
			// sprite's colour before moving to the front, then opacities are reassigned.
			mTrails[mActiveTrails + mTrailChunk - 1].transform.position = 
				new Vector3(mPositions[1].GetX(), mPositions[1].GetY(), 
							transform.position.z);
			mTrails[mActiveTrails + mTrailChunk - 1].transform.localScale = 
				new Vector3(mPositions[1].GetXScale(), transform.lossyScale.y, 
							transform.lossyScale.z);
			mTrails[mActiveTrails + mTrailChunk - 1].renderer.material.mainTexture = 	
				mPositions[1].GetTexture();
			mTrails[mActiveTrails + mTrailChunk - 1].renderer.material.color = 
				mTrails[0].renderer.material.color;
			trailSprite = mTrails[mActiveTrails + mTrailChunk - 1];
			mTrails.RemoveAt(mActiveTrails + mTrailChunk - 1);
			mTrails.Insert(0, trailSprite);
			StopAllCoroutines();
			UpdateOpacity();
		}
	}
}
