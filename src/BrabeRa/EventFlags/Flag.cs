/*
 * A GameEvent that carries a bool. Setting Value stores it and raises the event. Each
 * deserialization resets the runtime value to the InitialValue set in the inspector.
 */
using UnityEngine;

namespace BrabeRa.EventFlags
{
	public class Flag : GameEvent, ISerializationCallbackReceiver
	{
		[SerializeField]
		private bool InitialValue;

		private bool RuntimeValue;

		public bool Value
		{
			get { return RuntimeValue; }
			set
			{
				RuntimeValue = value;
				Raise();
			}
		}

		/// <summary>
		/// Reads the runtime value without raising the event.
		/// </summary>
		public static implicit operator bool(Flag f)
		{
			return f.RuntimeValue;
		}


		public void OnAfterDeserialize()
		{
			RuntimeValue = InitialValue;
		}

		public void OnBeforeSerialize()
		{
			
		}
	}
}
