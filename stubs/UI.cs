// Stand-in for the Unity engine: plain replacements of UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems, UnityEngine.SceneManagement and TMPro. Not Unity's code; written from what the
// game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public class UnityEvent
	{
		/// <summary>The calls wired in the inspector: copied with the object, and pointed at the clones.</summary>
		[SerializeField] List<UnityAction> persistentCalls = new List<UnityAction>();
		[NonSerialized] List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { calls.Add(call); }

		/// <summary>The host's wiring of the inspector (UnityEventTools.AddPersistentListener in the editor).</summary>
		public void AddPersistentListener(UnityAction call) { persistentCalls.Add(call); }

		public void Invoke()
		{
			foreach (UnityAction call in persistentCalls.Concat(calls).ToList()) call();
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour { }

	public class PointerEventData
	{
		public enum InputButton { Left, Right, Middle }
		public InputButton button;
		public Vector2 position;
		public PointerEventData(EventSystem eventSystem) { }
	}

	public interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
	}
}

namespace UnityEngine
{
	public class Canvas : Behaviour { }

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1;
	}
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform => (RectTransform)transform;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		public string text;
	}

	/// <summary>The value stays between minValue and maxValue, as in Unity.</summary>
	public class Slider : MonoBehaviour
	{
		public float minValue, maxValue = 1;
		[SerializeField] float current;
		public float value { get => current; set => current = Math.Clamp(value, minValue, maxValue); }
	}

	public class Button : MonoBehaviour
	{
		public UnityEvent onClick = new UnityEvent();
	}

	public class GraphicRaycaster : MonoBehaviour
	{
		/// <summary>
		/// The active graphics under this canvas whose rect (position plus or minus sizeDelta / 2, with the
		/// screen's centre as the canvas's origin) holds the pointer, topmost (drawn last) first.
		/// </summary>
		public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
		{
			Vector3 origin = transform.position - new Vector3(Screen.width / 2f, Screen.height / 2f);
			IEnumerable<Graphic> hits = GetComponentsInChildren<Graphic>().Where(g => g.enabled).Where(g =>
			{
				Vector3 p = g.transform.position - origin;
				Vector2 half = g.rectTransform.sizeDelta / 2;
				return Math.Abs(eventData.position.x - p.x) <= half.x && Math.Abs(eventData.position.y - p.y) <= half.y;
			});
			resultAppendList.AddRange(hits.Reverse().Select(g => new RaycastResult { gameObject = g.gameObject }));
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public class SceneManager
	{
		/// <summary>Loads at the end of the frame.</summary>
		public static void LoadScene(string sceneName) { Host.pendingScene = sceneName; }
		public static Scene GetActiveScene() => new Scene { name = Host.activeScene };
	}
}

namespace TMPro
{
	public class TextMeshProUGUI : UnityEngine.UI.Graphic
	{
		public string text;
	}
}
