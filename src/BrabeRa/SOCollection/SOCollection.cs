/*
 * A serializable list of ScriptableObjects. Its implicit conversion returns that same list
 * instance, so changes made through the result change the collection.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BrabeRa.SOCollection{
	[System.Serializable]
	public class SOCollection
	{
		public List<ScriptableObject> collection = new List<ScriptableObject>();


		public static implicit operator List<ScriptableObject>(SOCollection f)
		{
			return f.collection;
		}

		/// <summary>
		/// A private membership test that also logs a message on every call.
		/// </summary>
		bool Check(ScriptableObject obj)
		{
			Debug.Log("Test");
			return collection.Contains(obj);
		}
	}
}
