/*
 * Sets the a_Platform animation speed to the rewind speed whenever rewind starts, changes or ends,
 * so negative speeds play it backwards.
 */
using UnityEngine;

public class s_MovingPlatform : MonoBehaviour 
{
	private void Start()
	{
		// Time functions.
		s_TimeManager.Get.AddStartFunction(new s_TimeManager.mRewindMessage(RewindChange));
		s_TimeManager.Get.AddEndFunction(new s_TimeManager.mRewindMessage(RewindChange));
		s_TimeManager.Get.AddChangeFunction(new s_TimeManager.mRewindMessage(RewindChange));
	}
	
	private void RewindChange()
	{
		// Adjust animation speed based on rewind speed.
		animation["a_Platform"].speed = s_TimeManager.sRewindSpeed;
	}
}
