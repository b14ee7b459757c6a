/*
 * Typed form of SOCollection for a single ScriptableObject type. The implicit conversion hands
 * back the held list itself.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrabeRa.SOCollection{
	[System.Serializable]
	public class SOCollectionGeneric<T> : SOCollectionBase where T : ScriptableObject
	{
		public List<T> collection = new List<T>();

		public static implicit operator List<T>(SOCollectionGeneric<T> f)
		{
			return f.collection;
		}
	}
}
