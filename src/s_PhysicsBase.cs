using UnityEngine;

public class s_PhysicsBase : MonoBehaviour 
{
	[System.NonSerialized]
	[HideInInspector]
	public Vector3 mMoveVector;
	public float mGravity = 21.0f;
	public float mMaxFallSpeed = 20.0f;
	public float mMoveSpeed = 7.0f;
	protected float mVerticalVelocity;
	protected CharacterController mController;
	private float mDisToFloorTol = 0.1f;
	
	protected void Init()
	{
		// Check for char controller to move.
		if(GetComponent<CharacterController>() != null)
		{
			mController = GetComponent<CharacterController>();
		}
	}
	
	protected void Move()
	{
		// Move us delta time factored. Gravity and limit velocities.
		if(mMoveVector.magnitude > 1.0f) { mMoveVector = Vector3.Normalize(mMoveVector); }
		mMoveVector *= mMoveSpeed;
		// Horizontal speed comes from input while vertical comes only from mVerticalVelocity, so
		// input Y is dropped.
		mMoveVector = new Vector3(mMoveVector.x, mVerticalVelocity, 0);
		ApplyGravity();
		
		// Use char controller is available.
		if(mController != null && mController.enabled)
		{
			mController.Move(mMoveVector * Time.deltaTime);
		}
		else
		{
			transform.Translate(mMoveVector * Time.deltaTime);
		}
	}
	
	private void ApplyGravity()
	{ 
		// Gravity.
		// Stop at a certain max threshold.
		if(mMoveVector.y > -mMaxFallSpeed) { mMoveVector = new Vector3(mMoveVector.x, 
				   mMoveVector.y - (mGravity * Time.deltaTime), mMoveVector.z); }
		if(mController != null)
		{
			// A grounded controller keeps a small downward push of -1 so isGrounded stays true the
			// next frame.
			if(mController.isGrounded && mMoveVector.y < -1.0f)
			{
         		mMoveVector = new Vector3(mMoveVector.x, -1.0f, mMoveVector.z);
			}
		}
		else
		{
			if(IsGrounded(gameObject) && mMoveVector.y < 0.0f)
			{
         		mMoveVector = new Vector3(mMoveVector.x, 0.0f, mMoveVector.z);
			}
		}
	}
	
	public void AddVerticalVelocity(float aYVel, int aFrames)
	{
		// Take into account gravity and apply a certain amount of frames.
		aYVel -= mGravity * Time.deltaTime * aFrames;
		mVerticalVelocity = aYVel;
		Move();
	}
	
	public bool IsGrounded(GameObject aGO)
	{
		if(mController != null) { return mController.isGrounded; }
		else 
		{ 
			// We need to calculate this ourselves if char controller not available.
			return Physics.Raycast(aGO.collider.bounds.center, -Vector3.up, 
						aGO.collider.bounds.extents.y + mDisToFloorTol); 
		}
	}
}
