/*
 * Build creates each node as a component on its own new GameObject through Node, which records it
 * in nodes, then wires children from the root down and keeps in static fields the nodes that
 * Program watches. It also makes a flag and a game event whose listener logs the event's name.
 * Build must run before any static field is read, and each run replaces them all with new objects.
 */
using System.Collections.Generic;
using BrabeRa.CC;
using BrabeRa.CC.BehaviourTree;
using BrabeRa.CC.StateMachine;
using BrabeRa.CC.UtilityNodes;
using BrabeRa.EventFlags;
using StandIn;
using UnityEngine;

namespace Examples.BehaviourTree
{
	/// <summary>
	/// A tree that uses each node class: a repeater (twice) over a sequence that waits for Space, sets
	/// and tests a flag, raises an event, tests a distance, displays text, runs a selector, a sequence
	/// in random order, and a state machine of two states.
	/// </summary>
	public static class ExampleTree
	{
		public const string Name = "BehaviourTree";

		public static CCRepeater root;
		public static CCNodeWaitForKeyInput waitForSpace;
		public static CCStateMachine machine;
		public static Flag flag;
		public static GameEvent gameEvent;
		public static List<CCNode> nodes;

		/// <summary>
		/// Each node gets its own GameObject named after it; adding it to nodes is what lets
		/// Program watch its status, and the call throws while nodes is still null.
		/// </summary>
		static T Node<T>(string name) where T : CCNode
		{
			T node = new GameObject(name).AddComponent<T>();
			nodes.Add(node);
			return node;
		}

		/// <summary>
		/// The test measures from the node's own object to a new target object at (x, y); if the
		/// node's object stays at the origin, Near's target at (3, 4) is 5 away, within 6, and
		/// FarAway's at (30, 40) is 50 away.
		/// </summary>
		static CCNodeTestProximity Proximity(string name, float x, float y, float distance)
		{
			CCNodeTestProximity node = Node<CCNodeTestProximity>(name);
			node.object1 = node.transform;
			node.object2 = new GameObject(name + "Target").transform;
			node.object2.position = new Vector3(x, y);
			node.distance = distance;
			return node;
		}

		public static void Build()
		{
			// The list must exist before the first Node call below, since Node adds to it.
			nodes = new List<CCNode>();
			flag = ScriptableObject.CreateInstance<Flag>();
			flag.name = "ready";
			gameEvent = ScriptableObject.CreateInstance<GameEvent>();
			gameEvent.name = "ping";
			GameEventListener listener = new GameObject("Listener").AddComponent<GameEventListener>();
			listener.Event = gameEvent;
			listener.Response.AddPersistentListener(() => Debug.Log("Listener answers " + gameEvent.name));

			root = Node<CCRepeater>("Repeater");
			root.startOnLoad = true;
			root.repeaterType = CCRepeater.RepeaterType.NumberOfTimes;
			root.repeatTimes = 2;
			CCSequence sequence = Node<CCSequence>("Sequence");
			root.childNode = sequence;

			waitForSpace = Node<CCNodeWaitForKeyInput>("WaitForSpace");
			waitForSpace.keyCode = KeyCode.Space;
			CCNodeSetFlag setFlag = Node<CCNodeSetFlag>("SetFlag");
			setFlag.flag = flag;
			setFlag.setValue = true;
			CCNodeTestFlag testFlag = Node<CCNodeTestFlag>("TestFlag");
			testFlag.flag = flag;
			CCNodeRaiseGameEvent raise = Node<CCNodeRaiseGameEvent>("RaiseEvent");
			raise.gameEvent = gameEvent;

			CCSelector selector = Node<CCSelector>("Selector");
			CCInverter inverter = Node<CCInverter>("Inverter");
			CCNodeTestFlag flagIsSet = Node<CCNodeTestFlag>("FlagIsSet");
			flagIsSet.flag = flag;
			inverter.childNode = flagIsSet;
			CCSucceeder succeeder = Node<CCSucceeder>("Succeeder");
			succeeder.childNode = Proximity("FarAway", 30, 40, 6);
			selector.childNodes.AddRange(new CCNode[] { inverter, succeeder });

			CCSequence shuffled = Node<CCSequence>("RandomSequence");
			shuffled.sequenceOrder = CCSequence.SequenceOrder.Random;
			shuffled.childNodes.AddRange(new CCNode[] { Node<CCNodeDisplayText>("TextA"), Node<CCNodeDisplayText>("TextB") });

			machine = Node<CCStateMachine>("StateMachine");
			// Unlike the root, the machine is not set to start on load; it is handed to the
			// WaitForMachine node below.
			machine.startOnLoad = false;
			StackingState first = Node<StackingState>("FirstState");
			// StackingState stacks this second state on its first run and exits when it runs again
			// after it.
			first.next = Node<WaitingState>("SecondState");
			machine.initialState = first;
			CCNodeWaitForStateMachine waitForMachine = Node<CCNodeWaitForStateMachine>("WaitForMachine");
			waitForMachine.stateMachine = machine;

			// waitForSpace is the first child here and is also the node Program watches to decide
			// when to press Space.
			sequence.childNodes.AddRange(new CCNode[] { waitForSpace, setFlag, testFlag, raise, Proximity("Near", 3, 4, 6),
				Node<CCNodeDisplayText>("DisplayText"), selector, shuffled, waitForMachine });
		}
	}
}
