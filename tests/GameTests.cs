using System;
using System.IO;
using System.Linq;
using BrabeRa.Dialogue;
using Examples.Game;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>Each test starts on the game's scene, loaded as examples/Game loads it.</summary>
	public class GameTests
	{
		public GameTests()
		{
			// A fixed seed makes random dialogue order and combat rolls repeat from run to run.
			// The shuffle and combat asserts depend on it.
			UnityEngine.Random.InitState(7);
			GameScene.Load();
		}

		/// <summary>
		/// These are looked up again on every access because key T and GameScene.Load replace the
		/// scene objects, and a cached reference would point at a destroyed one.
		/// </summary>
		static GameController Game => GameObject.Find("GameController").GetComponent<GameController>();
		static DialogueProcessorLD41 Processor => GameObject.Find("Dialogue").GetComponent<DialogueProcessorLD41>();
		/// <summary>
		/// Only active objects match, so a null result means the object is hidden or gone. The Null
		/// asserts rely on this.
		/// </summary>
		static GameObject Find(string name) => Host.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		/// <summary>
		/// Legacy Text is tried first, then TextMeshPro. An object with neither throws.
		/// </summary>
		static string Text(string name) => Find(name).GetComponent<Text>()?.text ?? Find(name).GetComponent<TextMeshProUGUI>().text;

		internal static string Logged(Action action)
		{
			// Console.Out is restored in finally, so a failing action cannot leave later tests
			// writing into this log.
			TextWriter console = Console.Out;
			StringWriter log = new StringWriter();
			Console.SetOut(log);
			try { action(); }
			finally { Console.SetOut(console); }
			// Carriage returns are dropped so the asserts can match on "\n" alone.
			return log.ToString().Replace("\r", "");
		}

		static void Click(GameObject target, bool right = false, Vector2? at = null)
		{
			// The default point offsets the world position from the screen centre. On a 1920 by
			// 1080 screen, position (10, -20) clicks at (970, 520).
			Vector3 p = target.transform.position;
			Host.Click(target, right ? PointerEventData.InputButton.Right : PointerEventData.InputButton.Left, at ?? new Vector2(Screen.width / 2 + p.x, Screen.height / 2 + p.y));
		}

		static void Next()
		{
			Host.PressButton("Jump");
			// 0.6 s gives the next line time to appear before the test reads it.
			Host.Run(0.6f);
		}

		/// <summary>Plays the intro to its end, taking the first reply; its plan sends out the first swarm.</summary>
		static void FinishIntro()
		{
			while (Find("DialogueBox") != null)
			{
				// Reply buttons are picked by clicking the first one. Any other line is advanced
				// with Jump.
				if (Find("ReplyButton(Clone)") is GameObject reply) Click(reply);
				else Host.PressButton("Jump");
				Host.Run(0.6f);
			}
		}

		static AllyMapEntity Gunner()
		{
			Game.SpawnSquadGun();
			// One frame lets the spawned clone appear in Host.Objects. Last takes the newest
			// gunner when there are several.
			Host.Frame();
			return Host.Objects.Last(g => g.name == "Gunner(Clone)").GetComponent<AllyMapEntity>();
		}

		[Fact]
		public void StartShowsFullBasesTheLowMusicAndTheIntro()
		{
			Assert.Equal(("500 / 500", "500 / 500"), (Text("CitadelHealthText"), Text("SpaceportHealthText")));
			Assert.Equal((500f, 500f), (Game.citadelHealthBar.value, Game.spaceportHealthBar.value));
			AudioController audio = Game.audioController;
			Assert.Equal((1f, 0f, 0f), (audio.musicLow.volume, audio.musicMed.volume, audio.musicHigh.volume));
			Assert.Equal("The swarms are stirring at the old spaceport.", Text("DialogueText"));
		}

		[Fact]
		public void LinesShowSpeakerAndTextFireCharacterEventsAndTheBoxHidesAtTheEnd()
		{
			Image commander = Find("CommanderPortrait").GetComponent<Image>();
			Assert.Equal("Commander Hale", Text("SpeakerName"));
			Assert.True(commander.enabled);
			Host.Run(1);
			Host.PressButton("Jump");
			Host.Run(1.2f);
			Assert.Equal(("Scout Rix", "Scout reporting. The map is ready, Commander."), (Text("SpeakerName"), Text("DialogueText")));
			Assert.True(Find("ScoutPortrait").GetComponent<Image>().enabled);
			// The speaker who is not talking is dimmed to half alpha, checked to one decimal
			// place.
			Assert.Equal(0.5f, commander.color.a, 1);
			Processor.textDisplayer.EndWaiting();
			Host.Run(0.6f);
			Assert.Equal("What are your orders?", Text("DialogueText"));
			FinishIntro();
			Assert.Null(Find("DialogueBox"));
			Assert.False(commander.enabled);
		}

		[Fact]
		public void RepliesBecomeButtonsAndTheChosenOneRunsItsActions()
		{
			// Two advances reach the line that offers replies.
			Next();
			Next();
			GameObject[] buttons = Host.Objects.Where(g => g.name == "ReplyButton(Clone)").ToArray();
			Assert.Equal(new[] { "Show me the plan.", "Hold the Citadel." }, buttons.Select(b => b.GetComponentInChildren<Text>().text));
			Assert.All(buttons, b => Assert.Equal("ButtonPanel", b.transform.parent.name));
			Click(buttons[1]);
			Host.Run(0.6f);
			Assert.Equal("We hold, but not for long.", Text("DialogueText"));
			Assert.DoesNotContain(Host.Objects, g => g.name == "ReplyButton(Clone)");
		}

		[Fact]
		public void DialogueCommandsRunThroughTheInterpreter()
		{
			CharacterID scout = Processor.characterCollection.GetObject("scout");
			Next();
			Assert.True(scout.animator.GetBool("salute"));
			Assert.Equal("scout-happy", scout.GetPortrait().name);
			Next();
			Click(Find("ReplyButton(Clone)"));
			// 0.3 s falls in the gap between lines, when the box is empty. The next line shows by
			// 0.7 s.
			Host.Run(0.3f);
			Assert.True(Processor.flagCollection.GetFlag("briefed"));
			Assert.Equal("", Text("DialogueText"));
			Host.Run(0.4f);
			Assert.Equal("Train gunners at the Citadel and march them on the spaceport.", Text("DialogueText"));
			// if[flag|set] queues the set only when the flag is true.
			Interpreter.Run(Processor, "if[briefed|hold]");
			Assert.Equal("We hold, but not for long.", Processor.dialogueQueue[0].text);
			// An unknown command stops the rest of the string, so "two" is never logged.
			string log = Logged(() => Interpreter.Run(Processor, "debugMessage[one]unflag[briefed]bogus[]debugMessage[two]"));
			Assert.Contains("one\n", log);
			Assert.Contains("Warning: bogus expression method not defined!", log);
			Assert.DoesNotContain("\ntwo\n", log);
			Assert.False(Processor.flagCollection.GetFlag("briefed"));
			// goto[intro] queues the five intro lines again. random[] shuffles them, and under
			// seed 7 the first line moves.
			Interpreter.Run(Processor, "exit[commander]goto[intro]random[]");
			string[] intro = Processor.dialogueQueue.Select(l => l.text).ToArray();
			Assert.Equal(5, intro.Length);
			Assert.NotEqual("The swarms are stirring at the old spaceport.", intro[0]);
			Host.PressButton("Jump");
			Assert.False(Find("CommanderPortrait").GetComponent<Image>().enabled);
			// An unknown set name leaves the queue empty.
			Interpreter.Run(Processor, "goto[nowhere]");
			Assert.Empty(Processor.dialogueQueue);
		}

		[Fact]
		public void GameCommandsDriveTheMapThePauseTheBackgroundAndTheScore()
		{
			CanvasGroup map = Find("Map").GetComponent<CanvasGroup>();
			Assert.Equal(0, map.alpha);
			Next();
			Next();
			Assert.Equal(1, map.alpha);
			Assert.True(Game.paused);
			string log = Logged(() => Interpreter.Run(Processor, "closeMap[]pauseMap[false]background[wastes]adjustScore[42]"));
			Host.Run(1.1f);
			Interpreter.Run(Processor, "background[nowhere]");
			Assert.Null(Find("New Game Object"));
			Assert.Equal((0f, false), (map.alpha, Game.paused));
			Assert.Equal("wastes", Find("Background").GetComponent<Image>().sprite.name);
			Assert.Contains("42\n", log);
		}

		[Fact]
		public void TrainingSpawnsAUnitAfterTheCooldown()
		{
			FinishIntro();
			// The swarm is removed so no fight disturbs the training timers.
			UnityEngine.Object.Destroy(Find("Swarm(Clone)"));
			Click(Find("TrainButtonGun"));
			Assert.Null(Find("TrainButtonGun"));
			Assert.Null(Find("TrainGraphicGun"));
			// Halfway through the 10 s cooldown the slider reads 50.
			Host.Run(5);
			Assert.Equal(50, Game.trainSliderGun.value, 0);
			Host.Run(5.1f);
			AllyMapEntity gunner = Find("Gunner(Clone)").GetComponent<AllyMapEntity>();
			Assert.Equal(Game.allyBase.transform.position, gunner.transform.position);
			Assert.Equal(Game.panelUnitFrames, gunner.unitFrame.transform.parent.parent);
			Assert.NotNull(Find("TrainButtonGun"));
			Assert.True(Game.allySpawn.Value);
			Assert.Equal("A gunner squad is ready.", Text("DialogueText"));
			Click(Find("TrainButtonIncendiary"));
			Host.Run(20.1f);
			Assert.Equal("UnitFrameIncendiary(Clone)", Find("Incendiary(Clone)").GetComponent<AllyMapEntity>().unitFrame.transform.parent.name);
			// The four calls spend 200 minerals and 100 salvage between them.
			Game.Minerals = 250;
			Game.Salvage = 150;
			Game.TrainGunner();
			Game.TrainGunner();
			Game.TrainIncendiary();
			Game.TrainIncendiary();
			Assert.Equal((50, 50), (Game.Minerals, Game.Salvage));
		}

		[Fact]
		public void ClickingAUnitOrItsFrameSelectsIt()
		{
			Game.SpawnEnemy();
			AllyMapEntity gunner = Gunner();
			// A right click on a unit selects it and opens the map for picking a node.
			Click(gunner.gameObject, right: true);
			Assert.Equal((gunner.allyUnit, gunner.unitFrame), (Game.selectedUnit, Game.selectedUnitFrame));
			Assert.True(Game.selectingMapNode);
			Assert.NotNull(Find("CoordinatesOverlay"));
			Assert.NotNull(Find("TargetButton"));
			Game.ExitSelectionMode();
			// The selection is cleared so that the frame's UnitButton is what selects the unit
			// again.
			Game.selectedUnit = null;
			Click(Find("UnitButton"));
			Assert.Equal(gunner.allyUnit, Game.selectedUnit);
			Assert.NotNull(Find("TargetButton"));
		}

		[Fact]
		public void TheSelectedUnitMovesWhereThePlayerClicks()
		{
			Click(Find("Citadel"));
			Assert.Equal("You must select a unit to move", Game.errorMessage.text);
			Assert.NotNull(Find("ErrorPanel"));
			AllyMapEntity gunner = Gunner();
			Click(gunner.gameObject);
			// This screen point lands at local (-100, 50) on the map, and 6 s is enough to walk
			// there.
			Click(Find("CoordinatesOverlay"), at: new Vector2(860, 550));
			Assert.False(Game.selectingMapNode);
			Assert.Null(Find("CoordinatesOverlay"));
			Host.Run(6);
			Assert.Equal(new Vector3(-100, 50), gunner.transform.localPosition);
			Click(gunner.gameObject);
			// A left click on a node keeps node-picking open. The right click below confirms the
			// move.
			Click(Find("NorthPass"));
			Assert.True(Game.selectingMapNode);
			Click(Find("NorthPass"), right: true);
			Host.Run(3);
			Assert.Equal(Find("NorthPass").transform.localPosition, gunner.transform.localPosition);
			Game.SpawnEnemy();
			Host.Frame();
			Click(gunner.gameObject);
			Click(Find("TargetButton"));
			Assert.Equal(Find("Swarm(Clone)").transform, gunner.moveTarget.parent);
		}

		[Fact]
		public void ASwarmWalksToTheCitadelAndAttacksIt()
		{
			FinishIntro();
			// The node-bound swarm is hidden so that only the spawned swarm reaches the Citadel.
			Find("EnemyUnit").SetActive(false);
			EnemyMapEntity swarm = Find("Swarm(Clone)").GetComponent<EnemyMapEntity>();
			Host.Run(40);
			Assert.Equal(Game.allyBase, swarm.currentMapNode);
			Assert.Equal(new[] { swarm }, Game.baseAttackers);
			Assert.Equal(0.75f, Game.audioController.musicHigh.volume);
			Assert.NotEqual(Color.white, Find("BaseDangerImage").GetComponent<Image>().color);
			Assert.Equal("The Citadel is under attack", Game.warningMessage.text);
			int health = Game.CitadelHealth;
			Host.Run(2);
			Assert.Equal(health - swarm.strength, Game.CitadelHealth);
			// At 1 health the next hit drops the Citadel below zero, but the text shows 0.
			Game.CitadelHealth = 1;
			Host.Run(2);
			Assert.Equal("0 / 500", Text("CitadelHealthText"));
			Assert.Equal("The Citadel has fallen.", Text("DialogueText"));
		}

		[Fact]
		public void AlliesAndSwarmsFightWhenTheyTouch()
		{
			FinishIntro();
			Find("EnemyUnit").SetActive(false);
			Host.Run(40);
			EnemyMapEntity swarm = Game.baseAttackers.Single();
			Game.SpawnSquadGunCutscene(Game.allyBase.transform.localPosition);
			Host.Frame();
			AllyMapEntity cutsceneGunner = Find("CutsceneGunner(Clone)").GetComponent<AllyMapEntity>();
			// At 3 health the cutscene gunner dies in the first exchange while still wounding the
			// swarm.
			cutsceneGunner.health = 3;
			cutsceneGunner.MoveToEnemy(swarm);
			Host.Run(2);
			// Unity's boolean check is false once the object is destroyed.
			Assert.False(cutsceneGunner);
			Assert.Null(Find("UnitFrame(Clone)"));
			Assert.Empty(Game.allies);
			Assert.True(Game.deathFlag.Value);
			Assert.True(swarm.health < swarm.maxHealth);
			AllyMapEntity gunner = Gunner();
			gunner.MoveToEnemy(swarm);
			Host.Run(2);
			Assert.False(swarm);
			Assert.Empty(Game.enemies);
			Assert.True(Game.enemyDeathFlag.Value);
			Assert.Equal(Game.map.transform, gunner.moveTarget.parent);
			// 3.1 s covers the fade-out of the high music layer.
			Host.Run(3.1f);
			Assert.Equal(0f, Game.audioController.musicHigh.volume);
			Assert.Null(Find("BaseDangerImage"));
		}

		[Fact]
		public void AnAllyAtTheSpaceportAttacksIt()
		{
			AllyMapEntity gunner = Gunner();
			gunner.MoveToSelectedDestination(Game.enemyBase.GetComponent<RectTransform>().anchoredPosition);
			Host.Run(14);
			Assert.True(gunner.attackingBase);
			int spaceport = Game.SpaceportHealth, health = gunner.Health;
			Host.Run(2);
			// Each base-attack tick hurts both sides: the unit's strength against the spaceport,
			// and the spaceport's strength against the unit.
			Assert.Equal((spaceport - gunner.strength, health - Game.spaceportStrength), (Game.SpaceportHealth, gunner.Health));
			Game.SpaceportHealth = 5;
			Host.Run(2);
			Assert.True(Game.spaceportDefeated.Value);
		}

		[Fact]
		public void TheAssaultFlagSpawnsTwoCutsceneGunnersThenTheObjective()
		{
			Processor.flagCollection.SetFlag("assault", true);
			Host.Run(1.1f);
			GameObject[] gunners = Host.Objects.Where(g => g.name == "CutsceneGunner(Clone)").ToArray();
			Assert.Equal(new[] { new Vector2(130, 45), new Vector2(50, 100) }, gunners.Select(g => (Vector2)g.transform.localPosition));
			Assert.All(gunners, g => Assert.NotNull(g.GetComponent<CutsceneCharacter>()));
			Host.Run(5);
			Assert.StartsWith("Primary Objective", Game.warningMessage.text);
		}

		[Fact]
		public void MusicLayersFadeInAndOut()
		{
			AudioController audio = Game.audioController;
			audio.SetMusicMed();
			Host.Run(1.1f);
			// Medium fades in to 0.75 within about a second while high stays silent.
			Assert.Equal((0.75f, 0f), (audio.musicMed.volume, audio.musicHigh.volume));
			audio.SetMusicHigh();
			Host.Run(0.5f);
			Assert.Equal(0.75f, audio.musicMed.volume);
			Host.Run(0.6f);
			Assert.Equal((0.75f, 0.75f), (audio.musicMed.volume, audio.musicHigh.volume));
			audio.SetMusicLow();
			Host.Run(0.5f);
			// Halfway through the fade-out, high sits between 0.3 and 0.45.
			Assert.InRange(audio.musicHigh.volume, 0.3f, 0.45f);
			Host.Run(0.6f);
			Assert.Equal((1f, 0f, 0f), (audio.musicLow.volume, audio.musicMed.volume, audio.musicHigh.volume));
		}

		[Fact]
		public void PauseStopsMovementAndAttacks()
		{
			Game.SpawnEnemy();
			Host.Run(1);
			Transform swarm = Find("Swarm(Clone)").transform;
			Game.Pause();
			Vector3 at = swarm.localPosition;
			Host.Run(1);
			Assert.Equal(at, swarm.localPosition);
			Game.Unpause();
			Host.Run(1);
			Assert.NotEqual(at, swarm.localPosition);
			AllyMapEntity gunner = Gunner();
			// Pause(true) also holds base attacks. After Pause(false), one frame is enough for a
			// hit to land.
			Game.Pause(true);
			gunner.BeginBaseAttack();
			Host.Run(4);
			Assert.Equal(500, Game.SpaceportHealth);
			Game.Pause(false);
			Host.Frame();
			Assert.Equal(500 - gunner.strength, Game.SpaceportHealth);
		}

		[Fact]
		public void KeyTReloadsTheSceneAndDontDestroyObjectsOutliveIt()
		{
			GameController before = Game;
			AudioController audio = before.audioController;
			Game.CitadelHealth = 100;
			Host.PressKey(KeyCode.T);
			Host.Frame();
			Assert.False(before);
			// The audio controller survives the reload, and the new GameController refers to
			// another one.
			Assert.True(audio);
			Assert.NotEqual(audio, Game.audioController);
			Assert.Equal("500 / 500", Text("CitadelHealthText"));
		}

		[Fact]
		public void ALeftClickLogsTheGraphicsUnderThePointerTopmostFirst()
		{
			GameObject citadel = Find("Citadel");
			// Graphics are logged topmost first. Right clicks log nothing.
			Assert.Contains("Hit Citadel\nHit Map\nHit Background\n", Logged(() => Click(citadel)));
			Assert.DoesNotContain("Hit", Logged(() => Click(citadel, right: true)));
		}

		[Fact]
		public void TheNodeBoundSwarmSitsOnANodeWalksOnAndAttacks()
		{
			EnemyUnit unit = Find("EnemyUnit").GetComponent<EnemyUnit>();
			Assert.Equal(Find("NorthPass").transform, unit.transform.parent);
			Host.Run(60);
			Assert.True(unit.attackingBase);
			Assert.Equal(Game.allyBase, unit.currentMapNode);
			int health = Game.CitadelHealth;
			Host.Run(2);
			Assert.Equal(health - unit.strength, Game.CitadelHealth);
			// With no advance left at the Citadel, Move puts the unit on one of its neutral tiles
			// with zero local offset.
			unit.percentAdvance = 0;
			unit.Move();
			Assert.Contains(unit.currentMapNode, Game.allyBase.neutralTiles);
			Assert.Equal((unit.currentMapNode.transform, Vector3.zero), (unit.transform.parent, unit.transform.localPosition));
			// A fresh scene is loaded so the next check starts on an untouched unit.
			GameScene.Load();
			unit = Find("EnemyUnit").GetComponent<EnemyUnit>();
			unit.percentAdvance = 0;
			// With no neutral tile left, the unit must stop moving without throwing.
			unit.targetMapNode.neutralTiles.Clear();
			Assert.DoesNotContain("Exception", Logged(() => Host.Run(50)));
			Assert.False(unit.moving);
		}

		[Fact]
		public void RunCombatFightsUntilASideIsDownAndLeavesTheUnitsAsTheyWere()
		{
			AllyMapEntity gunner = Gunner();
			Game.SpawnEnemy();
			Host.Frame();
			EnemyMapEntity swarm = Find("Swarm(Clone)").GetComponent<EnemyMapEntity>();
			CombatOutcome outcome = Game.RunCombat(gunner, swarm);
			// Exactly one side falls under seed 7.
			Assert.True(outcome.allyHealth <= 0 ^ outcome.enemyHealth <= 0);
			Assert.True(outcome.allyHealth < 40 && outcome.enemyHealth < 30);
			// RunCombat works on copies of the health values, so the units keep 40 and 30.
			Assert.Equal((40, 30), (gunner.health, swarm.health));
			// When both sides have 1 health, blows trade at once and both go down.
			gunner.health = swarm.health = 1;
			outcome = Game.RunCombat(gunner, swarm);
			Assert.True(outcome.allyHealth <= 0 && outcome.enemyHealth <= 0);
		}

		[Fact]
		public void ASwarmWithNoTileToTakeAttacksOnlyWhereNoAdvanceIsLeft()
		{
			Game.SpawnEnemy();
			Host.Frame();
			EnemyMapEntity swarm = Find("Swarm(Clone)").GetComponent<EnemyMapEntity>();
			swarm.currentMapNode = Game.allyBase;
			swarm.percentAdvance = 100;
			// At 100 advance on the Citadel with no tile to take, the swarm attacks instead.
			Assert.Null(swarm.ChooseNextNode());
			Assert.True(swarm.attackingBase);
			Assert.Equal(new[] { swarm }, Game.baseAttackers);
			Game.allyBase.neutralTiles.Clear();
			swarm.percentAdvance = 0;
			// A second attack decision does not add the same swarm twice.
			Assert.Null(swarm.ChooseNextNode());
			Assert.Single(Game.baseAttackers);
		}

		[Fact]
		public void TheCitadelIsClampedAtZeroAndEachFatalHitEndsTheGameAgain()
		{
			int lost = 0;
			Game.CitadelLost.AddListener(() => lost++);
			// Health above the maximum is allowed and shown as it is.
			Game.CitadelHealth = 600;
			Assert.Equal("600 / 500", Text("CitadelHealthText"));
			Game.DamageCitadel(700);
			// Health is clamped at 0, and every fatal hit raises CitadelLost again, even at 0.
			Game.DamageCitadel(5);
			Assert.Equal((0, "0 / 500", 2), (Game.CitadelHealth, Text("CitadelHealthText"), lost));
			Game.DamageSpaceport(530);
			// Spaceport health is not clamped in the text, but the bar stops at 0.
			Assert.Equal(("-30 / 500", 0f), (Text("SpaceportHealthText"), Game.spaceportHealthBar.value));
			Assert.True(Game.spaceportDefeated.Value);
		}

		[Fact]
		public void BaseAttackersSwitchTheMusicAndTheDangerImageOnlyAtTheEnds()
		{
			Game.SpawnEnemy();
			Game.SpawnEnemy();
			Host.Frame();
			EnemyMapEntity[] swarms = Game.enemies.ToArray();
			Game.AddBaseAttacker(swarms[0]);
			// Adding an attacker twice is ignored.
			Game.AddBaseAttacker(swarms[0]);
			Game.AddBaseAttacker(swarms[1]);
			Assert.Equal(swarms, Game.baseAttackers);
			Game.RemoveBaseAttacker(swarms[0]);
			// The music and the danger image stay while any attacker remains.
			Host.Run(3.1f);
			Assert.Equal(0.75f, Game.audioController.musicHigh.volume);
			Assert.NotNull(Find("BaseDangerImage"));
			Game.RemoveBaseAttacker(swarms[1]);
			Host.Run(3.1f);
			Assert.Equal(0f, Game.audioController.musicHigh.volume);
			Assert.Null(Find("BaseDangerImage"));
		}
	}
}
