/*
 * A ScriptableObject with one editable string field, which starts empty.
 */
using UnityEngine;
using BrabeRa.SOCollection;

namespace BrabeRa.SOCollection.Examples
{
	public class TestSO : ScriptableObject
	{
		public string editMe = string.Empty;
	}
}
