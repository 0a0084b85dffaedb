// A plain stand-in for Unity's engine, so that the scripts run here: objects, components and transforms.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool mDestroyed;

		// A destroyed object compares equal to null, as in Unity.
		public static bool operator ==(Object aLeft, Object aRight)
		{
			bool leftNull = (object)aLeft == null || aLeft.mDestroyed;
			bool rightNull = (object)aRight == null || aRight.mDestroyed;
			if(leftNull || rightNull) { return leftNull && rightNull; }
			return ReferenceEquals(aLeft, aRight);
		}

		public static bool operator !=(Object aLeft, Object aRight) { return !(aLeft == aRight); }

		public override bool Equals(object aOther) { return this == aOther as Object; }

		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> mComponents = new List<Component>();

		public GameObject(string aName)
		{
			name = aName;
			transform = AddComponent<Transform>();
			Engine.sObjects.Add(this);
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public T AddComponent<T>() where T : Component, new()
		{
			// Awake is sent as soon as the component is added.
			T component = new T();
			component.gameObject = this;
			mComponents.Add(component);
			Engine.Send(component, "Awake");
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach(Component component in mComponents)
			{
				if(component is T) { return (T)component; }
			}
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Animation animation { get { return gameObject.animation; } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool mStarted;
		internal List<IEnumerator> mRoutines = new List<IEnumerator>();

		public void StartCoroutine(IEnumerator aRoutine)
		{
			// Runs to its first yield now; each yield resumes on the next frame.
			if(aRoutine.MoveNext()) { mRoutines.Add(aRoutine); }
		}

		public void StopAllCoroutines() { mRoutines.Clear(); }
	}

	public class Transform : Component, IEnumerable
	{
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		private Transform mParent;
		private List<Transform> mChildren = new List<Transform>();

		public Vector3 position
		{
			get { return mParent == null ? localPosition : mParent.position + Vector3.Scale(mParent.lossyScale, localPosition); }
			set { localPosition = mParent == null ? value : Divide(value - mParent.position, mParent.lossyScale); }
		}

		public Vector3 lossyScale
		{
			get { return mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); }
		}

		public Transform parent
		{
			get { return mParent; }
			set
			{
				// The world position and scale stay as they were.
				Vector3 worldPosition = position;
				Vector3 worldScale = lossyScale;
				if(mParent != null) { mParent.mChildren.Remove(this); }
				mParent = value;
				if(mParent != null) { mParent.mChildren.Add(this); }
				position = worldPosition;
				localScale = mParent == null ? worldScale : Divide(worldScale, mParent.lossyScale);
			}
		}

		public void Translate(Vector3 aMotion) { position += aMotion; }

		public IEnumerator GetEnumerator() { return mChildren.GetEnumerator(); }

		private static Vector3 Divide(Vector3 aValue, Vector3 aScale)
		{
			return new Vector3(aValue.x / aScale.x, aValue.y / aScale.y, aValue.z / aScale.z);
		}
	}
}
