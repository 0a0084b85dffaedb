using UnityEngine;
using System.Collections.Generic;

public class s_Rewindable : MonoBehaviour 
{
	/// <summary>
	/// Records every mRecordFrame timestamps in normal play; -1 records only on AddCurrentPosition.
	/// </summary>
	[System.NonSerialized]
	[HideInInspector]
	public int mRecordFrame = 1;
	
	private List<Record> mRecords = new List<Record>();
	
	private void Start()
	{
		// Time functions. Record where we start.
		s_TimeManager.Get.AddStartFunction(new s_TimeManager.mRewindMessage(AddCurrentPosition));
		s_TimeManager.Get.AddEndFunction(new s_TimeManager.mRewindMessage(RewindEnd));
		AddCurrentPosition();
	}
	
	private void LateUpdate()
	{
		// Follow the records while rewinding, else record.
		if(s_TimeManager.sRewind)
		{
			Rewind();
		}
		else if(mRecordFrame > 0 && s_TimeManager.sTimeStamp % mRecordFrame == 0)
		{
			AddCurrentPosition();
		}
	}
	
	private void Rewind()
	{
		// Place us on the straight line between the records around the current timestamp.
		int next = mRecords.FindIndex(aRecord => aRecord.mTimeStamp >= s_TimeManager.sTimeStamp);
		if(next < 0) { next = mRecords.Count - 1; }
		Record after = mRecords[next];
		Record before = mRecords[System.Math.Max(next - 1, 0)];
		float span = after.mTimeStamp - before.mTimeStamp;
		float part = span > 0.0f ? (s_TimeManager.sTimeStamp - before.mTimeStamp) / span : 1.0f;
		transform.position = Vector3.Lerp(before.mPosition, after.mPosition, part);
	}
	
	private void RewindEnd()
	{
		// Forget anything beyond the cutoff savepoint.
		mRecords.RemoveAll(aRecord => aRecord.mTimeStamp > s_TimeManager.sTimeStamp);
	}
	
	public void AddCurrentPosition()
	{
		// One record a timestamp; a newer one at the same timestamp replaces it.
		if(mRecords.Count > 0 && mRecords[mRecords.Count - 1].mTimeStamp == s_TimeManager.sTimeStamp)
		{
			mRecords.RemoveAt(mRecords.Count - 1);
		}
		Record record = new Record();
		record.mTimeStamp = s_TimeManager.sTimeStamp;
		record.mPosition = transform.position;
		mRecords.Add(record);
	}
	
	private class Record
	{
		public int mTimeStamp;
		public Vector3 mPosition;
	}
}
