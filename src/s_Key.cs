using UnityEngine;

public class s_Key : MonoBehaviour 
{
	public Vector3 mOffset;
	private bool mUsed;
	
	private void OnTriggerEnter(Collider other)
	{
		// Trigger collision event.
		// Make sure we are active.
		if(mUsed) { return; }
		
		// If key is not attached to player.
		// Adjust scale and direction according to player direction.
		// Ignore collisions with player, change to become kinematic
		// to follow player movement and place at an offset that looks correct
		// and pre-determined.
		if(transform.parent == null && other.gameObject.tag == "Player")
		{
			// Flips the key when its scale sign matches the player's, so both end up facing
			// opposite signs while carried.
			if(other.transform.localScale.x > 0.0f && transform.localScale.x > 0.0f ||
			   other.transform.localScale.x < 0.0f && transform.localScale.x < 0.0f)
			{
				transform.localScale = new Vector3(transform.localScale.x * -1,
												   transform.localScale.y, 
												   transform.localScale.z);
			}
			// The carried key must not push its holder, and as a kinematic child it follows the
			// player.
			Physics.IgnoreCollision(collider, other.gameObject.collider);
			collider.isTrigger = false;
			rigidbody.isKinematic = true;
			transform.parent = other.transform;
			transform.localPosition = mOffset;
		}
		else if(other.gameObject.tag == "Chest")
		{
			// If we hit the chest. Play animation. Make us dynamic 
			// and let us free, to be used by rewind ability. And
			// disable chest box collider.
			s_AudioManager.Get.PlayNonRewindSound(s_AudioManager.Get.mChestOpen);
			other.gameObject.GetComponent<s_OneShotAnimation>().enabled = true;
			transform.parent = null;
			// Disabling the chest collider keeps it from triggering the key again.
			other.collider.enabled = false;
			rigidbody.isKinematic = false;
			rigidbody.useGravity = true;
			// Blocks any further pickup or chest handling for this key.
			mUsed = true;
		}
	}
}
