// A plain stand-in for Unity's engine, so that the scripts run here: textures and materials are
// blank placeholders with a name, animations hold their states' speeds, and audio sources keep
// only their play position.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class AnimationClip : Object
	{
	}

	public class AnimationState
	{
		public float speed = 1.0f;
	}

	public class Animation : Behaviour
	{
		private Dictionary<string, AnimationState> mStates = new Dictionary<string, AnimationState>();

		public AnimationState this[string aName] { get { return mStates.GetValueOrDefault(aName); } }

		public void AddClip(AnimationClip aClip, string aName) { mStates[aName] = new AnimationState(); }
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1.0f;
		public float time;
		public int priority = 128;

		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }

		internal void Advance(float aSeconds)
		{
			// The play position moves by real time times the pitch and stops past either end of the clip.
			time += aSeconds * pitch;
			if(time < 0.0f || time > clip.length) { isPlaying = false; }
		}
	}
}
