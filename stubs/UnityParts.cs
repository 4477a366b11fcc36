// Stand-in for the Unity engine's parts that the scripts touch: renderers, particles, sound,
// physics queries, scenes, the UI, pointer events and analytics. No engine runs here; each part
// keeps its plain state so that the game's scripts and whoever plays the user can read it.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
	public class Sprite : Object
	{
	}

	public class MeshRenderer : Component
	{
		/// <summary>
		/// A unit mesh (a cube of side 1 about the object's position) through the transform's
		/// rotation and scale.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				Vector3 extents = Vector3.zero;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
					Vector3 world = transform.rotation * Vector3.Scale(corner, scale);
					extents = new Vector3(System.Math.Max(extents.x, System.Math.Abs(world.x)), System.Math.Max(extents.y, System.Math.Abs(world.y)), System.Math.Max(extents.z, System.Math.Abs(world.z)));
				}
				return new Bounds(transform.position, extents * 2f);
			}
		}
	}

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		/// <summary>
		/// Alive while it plays on an active object.
		/// </summary>
		public bool IsAlive()
		{
			return isPlaying && gameObject.activeInHierarchy;
		}
	}

	public class AudioSource : Component
	{
		public int timesPlayed { get; private set; }

		public void Play()
		{
			timesPlayed++;
		}
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1f;
		public bool interactable = true;
	}

	public enum QueryTriggerInteraction
	{
		UseGlobal,
		Ignore,
		Collide
	}

	public static class Physics
	{
		/// <summary>
		/// True when an active object on a layer in the mask has its box (its position, plus and
		/// minus half its world scale) meeting the given box. Rotations are not taken into account.
		/// </summary>
		public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
		{
			foreach (GameObject go in Engine.objects)
			{
				if (go.activeInHierarchy && (layerMask & (1 << go.layer)) != 0)
				{
					Vector3 half = go.transform.lossyScale * 0.5f;
					Vector3 d = go.transform.position - center;
					if (System.Math.Abs(d.x) <= System.Math.Abs(half.x) + halfExtents.x
						&& System.Math.Abs(d.y) <= System.Math.Abs(half.y) + halfExtents.y
						&& System.Math.Abs(d.z) <= System.Math.Abs(half.z) + halfExtents.z)
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;

		public UnityEngine.GameObject[] GetRootGameObjects()
		{
			return UnityEngine.Engine.objects.FindAll(o => o.transform.parent == null).ToArray();
		}
	}

	public static class SceneManager
	{
		static Scene active;

		public static Scene GetActiveScene()
		{
			return active;
		}

		/// <summary>
		/// Only the active scene's name changes: scenes are built by whoever plays the engine.
		/// </summary>
		public static void LoadScene(string sceneName)
		{
			active.name = sceneName;
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			listeners.Add(call);
		}

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray())
			{
				call();
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Button : MonoBehaviour
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public bool interactable = true;
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Slider : MonoBehaviour
	{
		public float value;
	}

	public class Image : MonoBehaviour
	{
		public Sprite sprite;
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
	}

	public interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult
	{
		Ok
	}

	public static class Analytics
	{
		/// <summary>
		/// Each event given, in order: its name and its parameters (null when it had none).
		/// </summary>
		public static List<KeyValuePair<string, IDictionary<string, object>>> events = new List<KeyValuePair<string, IDictionary<string, object>>>();

		public static AnalyticsResult CustomEvent(string customEventName)
		{
			return CustomEvent(customEventName, null);
		}

		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			events.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
			return AnalyticsResult.Ok;
		}
	}
}
