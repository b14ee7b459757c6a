using UnityEngine;
using System.Collections;

namespace BrabeRa.CC
{
	/// <summary>
	/// Class of CocoCore that defines a node for the Behaviour Tree.
	/// </summary>
	public abstract class CCNode : MonoBehaviour
	{
		/// <summary>
		/// Running and Paused keep NodeCoroutine looping; Success, Failure, Inactive and Queued all
		/// end it.
		/// </summary>
		public enum Status {Inactive, Queued, Running, Paused, Success, Failure}
		public Status status;

		/// <summary>
		/// Function that's called during Node execution.
		/// </summary>
		/// <returns>An IEnumerator object.</returns>
		protected abstract IEnumerator NodeUpdate ();

		/// <summary>
		/// Coroutine used to enter, update, and exit the node.
		/// </summary>
		/// <returns>Yeild return value</returns>
		public virtual IEnumerator NodeCoroutine () {
			//  Set status to Running
			status = Status.Running;
			// Called once per run, before the first NodeUpdate, so subclasses can reset per-run
			// state here.
			NodeBegin ();

			// While running or paused, continue to run the node's update function.
			//  Yield between iterations.
			while (status == Status.Running || status == Status.Paused) {
				// NodeUpdate is restarted from the top on each pass; one that never calls Exit
				// loops forever, one pass per yielded frame at minimum.
				yield return NodeUpdate ();
			}

			NodeEnd ();
		}

		/// <summary>
		/// Virutal method. Function that's called right before entering NodeUpdate().
		/// </summary>
		protected virtual void NodeBegin () {}

		/// <summary>
		/// Virtual method. Function that's called right after exiting NodeUpdate().
		/// </summary>
		protected virtual void NodeEnd () {}

		/// <summary>
		/// Virtual method. Call to exit the node.
		/// </summary>
		/// <param name="status">Defines if node succeeded or failed.</param>
		protected virtual void Exit (Status status = Status.Success) {

			//  If the status passed is running or paused, give a warning and don't break the loop.
			if (status == Status.Running || status == Status.Paused) {
                Debug.LogWarning("Node won't exit if status is running or paused.");
				
			}
			// The status is assigned even after the warning, so passing Running or Paused keeps
			// the node looping.
			this.status = status;
		}


		/// <summary>
		/// Coroutine function to yield to another node. Preferred way of yeilding.
		/// </summary>
		/// <param name="node">Node to yield</param>
		/// <returns>Yeild return value</returns>
		protected IEnumerator YieldTo (CCNode node) {
			// Paused still satisfies the parent loop condition, so this node stays alive while the
			// child runs to completion inline.
			status = Status.Paused;
			yield return node.NodeCoroutine ();
			status = Status.Running;
			
		}

		/// <summary>
		/// Coroutine function to yield to another coroutine.
		/// </summary>
		/// <param name="coroutine">Coroutine to yield to.</param>
		/// <returns>Yeild return value</returns>
		protected IEnumerator YieldTo (IEnumerator coroutine) {
			//  Set status to Paused
			//  Wait for specified coroutine.
			//  Set status to Running.
			status = Status.Paused;
			// Runs the coroutine on this MonoBehaviour, so disabling or destroying this object
			// stops it too.
			yield return StartCoroutine(coroutine);
			status = Status.Running;
			//  Done.
		}

		/// <summary>
		/// Unlike YieldTo, this does not start the node; it only waits for a node already running
		/// elsewhere, and returns at once if that node is not Running or Paused.
		/// </summary>
		protected IEnumerator WaitFor (CCNode node) {
			status = Status.Paused;
			while (node.status == Status.Running || node.status == Status.Paused) {
				yield return null;
			}
			status = Status.Running;
		}
	}
}
