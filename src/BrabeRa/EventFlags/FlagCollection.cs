/*
 * Flag assets looked up by name. GetFlag treats a missing flag as false. SetFlag creates a runtime
 * flag when no flag of that name exists.
 */
using UnityEngine;
using BrabeRa.SOCollection;
using BrabeRa.EventFlags;


namespace BrabeRa.EventFlags
{
	[CreateAssetMenu()]
	public class FlagCollection : SOCollector<Flag>
	{
		public bool GetFlag(string name)
		{
			Flag f = GetObject(name);
			return f != null ? f : false;
		}

		public void SetFlag(string name, bool value)
		{
			// The search uses asset names in runtimeCollection. A created flag is named before its
			// Value is set.
			Flag f = runtimeCollection.Find(F => F.name == name);
			if(f == null)
			{
				f = ScriptableObject.CreateInstance<Flag>();
				runtimeCollection.Add(f);
				f.name = name;
				f.Value = value;
			}
			else
			{
				f.Value = value;
			}
		}
	}
}
