using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Examples.Game
{
	/// <summary>
	/// The game's start: loads the game's scene, then runs it on typed commands, one a line, until the
	/// input ends (README.md lists them).
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			if (args.Length > 0) GameScene.scriptPath = Path.GetFullPath(args[0]);
			GameScene.Load();
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0) continue;
				Console.WriteLine("> " + line);
				try { Run(words); }
				catch (Exception e) { Console.WriteLine("Error: " + (e.InnerException ?? e).Message); }
			}
		}

		static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

		static void Run(string[] words)
		{
			switch (words[0])
			{
				case "wait": Host.Run(Number(words[1])); break;
				case "key": Host.PressKey(Enum.Parse<KeyCode>(words[1])); break;
				case "button": Host.PressButton(words[1]); break;
				case "click": Click(words); break;
				case "call": Call(Find(words[1]), words[2], words.Skip(3).ToArray()); break;
				case "show": Show(); break;
				default: Console.WriteLine("Unknown command: " + words[0]); break;
			}
		}

		/// <summary>NAME is the first active object of that name, NAME#2 the second.</summary>
		static GameObject Find(string spec)
		{
			string[] parts = spec.Split('#');
			int n = parts.Length > 1 ? int.Parse(parts[1]) : 1;
			return Host.Objects.Where(g => g.name == parts[0] && g.activeInHierarchy).ElementAtOrDefault(n - 1)
				?? throw new ArgumentException("no active object " + spec);
		}

		/// <summary>click NAME [right] [X Y]: without X Y, the pointer is on the object's own screen point.</summary>
		static void Click(string[] words)
		{
			GameObject target = Find(words[1]);
			bool right = words.Length > 2 && words[2] == "right";
			int at = right ? 3 : 2;
			Vector3 p = target.transform.position;
			Vector2 position = words.Length > at + 1 ? new Vector2(Number(words[at]), Number(words[at + 1]))
				: new Vector2(Screen.width / 2 + p.x, Screen.height / 2 + p.y);
			Host.Click(target, right ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left, position);
		}

		/// <summary>Calls a public method of a component on the object, the overload chosen by the count of arguments.</summary>
		static void Call(GameObject target, string method, string[] args)
		{
			foreach (MonoBehaviour component in target.GetComponents<MonoBehaviour>())
			{
				MethodInfo m = component.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
				if (m == null) continue;
				ParameterInfo[] parameters = m.GetParameters();
				m.Invoke(component, parameters.Select((p, i) => TypeDescriptor.GetConverter(p.ParameterType).ConvertFromInvariantString(args[i])).ToArray());
				return;
			}
			throw new ArgumentException("no method " + method + " with " + args.Length + " arguments on " + target.name);
		}

		/// <summary>Prints the screen: texts, sliders, images, canvas groups, audio sources, and the units' places on the map.</summary>
		static void Show()
		{
			Vector3 map = GameObject.Find("Map").transform.position;
			foreach (GameObject g in Host.Objects.Where(g => g.activeInHierarchy))
			{
				foreach (Behaviour c in g.GetComponents<Behaviour>().Where(c => c.enabled))
				{
					string shown = c switch
					{
						Text t => "\"" + t.text + "\"",
						TextMeshProUGUI t => "\"" + t.text + "\"",
						Slider s => s.value.ToString("0.#", CultureInfo.InvariantCulture) + " / " + s.maxValue,
						Image i => "image " + (i.sprite ? i.sprite.name : "blank") + ", alpha " + i.color.a.ToString("0.##", CultureInfo.InvariantCulture),
						CanvasGroup cg => "alpha " + cg.alpha.ToString("0.##", CultureInfo.InvariantCulture),
						AudioSource a => "volume " + a.volume.ToString("0.##", CultureInfo.InvariantCulture),
						AllyMapEntity a => "unit at " + (Vector2)(g.transform.position - map) + ", health " + a.health,
						EnemyMapEntity e => "swarm at " + (Vector2)(g.transform.position - map) + ", health " + e.health,
						EnemyUnit _ => "swarm at " + (Vector2)(g.transform.position - map),
						_ => null
					};
					if (shown != null) Console.WriteLine("  " + g.name + ": " + shown);
				}
			}
		}
	}
}
