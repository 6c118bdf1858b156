// Stand-in for the Unity engine's built-in components and assets: Camera, SpriteRenderer, Animator,
// AudioSource, BoxCollider2D, CanvasGroup, Sprite, AudioClip, TextAsset and animator controllers.
// Nothing is drawn or heard: they keep the state the scripts set and read.
namespace UnityEngine
{
	public class Sprite : Object { }

	public class AudioClip : Object { }

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}

	public class RuntimeAnimatorController : Object { }

	public class AnimatorOverrideController : RuntimeAnimatorController { }

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				GameObject go = GameObject.FindWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 ViewportToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - 0.5f) * 2f * orthographicSize * aspect, c.y + (p.y - 0.5f) * 2f * orthographicSize, c.z + p.z);
		}
	}

	public class SpriteRenderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		/// <summary>
		/// Empty in this stub, so no parameter is set and no state changes, unlike Unity, where the
		/// named trigger is set on the controller.
		/// </summary>
		public void SetTrigger(string name) { }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		/// <summary>
		/// Only stored here: nothing starts playback when the object wakes, unlike Unity, which
		/// plays the clip on awake when this is true.
		/// </summary>
		public bool playOnAwake = true;
		bool _playing, _paused;

		public bool isPlaying { get { return _playing && !_paused; } }
		public void Play() { _playing = true; _paused = false; }
		public void Pause() { _paused = _playing; }
		public void UnPause() { _paused = false; }
	}

	public class BoxCollider2D : Behaviour
	{
		public Vector2 size = Vector2.one;
		public Vector2 offset;

		public Bounds bounds
		{
			get { return new Bounds(transform.position + (Vector3)offset, Vector3.Scale(size, transform.lossyScale)); }
		}
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool blocksRaycasts = true;
	}
}
