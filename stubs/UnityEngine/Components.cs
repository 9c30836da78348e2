// Stand-in for the Unity engine's built-in components (Animation with placeholder clips,
// Rigidbody with gravity onto a flat ground at y = 0 and no other physics: AddForce moves nothing
// and Physics.Raycast finds nothing; CapsuleCollider, AudioSource with placeholder clips,
// Renderer, Material and Shader without rendering): only the members that the game calls.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default, Once, Loop, ClampForever }

	public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers }

	// A placeholder clip: a name and a length, no art.
	public class AnimationClip : Object
	{
		public float length;
	}

	public class AnimationState
	{
		public string name;
		public float speed = 1;
		public float time;
		public float length;
		public WrapMode wrapMode;
		internal bool playing;
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationClip clip;
		public AnimationCullingType cullingType;

		public void AddClip(AnimationClip newClip, string newName)
		{
			states[newName] = new AnimationState { name = newName, length = newClip.length };
		}

		public AnimationState this[string name]
		{
			get { AnimationState s; return states.TryGetValue(name, out s) ? s : null; }
		}

		// Starts the state from time 0 unless it is already playing, and stops the others.
		public void CrossFade(string animation)
		{
			foreach (AnimationState s in states.Values)
				if (s.name != animation)
					s.playing = false;
			AnimationState state = states[animation];
			if (!state.playing)
			{
				state.time = 0;
				state.playing = true;
			}
		}

		public bool IsPlaying(string name) { return this[name] != null && this[name].playing; }

		internal void Step(float deltaTime)
		{
			foreach (AnimationState s in states.Values)
			{
				if (!s.playing)
					continue;
				s.time += s.speed * deltaTime;
				if (s.time < s.length || s.wrapMode == WrapMode.ClampForever)
					continue;
				if (s.wrapMode == WrapMode.Loop)
					s.time = s.length > 0 ? s.time % s.length : 0;
				else
				{
					s.time = 0;
					s.playing = false;
				}
			}
		}
	}

	// Gravity only: a body that uses gravity and is not kinematic falls, and comes to rest on the
	// ground, the plane y = 0, when it reaches it from above; a body below the ground keeps falling.
	// A force moves nothing.
	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
		float fallSpeed;

		public void MovePosition(Vector3 position) { transform.position = position; }
		public void AddForce(Vector3 force) { }

		internal void Step(float deltaTime)
		{
			if (!useGravity || isKinematic)
			{
				fallSpeed = 0;
				return;
			}
			Vector3 position = transform.position;
			fallSpeed += 9.81f * deltaTime;
			float y = position.y - fallSpeed * deltaTime;
			if (position.y >= 0 && y <= 0)
			{
				y = 0;
				fallSpeed = 0;
			}
			transform.position = new Vector3(position.x, y, position.z);
		}
	}

	public class CapsuleCollider : Component
	{
		public bool isTrigger;
	}

	// A placeholder clip: a name and a length, no sound.
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		bool playing;
		float elapsed;

		public bool isPlaying { get { return playing && clip != null && (loop || elapsed < clip.length); } }

		public void Play()
		{
			playing = true;
			elapsed = 0;
		}

		public void Stop() { playing = false; }

		internal void Step(float deltaTime) { elapsed += deltaTime; }
	}

	public class Shader : Object { }

	public class Material
	{
		public Shader shader;
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}
}
