// A plain stand-in for Unity's engine, so that the scripts run here: axis-aligned colliders, a
// character controller and ray casts. Rigidbodies hold their settings; nothing is simulated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 aCenter, Vector3 aSize) { center = aCenter; extents = aSize * 0.5f; }

		// Touching edges, within a small tolerance, do not count as overlapping.
		internal bool Overlaps(Bounds aOther)
		{
			for(int i = 0; i < 3; i++)
			{
				if(Math.Abs(center[i] - aOther.center[i]) >= extents[i] + aOther.extents[i] - Physics.mTolerance) { return false; }
			}
			return true;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 size = new Vector3(1, 1, 1);

		public Bounds bounds { get { return new Bounds(transform.position, size); } }
	}

	public class BoxCollider : Collider
	{
	}

	public class CharacterController : Collider
	{
		public bool isGrounded { get; private set; }

		public void Move(Vector3 aMotion)
		{
			// Move one axis at a time, stopping against enabled solid colliders.
			// Grounded when a downward move was stopped.
			transform.Translate(new Vector3(aMotion.x, 0, 0));
			Stop(0, aMotion.x);
			transform.Translate(new Vector3(0, aMotion.y, 0));
			isGrounded = Stop(1, aMotion.y) && aMotion.y < 0.0f;
		}

		private bool Stop(int aAxis, float aMotion)
		{
			bool stopped = false;
			foreach(Collider other in Engine.All<Collider>())
			{
				if(other == this || !other.enabled || other.isTrigger || Physics.Ignored(this, other) || !bounds.Overlaps(other.bounds)) { continue; }
				Vector3 position = transform.position;
				float reach = other.bounds.extents[aAxis] + bounds.extents[aAxis];
				position[aAxis] = other.bounds.center[aAxis] + (aMotion > 0.0f ? -reach : reach);
				transform.position = position;
				stopped = true;
			}
			return stopped;
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
	}

	public static class Physics
	{
		internal const float mTolerance = 0.0001f;
		internal static HashSet<(Collider, Collider)> sIgnored = new HashSet<(Collider, Collider)>();

		public static void IgnoreCollision(Collider aFirst, Collider aSecond)
		{
			sIgnored.Add((aFirst, aSecond));
			sIgnored.Add((aSecond, aFirst));
		}

		internal static bool Ignored(Collider aFirst, Collider aSecond) { return sIgnored.Contains((aFirst, aSecond)); }

		public static bool Raycast(Vector3 aOrigin, Vector3 aDirection, float aDistance)
		{
			// Any enabled collider the ray crosses within the distance, but one that holds its origin.
			foreach(Collider collider in Engine.All<Collider>().Where(aCollider => aCollider.enabled))
			{
				Bounds bounds = collider.bounds;
				if(bounds.Overlaps(new Bounds(aOrigin, new Vector3(0, 0, 0)))) { continue; }
				float near = 0.0f;
				float far = aDistance;
				for(int i = 0; i < 3; i++)
				{
					float low = bounds.center[i] - bounds.extents[i] - aOrigin[i];
					float high = bounds.center[i] + bounds.extents[i] - aOrigin[i];
					if(aDirection[i] == 0.0f)
					{
						if(low > 0.0f || high < 0.0f) { far = -1.0f; }
						continue;
					}
					near = Math.Max(near, Math.Min(low / aDirection[i], high / aDirection[i]));
					far = Math.Min(far, Math.Max(low / aDirection[i], high / aDirection[i]));
				}
				if(near <= far) { return true; }
			}
			return false;
		}
	}
}
