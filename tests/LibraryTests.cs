/*
 * Tests a behaviour tree, state machine, event and flag, and dialogue library under a Host that
 * loads scenes, advances time and frames, and presses keys. The constructor seeds Random, clears
 * the Counter run log and loads an empty scene, so each test starts alike. Helpers attach nodes to
 * new GameObjects. They start a node's coroutine and advance the host 0.1 seconds, or drive the
 * example tree frame by frame, with GameTests.Logged capturing log text. Counter records its runs
 * in one static list that every instance shares, so the constructor must clear it before each
 * test.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BrabeRa.CC;
using BrabeRa.CC.BehaviourTree;
using BrabeRa.CC.StateMachine;
using BrabeRa.CC.UtilityNodes;
using BrabeRa.Dialogue;
using BrabeRa.EventFlags;
using Examples.BehaviourTree;
using StandIn;
using UnityEngine;
using Xunit;
using static BrabeRa.CC.CCNode.Status;

namespace Tests
{
	/// <summary>A node that succeeds at once, or fails on its run number failOn, recording the order of runs.</summary>
	public class Counter : CCNode
	{
		/// <summary>
		/// Every Counter appends itself here on each run, so it gives the order across all counters
		/// in a test.
		/// </summary>
		public static readonly List<Counter> order = new List<Counter>();
		/// <summary>
		/// runs counts every NodeUpdate across restarts. With failOn left at 0 the counter never
		/// fails, because ++runs is at least 1. With failOn 7, runs 1 to 6 succeed and run 7 fails.
		/// </summary>
		public int runs, failOn;

		protected override IEnumerator NodeUpdate()
		{
			order.Add(this);
			// The pre-increment counts this run before the comparison, so failOn 1 fails the very
			// first run.
			Exit(++runs == failOn ? Failure : Success);
			yield break;
		}
	}

	/// <summary>A context for Interpreter: each call is written down.</summary>
	public class Calls
	{
		public readonly List<string> said = new List<string>();
		/// <summary>
		/// Interpreter tests check that omitted trailing arguments take these defaults, so "3 2.5
		/// none" comes from add[3].
		/// </summary>
		public void Add(int a, float b = 2.5f, string c = "none") { said.Add(a + " " + b + " " + c); }
	}

	/// <summary>The BrabeRa library, joined as examples/BehaviourTree joins it, on an empty scene otherwise.</summary>
	public class LibraryTests
	{
		public LibraryTests()
		{
			// A fixed seed makes the random sequence's shuffle the same on every test run, so the
			// not-equal order check is repeatable.
			UnityEngine.Random.InitState(7);
			Counter.order.Clear();
			Host.AddScene("Empty", () => { });
			Host.LoadScene("Empty");
		}

		/// <summary>
		/// The GameObject name is what Status looks up and what states print in their exit logs,
		/// such as "A exits".
		/// </summary>
		static T Node<T>(string name = "node") where T : Component => new GameObject(name).AddComponent<T>();

		static Counter[] Counters(int count) => Enumerable.Range(0, count).Select(_ => Node<Counter>()).ToArray();

		/// <summary>
		/// Starts the node's coroutine and advances 0.1 seconds before reading status. A node still
		/// waiting then reports Running, which the key-input test relies on.
		/// </summary>
		static CCNode.Status Run(CCNode node)
		{
			node.StartCoroutine(node.NodeCoroutine());
			Host.Run(0.1f);
			return node.status;
		}

		/// <summary>Loads the example tree and runs it as its program does, pressing Space when the tree waits for it.</summary>
		static string RunExampleTree()
		{
			return GameTests.Logged(() =>
			{
				Host.AddScene(ExampleTree.Name, ExampleTree.Build);
				Host.LoadScene(ExampleTree.Name);
				// The 100-frame cap ends the loop even if the root never succeeds, and the loop
				// stops as soon as it does.
				for (int frame = 0; frame < 100 && ExampleTree.root.status != Success; frame++)
				{
					// A press is sent only while waitForSpace is running. Otherwise a plain frame
					// advances the tree.
					if (ExampleTree.waitForSpace.status == Running) Host.PressKey(KeyCode.Space);
					else Host.Frame();
				}
			});
		}

		/// <summary>
		/// Single throws unless exactly one tree node has the name.
		/// </summary>
		static CCNode.Status Status(string name) => ExampleTree.nodes.Single(n => n.name == name).status;

		static T Listener<T>(GameEvent gameEvent) where T : GameEventListenerBase
		{
			GameObject go = new GameObject("listener");
			// The object stays inactive while the listener is added, so Event is already set when
			// activation enables the component.
			go.SetActive(false);
			T listener = go.AddComponent<T>();
			listener.Event = gameEvent;
			go.SetActive(true);
			return listener;
		}

		[Fact]
		public void TheExampleTreeRunsTwiceToSuccess()
		{
			string log = RunExampleTree();
			Assert.Equal(Success, ExampleTree.root.status);
			// Splitting on the phrase gives one more piece than it has occurrences, so 2 means the
			// listener answered twice.
			Assert.Equal(2, log.Split("Listener answers ping").Length - 1);
			Assert.Equal(new[] { Success, Success, Failure, Success, Success },
				new[] { "Sequence", "Selector", "Inverter", "Succeeder", "RandomSequence" }.Select(Status));
		}

		[Fact]
		public void RepeaterCountsItsRunsAndStopsOnFailure()
		{
			CCRepeater repeater = Node<CCRepeater>();
			Counter child = Counters(1)[0];
			repeater.childNode = child;
			repeater.repeaterType = CCRepeater.RepeaterType.NumberOfTimes;
			repeater.repeatTimes = 3;
			// Three repeats give three child runs. Setting repeatTimes to 0 below still runs the
			// child once, taking runs to 4.
			Assert.Equal(Success, Run(repeater));
			Assert.Equal(3, child.runs);
			repeater.repeatTimes = 0;
			Run(repeater);
			Assert.Equal(4, child.runs);
			child.failOn = 7;
			repeater.repeaterType = CCRepeater.RepeaterType.UntilFailure;
			// UntilFailure keeps going through runs 5 and 6 and stops when run 7 fails, reporting
			// Failure.
			Assert.Equal(Failure, Run(repeater));
			Assert.Equal(7, child.runs);
		}

		[Fact]
		public void SelectorAndSequenceStopAtTheDecidingChildAndDecideEmptyLists()
		{
			Counter[] options = Counters(3);
			options[0].failOn = 1;
			CCSelector selector = Node<CCSelector>();
			selector.childNodes.AddRange(options);
			Assert.Equal(Success, Run(selector));
			// Option 0 fails on its first run and option 1 succeeds, so option 2 never runs.
			Assert.Equal(new[] { 1, 1, 0 }, options.Select(c => c.runs));
			Counter[] steps = Counters(3);
			steps[1].failOn = 1;
			CCSequence sequence = Node<CCSequence>();
			sequence.childNodes.AddRange(steps);
			Assert.Equal(Failure, Run(sequence));
			// Step 1 fails on its first run, so step 2 never runs and the sequence fails.
			Assert.Equal(new[] { 1, 1, 0 }, steps.Select(c => c.runs));
			// With no children, a selector fails and a sequence succeeds.
			Assert.Equal((Failure, Success), (Run(Node<CCSelector>()), Run(Node<CCSequence>())));
		}

		[Fact]
		public void ARandomSequenceRunsEveryChildInAShuffledOrder()
		{
			Counter[] children = Counters(6);
			CCSequence sequence = Node<CCSequence>();
			sequence.sequenceOrder = CCSequence.SequenceOrder.Random;
			sequence.childNodes.AddRange(children);
			Assert.Equal(Success, Run(sequence));
			// Sorting both lists by hash code compares them as sets, showing each child ran
			// exactly once.
			Assert.Equal(children.OrderBy(c => c.GetHashCode()), Counter.order.OrderBy(c => c.GetHashCode()));
			Assert.NotEqual(children, Counter.order);
			// The shuffle leaves childNodes in its original order.
			Assert.Equal(children, sequence.childNodes);
		}

		[Fact]
		public void UtilityNodesWaitSetTestRaiseAndMeasure()
		{
			RunExampleTree();
			Assert.True(ExampleTree.flag.Value);
			Assert.Equal(new[] { Success, Success, Success, Failure, Success, Success },
				new[] { "WaitForSpace", "TestFlag", "Near", "FarAway", "DisplayText", "WaitForMachine" }.Select(Status));
			Assert.Empty(ExampleTree.machine.stateStack);
			CCNodeWaitForKeyInput key = Node<CCNodeWaitForKeyInput>();
			key.keyCode = KeyCode.Return;
			// With Return as the key, Space leaves the node Running and only Return completes it.
			Run(key);
			Host.PressKey(KeyCode.Space);
			Assert.Equal(Running, key.status);
			Host.PressKey(KeyCode.Return);
			Assert.Equal(Success, key.status);
			CCNodeTestProximity atThreshold = Node<CCNodeTestProximity>();
			atThreshold.object1 = atThreshold.transform;
			atThreshold.object2 = new GameObject("target").transform;
			// The node's own object sits at the origin, and the target at (3, 4) is exactly 5
			// away. Success at distance 5 shows the threshold includes equality.
			atThreshold.object2.position = new Vector3(3, 4);
			atThreshold.distance = 5;
			Assert.Equal(Success, Run(atThreshold));
		}

		[Fact]
		public void TheStateMachineRunsItsStatesUntilTheStackIsEmpty()
		{
			Host.AddScene(ExampleTree.Name, ExampleTree.Build);
			Host.LoadScene(ExampleTree.Name);
			string log = GameTests.Logged(() =>
			{
				ExampleTree.machine.StartFSM();
				Host.Run(0.2f);
			});
			// SecondState exits before FirstState, so the state pushed last runs first.
			Assert.Contains("FirstState stacks SecondState\nSecondState exits\nFirstState exits\n", log);
			Assert.Equal(Success, ExampleTree.machine.status);
			Assert.Empty(ExampleTree.machine.stateStack);
		}

		[Fact]
		public void TheStateStackRunsTopFirstAndRemovesTheLastOccurrence()
		{
			CCStateMachine machine = Node<CCStateMachine>();
			machine.startOnLoad = false;
			WaitingState a = Node<WaitingState>("A"), b = Node<WaitingState>("B");
			// Starting with an empty stack logs "no states" instead of running.
			Assert.Contains("no states", GameTests.Logged(() => machine.StartFSM()));
			machine.PushState(a);
			machine.PushState(b);
			machine.PushState(a);
			// Pushing null leaves the stack unchanged.
			machine.PushState(null);
			Assert.Equal(new CCState[] { a, b, a }, machine.stateStack);
			// From {a, b, a} only the last a is removed, leaving {a, b} with b on top.
			machine.RemoveState(a);
			Assert.Equal(new CCState[] { a, b }, machine.stateStack);
			Assert.Equal(b, machine.PeekState());
			string log = GameTests.Logged(() =>
			{
				machine.StartFSM();
				// The second StartFSM logs "already running", and the states still exit only once
				// each.
				machine.StartFSM();
				Host.Run(0.2f);
			});
			Assert.Contains("already running", log);
			Assert.Contains("B exits\nA exits\n", log);
			Assert.Empty(machine.stateStack);
		}

		[Fact]
		public void EventsReachEnabledListenersAndFlagsAnswerTrueOrFalse()
		{
			GameEvent ping = ScriptableObject.CreateInstance<GameEvent>();
			int answered = 0;
			Listener<GameEventListener>(ping).Response.AddListener(() => answered++);
			GameEventListener off = Listener<GameEventListener>(ping);
			off.Response.AddListener(() => answered += 100);
			off.enabled = false;
			ping.Raise();
			// The disabled listener adds nothing, so answered is 1, not 101.
			Assert.Equal(1, answered);
			Flag known = ScriptableObject.CreateInstance<Flag>();
			known.name = "known";
			string said = "";
			FlagEventListener listener = Listener<FlagEventListener>(known);
			listener.FlagBecomesTrue.AddListener(() => said += "T");
			listener.FlagBecomesFalse.AddListener(() => said += "F");
			known.Value = true;
			known.Value = false;
			FlagCollection flags = ScriptableObject.CreateInstance<FlagCollection>();
			flags.collection.Add(known);
			flags.SetFlag("known", true);
			// Setting the flag true then false gives "TF". SetFlag on the known name through the
			// collection adds the final "T".
			Assert.Equal("TFT", said);
			Assert.False(flags.GetFlag("missing"));
			flags.SetFlag("missing", true);
			Assert.True(flags.GetFlag("missing"));
			// Unknown names are stored apart from the collection, which still holds only known.
			Assert.Equal(new[] { known }, flags.collection);
		}

		[Fact]
		public void CollectionsFindByNameAndTheScriptReaderBuildsItsSets()
		{
			CharacterCollection characters = ScriptableObject.CreateInstance<CharacterCollection>();
			CharacterID ann = ScriptableObject.CreateInstance<CharacterID>(), bob = ScriptableObject.CreateInstance<CharacterID>();
			(ann.name, bob.name) = ("ann", "bob");
			characters.collection.Add(ann);
			Assert.Equal((ann, null), (characters.GetObject("ann"), characters.GetObject("bob")));
			characters.runtimeCollection.Add(bob);
			// GetObject finds bob in runtimeCollection, and the next line shows collection itself
			// is unchanged.
			Assert.Equal(bob, characters.GetObject("bob"));
			Assert.Equal(new[] { ann }, characters.collection);

			string path = Path.GetTempFileName();
			// The file is tab-separated with a header row. "there" has an empty setID and
			// continues set a, and "Bye" starts set b.
			File.WriteAllLines(path, new[] { "text\tsetID\tsceneID\tcharacter\tactions", "Hi\ta\ts\tann\tflag[x]", "there\t\t\t", "Bye\tb\ts\tbob\t" });
			DialogueManager manager = ScriptableObject.CreateInstance<DialogueManager>();
			manager.path = path;
			manager.ReadScript();
			// The file is deleted right after ReadScript, so every check below reads from what was
			// loaded into memory.
			File.Delete(path);
			Assert.Equal(new[] { "Hi", "there", "Bye" }, manager.script.lines.Select(l => l.text));
			DialogueID a = manager.GetObject("s-a"), b = a.GetSet("b");
			Assert.Equal(("s-b", "s", "b", manager), (b.uniqueID, b.sceneID, b.setID, b.dialogueManager));
			Assert.Equal((0, 1, 2, 2), (a.firstLine, a.lastLine, b.firstLine, b.lastLine));
			Assert.Equal(new[] { "Hi", "there" }, a.lines.Select(l => l.text));
			// The continuation line has empty character and actions fields and lineID 0.
			Assert.Equal(("flag[x]", "", "", 0), (a.lines[0].actions, a.lines[1].character, a.lines[1].actions, a.lines[1].lineID));
		}

		[Fact]
		public void InterpreterConvertsArgumentsFillsDefaultsAndStopsAtAnUnknownCommand()
		{
			Calls calls = new Calls();
			// Arguments are split on "|" and trimmed before conversion. The extra fourth argument
			// is dropped, and the bare trailing "add" adds no call.
			Interpreter.Run(calls, " add[3] add[ 4 | 1.5 | yes | extra ]add");
			Assert.Equal(new[] { "3 2.5 none", "4 1.5 yes" }, calls.said);
			string log = GameTests.Logged(() => Interpreter.Run(calls, "add[1]ADD[2]add[3]"));
			// The unknown ADD stops the script, so add[3] never runs and "1 2.5 none" is the last
			// call.
			Assert.Contains("Warning: ADD expression method not defined!", log);
			Assert.Equal("1 2.5 none", calls.said.Last());
			Interpreter.Run(calls, "   ");
			// A whitespace-only script adds nothing: two calls from the first script plus one from
			// the second make 3.
			Assert.Equal(3, calls.said.Count);
		}

		[Fact]
		public void RepliesTakeTheirLinesOffTheQueue()
		{
			List<DialogueLine> queue = new[] { "a", "b", "c" }.Select(t => new DialogueLine { text = t }).ToList();
			DialogueDisplayInfo.ReplyOptions options = new DialogueDisplayInfo.ReplyOptions(queue, 2);
			// Asking for 2 replies takes "a" and "b" off the front of the queue and leaves only
			// "c".
			Assert.Equal(new[] { "a", "b" }, options.replies.Select(r => r.line.text));
			Assert.Equal("c", queue.Single().text);
			options.replies[1].SetAsSelection();
			Assert.Equal((true, "b"), (options.hasReply, options.selectedReply.text));
			// Asking for 5 when one line remains yields a single reply and empties the queue.
			Assert.Single(new DialogueDisplayInfo.ReplyOptions(queue, 5).replies);
			Assert.Empty(queue);
		}

		[Fact]
		public void CharactersEmoteAnimateAndSpawn()
		{
			CharacterID character = ScriptableObject.CreateInstance<CharacterID>();
			Sprite[] portraits = Enumerable.Range(0, 4).Select(_ => new Sprite()).ToArray();
			character.portraits.AddRange(portraits);
			character.Emote("anger");
			Assert.Same(portraits[2], character.GetPortrait());
			// Emote names are case-sensitive: "Anger" is not found, is logged, and leaves the
			// portrait set by "anger".
			Assert.Contains("Emote: Anger not found", GameTests.Logged(() => character.Emote("Anger")));
			Assert.Same(portraits[2], character.GetPortrait());
			character.portraits.RemoveRange(1, 3);
			// With one portrait left, the index 2 chosen by "anger" no longer exists, and
			// GetPortrait returns null.
			Assert.Null(character.GetPortrait());
			// Without an animator the trigger does nothing. Once one is assigned, the call sets
			// the "wave" bool.
			character.TriggerAnimation("wave");
			character.animator = Node<Animator>();
			character.TriggerAnimation("wave");
			Assert.True(character.animator.GetBool("wave"));
			character.characterPrefab = new GameObject("Pilot");
			Transform spot = new GameObject("Spot").transform;
			spot.position = new Vector3(5, 6);
			GameObject pilot = character.SpawnCharacter(spot);
			// The spawned clone takes the prefab's name with "(Clone)" and the spot's position.
			Assert.Equal(("Pilot(Clone)", spot.position), (pilot.name, pilot.transform.position));
			TestCharacter tester = ScriptableObject.CreateInstance<TestCharacter>();
			tester.AddFloat(5);
			tester.AddFloat(-2);
			// Adding 5 and then -2 gives hp 3.
			Assert.Equal(3, tester.hp);
		}
	}
}
