/*
 * Main registers Build under the tree's name, loads that scene, and snapshots each node's status
 * and the flag's value after loading. It then steps up to 100 frames, pressing Space through
 * Host.PressKey instead of Host.Frame when due, logs every status and flag change, and stops once
 * the root reports Success or Failure.
 */
using System.Collections.Generic;
using System.Linq;
using BrabeRa.CC;
using StandIn;
using UnityEngine;

namespace Examples.BehaviourTree
{
	/// <summary>
	/// Runs the example tree frame by frame, pressing Space when the tree waits for it, and prints each
	/// node's status changes and the flag's value.
	/// </summary>
	public static class Program
	{
		public static void Main()
		{
			Host.AddScene(ExampleTree.Name, ExampleTree.Build);
			Host.LoadScene(ExampleTree.Name);
			Dictionary<CCNode, CCNode.Status> shown = ExampleTree.nodes.ToDictionary(n => n, n => n.status);
			bool flagValue = ExampleTree.flag.Value;
			int waited = 0;
			for (int frame = 1; frame <= 100; frame++)
			{
				// The && skips the count unless the node is Running, so the press falls on the
				// third running frame since the last press; running on frames 4, 5 and 6 gives
				// Space on frame 6.
				bool press = ExampleTree.waitForSpace.status == CCNode.Status.Running && ++waited == 3;
				if (press)
				{
					waited = 0;
					Debug.Log("frame " + frame + ": Space");
					Host.PressKey(KeyCode.Space);
				}
				else
				{
					Host.Frame();
				}
				foreach (CCNode node in ExampleTree.nodes.Where(n => shown[n] != n.status))
				{
					Debug.Log("frame " + frame + ": " + node.name + " " + shown[node] + " -> " + node.status);
					shown[node] = node.status;
				}
				if (flagValue != ExampleTree.flag.Value)
				{
					flagValue = ExampleTree.flag.Value;
					Debug.Log("frame " + frame + ": flag " + ExampleTree.flag.name + " = " + flagValue);
				}
				if (ExampleTree.root.status == CCNode.Status.Success || ExampleTree.root.status == CCNode.Status.Failure) break;
			}
			Debug.Log("Tree ended: " + ExampleTree.root.status + "; state stack: " + ExampleTree.machine.stateStack.Count + " states");
		}
	}
}
