// A plain stand-in for Unity's engine, so that the scripts run here: vectors, colours, time and input.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float aX, float aY, float aZ) { x = aX; y = aY; z = aZ; }

		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public float this[int aAxis]
		{
			get { return aAxis == 0 ? x : aAxis == 1 ? y : z; }
			set { if(aAxis == 0) { x = value; } else if(aAxis == 1) { y = value; } else { z = value; } }
		}

		public static Vector3 Normalize(Vector3 aValue) { return aValue * (1.0f / aValue.magnitude); }

		public static Vector3 Scale(Vector3 aLeft, Vector3 aRight)
		{
			return new Vector3(aLeft.x * aRight.x, aLeft.y * aRight.y, aLeft.z * aRight.z);
		}

		public static Vector3 Lerp(Vector3 aFrom, Vector3 aTo, float aT)
		{
			aT = Math.Clamp(aT, 0.0f, 1.0f);
			return aFrom + (aTo - aFrom) * aT;
		}

		public static Vector3 operator +(Vector3 aLeft, Vector3 aRight) { return new Vector3(aLeft.x + aRight.x, aLeft.y + aRight.y, aLeft.z + aRight.z); }
		public static Vector3 operator -(Vector3 aLeft, Vector3 aRight) { return aLeft + -aRight; }
		public static Vector3 operator -(Vector3 aValue) { return aValue * -1.0f; }
		public static Vector3 operator *(Vector3 aValue, float aFactor) { return new Vector3(aValue.x * aFactor, aValue.y * aFactor, aValue.z * aFactor); }
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float aR, float aG, float aB, float aA) { r = aR; g = aG; b = aB; a = aA; }
	}

	public static class Mathf
	{
		public static float Abs(float aValue) { return Math.Abs(aValue); }
	}

	public static class Time
	{
		public static float timeScale = 1.0f;
		internal static float sFrameTime;

		// The frame's time times timeScale.
		public static float deltaTime { get { return sFrameTime * timeScale; } }
	}

	public class HideInInspector : Attribute
	{
	}

	public enum KeyCode
	{
		Space, LeftArrow, RightArrow, LeftShift
	}

	public static class Input
	{
		internal static HashSet<KeyCode> sHeld = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> sHeldBefore = new HashSet<KeyCode>();

		public static bool GetKey(KeyCode aKey) { return sHeld.Contains(aKey); }

		public static bool GetKeyDown(KeyCode aKey) { return sHeld.Contains(aKey) && !sHeldBefore.Contains(aKey); }
	}
}
