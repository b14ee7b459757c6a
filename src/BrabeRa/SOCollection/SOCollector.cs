using System.Collections.Generic;
using UnityEngine;

namespace BrabeRa.SOCollection{
	/// <summary>
	/// Asset holding a list of ScriptableObjects found by name.
	/// </summary>
	public abstract class SOCollector<T> : ScriptableObject where T : ScriptableObject
	{
		public List<T> collection = new List<T>();

		private List<T> runtimeList;

		/// <summary>
		/// A copy of collection taken on first use, so that what play adds stays out of the asset.
		/// </summary>
		public List<T> runtimeCollection
		{
			get
			{
				if(runtimeList == null)
				{
					runtimeList = new List<T>(collection);
				}
				return runtimeList;
			}
		}

		/// <summary>
		/// Returns the runtime entry of that name, or null.
		/// </summary>
		public T GetObject(string name)
		{
			return runtimeCollection.Find(F => F.name == name);
		}
	}
}
