/*
 * A ScriptableObject holding two SOCollection lists, a string that starts empty and an int that
 * starts at 5.
 */
using UnityEngine;
using BrabeRa.SOCollection;

namespace BrabeRa.SOCollection.Examples
{
	public class SOCollectionTest : ScriptableObject
	{
		public SOCollection inventory;
		public SOCollection characters;

		public string stuff = string.Empty;
		public int numbers = 5;
	}
}
