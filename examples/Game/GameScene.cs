/*
 * Build lays out the whole game from code: a canvas holding the UI, a map of four linked MapNodes,
 * a GameController given every UI element and template, audio sources, the story flags, character
 * portraits, the dialogue display and its processor, and listeners that start dialogue sets when
 * flags turn true. Load registers Build under Name, loads that scene and runs one frame. Objects
 * used as spawn templates are made at the root and marked with Host.MarkPrefab. The dialogue
 * script is read from scriptPath inside Build, so the path must be set before Load, as the game's
 * Main does from its argument.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BrabeRa.Dialogue;
using BrabeRa.EventFlags;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Examples.Game
{
	/// <summary>
	/// The game's scene, built with the stand-in's loader as Unity would load it: every object, field
	/// and inspector wiring that the scripts expect. Art is blank placeholders.
	/// </summary>
	public static class GameScene
	{
		public const string Name = "Game";

		/// <summary>The dialogue script the scene reads; the program's argument sets another.</summary>
		public static string scriptPath = Path.Combine(AppContext.BaseDirectory, "Resources", "script.tsv");

		/// <summary>Loads the scene and runs its first frame.</summary>
		public static void Load()
		{
			Host.AddScene(Name, Build);
			Host.LoadScene(Name);
			Host.Frame();
		}

		/// <summary>
		/// Parenting with false keeps the local values given here, so x and y are offsets in the
		/// parent's space, and a null parent leaves a root object. The cast assumes every new
		/// object carries a RectTransform.
		/// </summary>
		static GameObject Make(string name, Transform parent, float x = 0, float y = 0, float width = 0, float height = 0)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent, false);
			go.transform.localPosition = new Vector3(x, y);
			((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
			return go;
		}

		/// <summary>
		/// Only the maximum is set; each bar is 200 by 20 and its value starts at the slider's
		/// default.
		/// </summary>
		static Slider Bar(string name, Transform parent, float x, float y, float max)
		{
			Slider slider = Make(name, parent, x, y, 200, 20).AddComponent<Slider>();
			slider.maxValue = max;
			return slider;
		}

		static TextMeshProUGUI Label(string name, Transform parent, float x, float y, string text = "")
		{
			TextMeshProUGUI label = Make(name, parent, x, y, 300, 40).AddComponent<TextMeshProUGUI>();
			label.text = text;
			return label;
		}

		/// <summary>
		/// The message label's name comes from the panel's, so ErrorPanel gives ErrorMessage; the
		/// panel is returned inactive and the label through out, so one statement fills both
		/// GameController fields.
		/// </summary>
		static GameObject Panel(string name, Transform parent, float y, out TextMeshProUGUI message)
		{
			GameObject panel = Make(name, parent, 0, y, 800, 60);
			panel.AddComponent<CanvasGroup>();
			message = Label(name.Replace("Panel", "Message"), panel.transform, 0, 0);
			panel.SetActive(false);
			return panel;
		}

		/// <summary>
		/// A 60 by 60 node with a collider of radius 20; MapNode's trigger handlers move swarms on
		/// and start ally attacks through this collider.
		/// </summary>
		static MapNode Node(string name, Transform map, float x, float y)
		{
			GameObject go = Make(name, map, x, y, 60, 60);
			go.AddComponent<Image>();
			go.AddComponent<Collider2D>().radius = 20;
			return go.AddComponent<MapNode>();
		}

		/// <summary>
		/// The swarm template is a root object outside the canvas; its healthbar's maximum of 30
		/// matches maxHealth, and its target button starts inactive.
		/// </summary>
		static GameObject Swarm()
		{
			GameObject go = Make("Swarm", null, 0, 0, 40, 40);
			go.AddComponent<Image>();
			go.AddComponent<Collider2D>();
			EnemyMapEntity swarm = go.AddComponent<EnemyMapEntity>();
			swarm.percentAdvance = 70;
			swarm.percentNeutral = 30;
			swarm.moveSpeed = 40;
			swarm.strength = 6;
			swarm.maxHealth = 30;
			swarm.healthbar = Bar("SwarmHealthbar", go.transform, 0, -25, 30);
			GameObject target = Make("TargetButton", go.transform, 0, 15, 40, 40);
			target.AddComponent<Image>();
			target.AddComponent<Button>();
			target.AddComponent<SelectEnemy>();
			target.SetActive(false);
			swarm.targetButton = target.transform;
			Host.MarkPrefab(go);
			return go;
		}

		/// <summary>
		/// Health starts equal to the maximum, and the MoveTarget child and the entity point at
		/// each other, so either can be reached from the other.
		/// </summary>
		static GameObject Ally(string name, float speed, int strength, int health)
		{
			GameObject go = Make(name, null, 0, 0, 40, 40);
			go.tag = "Ally";
			go.AddComponent<Image>();
			go.AddComponent<Collider2D>();
			AllyMapEntity ally = go.AddComponent<AllyMapEntity>();
			ally.moveSpeed = speed;
			ally.strength = strength;
			ally.health = ally.maxHealth = health;
			go.AddComponent<AllyUnit>();
			GameObject target = Make("MoveTarget", go.transform);
			target.AddComponent<MoveTarget>().allyMapEntity = ally;
			ally.moveTarget = target.transform;
			Host.MarkPrefab(go);
			return go;
		}

		/// <summary>
		/// The button's click calls SelectUnit on the frame, which makes the frame's allyUnit the
		/// selected unit and shows the coordinates overlay; allyUnit is left unset here.
		/// </summary>
		static GameObject UnitFrame(string name)
		{
			GameObject root = Make(name, null, 0, 0, 200, 60);
			GameObject button = Make("UnitButton", root.transform, 0, 0, 200, 60);
			button.AddComponent<Image>();
			UIUnitButton frame = button.AddComponent<UIUnitButton>();
			button.AddComponent<Button>().onClick.AddPersistentListener(frame.SelectUnit);
			frame.healthbar = Bar("UnitHealthbar", button.transform, 0, -20, 1);
			Host.MarkPrefab(root);
			return root;
		}

		static void Build()
		{
			// The canvas takes the screen size, 1920 by 1080 from Screen.
			GameObject canvasObject = Make("Canvas", null, 0, 0, Screen.width, Screen.height);
			Canvas canvas = canvasObject.AddComponent<Canvas>();
			canvasObject.AddComponent<GraphicRaycaster>();
			canvasObject.AddComponent<EventSystem>();
			canvasObject.AddComponent<GraphicRaycasterRaycasterExample>();
			Transform ui = canvasObject.transform;

			GameObject backgroundObject = Make("Background", ui, 0, 0, Screen.width, Screen.height);
			backgroundObject.AddComponent<Image>();
			BackgroundController background = Make("BackgroundController", null).AddComponent<BackgroundController>();
			// The fader sits on the full-screen Background image, while the controller lives on a
			// separate root object.
			background.backgroundFader = backgroundObject.AddComponent<ImageFader>();
			foreach (string name in new[] { "city", "wastes" })
			{
				background.backgrounds.Add(new BackgroundController.BackgroundRegions { name = name, sprite = new Sprite { name = name } });
			}

			// The map: spaceport to the east, the citadel to the west, two passes between them.
			GameObject map = Make("Map", ui, 0, -40, 1200, 600);
			map.AddComponent<Image>();
			MapController mapController = map.AddComponent<MapController>();
			mapController.mapPanel = map.AddComponent<CanvasGroup>();
			// Alpha 0 starts the map hidden; MapController shows it by raising the alpha rather
			// than by activating the object.
			mapController.mapPanel.alpha = 0;
			MapNode citadel = Node("Citadel", map.transform, -400, 0), north = Node("NorthPass", map.transform, 0, 150);
			MapNode south = Node("SouthPass", map.transform, 0, -150), spaceport = Node("Spaceport", map.transform, 400, 0);
			// Swarms advance from the spaceport to either pass and from either pass to the
			// citadel; the passes are neutral neighbours of each other, and the citadel has only
			// neutral links back to the passes.
			spaceport.advanceTiles.AddRange(new[] { north, south });
			spaceport.neutralTiles.AddRange(new[] { north, south });
			north.advanceTiles.Add(citadel);
			north.neutralTiles.Add(south);
			south.advanceTiles.Add(citadel);
			south.neutralTiles.Add(north);
			citadel.neutralTiles.AddRange(new[] { north, south });
			citadel.gameObject.AddComponent<BaseTarget>().mapNode = citadel;
			spaceport.gameObject.AddComponent<BaseTarget>().mapNode = spaceport;
			north.gameObject.AddComponent<OverlayLocationTarget>().mapNode = north;
			south.gameObject.AddComponent<OverlayLocationTarget>().mapNode = south;
			// A unit placed at the map's centre, with North Pass as its current node and no
			// neutral percentage set.
			GameObject unitObject = Make("EnemyUnit", map.transform, 0, 0, 30, 30);
			unitObject.AddComponent<Image>();
			unitObject.AddComponent<Collider2D>();
			EnemyUnit enemyUnit = unitObject.AddComponent<EnemyUnit>();
			enemyUnit.currentMapNode = north;
			enemyUnit.percentAdvance = 70;
			enemyUnit.moveSpeed = 10;
			enemyUnit.strength = 2;

			GameObject overlay = Make("CoordinatesOverlay", ui, 0, -40, 1200, 600);
			overlay.AddComponent<Image>();
			overlay.AddComponent<MapOverlay>();
			// Hidden until a unit frame's SelectUnit activates it.
			overlay.SetActive(false);

			// MapNode and UIUnitButton find this object with GameObject.Find by the name
			// GameController, so the name must stay as written.
			GameController game = Make("GameController", null).AddComponent<GameController>();
			game.canvas = canvas;
			game.map = map;
			game.coordinatesOverlay = overlay;
			game.allyBase = citadel;
			game.enemyBase = spaceport;
			game.spaceportStrength = 3;
			// Health bars with maximum 500; the citadel's widgets sit on the left and the
			// spaceport's on the right, matching their sides of the map.
			game.citadelHealthBar = Bar("CitadelHealthBar", ui, -700, 480, 500);
			game.citadelHealthText = Label("CitadelHealthText", ui, -700, 450);
			game.citadelHealthPanel = Make("CitadelHealthPanel", ui, -700, 480, 240, 40).AddComponent<Image>();
			game.spaceportHealthBar = Bar("SpaceportHealthBar", ui, 700, 480, 500);
			game.spaceportHealthText = Label("SpaceportHealthText", ui, 700, 450);
			game.spaceportHealthPanel = Make("SpaceportHealthPanel", ui, 700, 480, 240, 40).AddComponent<Image>();
			game.baseDangerImage = Make("BaseDangerImage", ui, -700, 400, 60, 60).AddComponent<Image>();
			game.baseDangerImage.gameObject.SetActive(false);
			game.mineralsText = Label("MineralsText", ui, -200, 480, "Minerals");
			game.salvageText = Label("SalvageText", ui, 200, 480, "Salvage");
			game.errorPanel = Panel("ErrorPanel", ui, 320, out game.errorMessage);
			game.warningPanel = Panel("WarningPanel", ui, 380, out game.warningMessage);
			// Each training button calls its GameController method on click; its slider, maximum
			// 100, starts hidden.
			game.trainButtonGun = Make("TrainButtonGun", ui, -300, -500, 160, 50).AddComponent<Button>();
			game.trainButtonGun.onClick.AddPersistentListener(game.BeginTrainingGun);
			game.trainTextGun = Label("TrainTextGun", ui, -300, -460, "Train gunner");
			game.trainGraphicGun = Make("TrainGraphicGun", ui, -400, -500, 50, 50);
			game.trainGraphicGun.AddComponent<Image>();
			game.trainSliderGun = Bar("TrainSliderGun", ui, -300, -530, 100);
			game.trainSliderGun.gameObject.SetActive(false);
			game.trainButtonIncendiary = Make("TrainButtonIncendiary", ui, 300, -500, 160, 50).AddComponent<Button>();
			game.trainButtonIncendiary.onClick.AddPersistentListener(game.BeginTrainingIncendiary);
			game.trainTextIncendiary = Label("TrainTextIncendiary", ui, 300, -460, "Train incendiary");
			game.trainGraphicIncendiary = Make("TrainGraphicIncendiary", ui, 200, -500, 50, 50);
			game.trainGraphicIncendiary.AddComponent<Image>();
			game.trainSliderIncendiary = Bar("TrainSliderIncendiary", ui, 300, -530, 100);
			game.trainSliderIncendiary.gameObject.SetActive(false);
			game.panelUnitFrames = Make("UnitFrames", ui, 800, -300, 220, 300).transform;
			// Templates: the gunner has speed 60, strength 8 and health 40; the incendiary 40, 12
			// and 30; the cutscene gunner copies the gunner's stats.
			game.monsterTypeA = Swarm();
			game.ally = Ally("Gunner", 60, 8, 40);
			game.allyIncendiary = Ally("Incendiary", 40, 12, 30);
			game.allyCutscene = Ally("CutsceneGunner", 60, 8, 40);
			game.unitFramePrefab = UnitFrame("UnitFrame");
			game.unitFrameIncendiaryPrefab = UnitFrame("UnitFrameIncendiary");

			GameObject audioObject = Make("AudioController", null);
			// DontDestroy sits on the audio object, whose three children hold the low, medium and
			// high music sources.
			audioObject.AddComponent<DontDestroy>();
			game.audioController = audioObject.AddComponent<AudioController>();
			game.audioController.musicLow = Make("MusicLow", audioObject.transform).AddComponent<AudioSource>();
			game.audioController.musicMed = Make("MusicMed", audioObject.transform).AddComponent<AudioSource>();
			game.audioController.musicHigh = Make("MusicHigh", audioObject.transform).AddComponent<AudioSource>();

			FlagCollection flags = ScriptableObject.CreateInstance<FlagCollection>();
			// Each flag is named and added to the collection handed to the dialogue processor; its
			// name also names its listener object in Listen.
			Flag NewFlag(string name)
			{
				Flag flag = ScriptableObject.CreateInstance<Flag>();
				flag.name = name;
				flags.collection.Add(flag);
				return flag;
			}
			game.deathFlag = NewFlag("deathFlag");
			game.spaceportDefeated = NewFlag("spaceportDefeated");
			game.enemyDeathFlag = NewFlag("enemyDeathFlag");
			game.allySpawn = NewFlag("allySpawn");
			// These two are not GameController fields; they act only through their listeners
			// below.
			Flag assault = NewFlag("assault"), swarm = NewFlag("swarm");

			// Portraits before the dialogue, so that their faders start first.
			CharacterCollection characters = ScriptableObject.CreateInstance<CharacterCollection>();
			List<DialogueDisplay.CharacterEvent> characterEvents = new List<DialogueDisplay.CharacterEvent>();
			foreach ((string id, string displayName, float x) in new[] { ("commander", "Commander Hale", -600f), ("scout", "Scout Rix", 600f) })
			{
				// The object is named from the display name's first word plus Portrait.
				GameObject portrait = Make(displayName.Split(' ')[0] + "Portrait", ui, x, 100, 300, 400);
				Image image = portrait.AddComponent<Image>();
				image.enabled = false;
				ImageFader fader = portrait.AddComponent<ImageFader>();
				CharacterID character = ScriptableObject.CreateInstance<CharacterID>();
				character.name = id;
				character.displayName = displayName;
				// One sprite per Emotes value, named by id and emotion, so portraits follow the
				// enum's order and the image starts on the first.
				foreach (CharacterID.Emotes emotion in System.Enum.GetValues(typeof(CharacterID.Emotes)))
				{
					character.portraits.Add(new Sprite { name = id + "-" + emotion });
				}
				image.sprite = character.portraits[0];
				character.animator = portrait.AddComponent<Animator>();
				characters.collection.Add(character);
				DialogueDisplay.CharacterEvent events = new DialogueDisplay.CharacterEvent
				{
					character = character, EnterEvent = new UnityEvent(), ExitEvent = new UnityEvent(),
					StartTalkingEvent = new UnityEvent(), StopTalkingEvent = new UnityEvent()
				};
				// Entering shows the portrait and exiting hides it; talking fades it to 1 and
				// stopping fades it to 0.5.
				events.EnterEvent.AddPersistentListener(() => image.enabled = true);
				events.ExitEvent.AddPersistentListener(() => image.enabled = false);
				events.StartTalkingEvent.AddPersistentListener(() => fader.Fade(1));
				events.StopTalkingEvent.AddPersistentListener(() => fader.Fade(0.5f));
				characterEvents.Add(events);
			}

			GameObject box = Make("DialogueBox", ui, 0, -380, 1400, 200);
			box.AddComponent<Image>();
			// The reply button template is a root object with a Text child named Label; its Button
			// is added when it becomes the display's buttonPrefab.
			GameObject replyButton = Make("ReplyButton", null, 0, 0, 380, 50);
			replyButton.AddComponent<Image>();
			Make("Label", replyButton.transform).AddComponent<Text>();
			Host.MarkPrefab(replyButton);
			GameObject dialogue = Make("Dialogue", null);
			DialogueDisplay display = dialogue.AddComponent<DialogueDisplay>();
			display.dialogueBox = box;
			display.nameObject = Make("SpeakerName", box.transform, -500, 80, 300, 40).AddComponent<Text>();
			display.textObject = Make("DialogueText", box.transform, 0, 0, 1300, 120).AddComponent<Text>();
			display.buttonPanel = Make("ButtonPanel", box.transform, 400, 0, 400, 200).transform;
			display.buttonPrefab = replyButton.AddComponent<Button>();
			display.characterEvents.AddRange(characterEvents);
			box.SetActive(false);

			DialogueManager script = ScriptableObject.CreateInstance<DialogueManager>();
			script.name = "GameScript";
			script.path = scriptPath;
			// ReadScript runs during Build, so the file at scriptPath is read when the scene
			// loads; intro is the first dialogue read.
			script.ReadScript();
			DialogueID intro = script.collection[0];
			DialogueProcessorLD41 processor = dialogue.AddComponent<DialogueProcessorLD41>();
			processor.textDisplayer = display;
			processor.characterCollection = characters;
			processor.flagCollection = flags;
			processor.startingDialogue = intro;
			processor.startOnLoad = true;
			processor.map = mapController;
			processor.game = game;
			processor.bkg = background;

			CutsceneController cutscenes = Make("CutsceneController", null).AddComponent<CutsceneController>();
			cutscenes.flagAssault = assault;
			Make("SceneReset", null).AddComponent<SceneReset>();

			// Makes one FlagEventListener object per flag, named after it, such as
			// deathFlagListener, whose FlagBecomesTrue event gets the response.
			void Listen(Flag flag, UnityAction response)
			{
				FlagEventListener listener = Make(flag.name + "Listener", null).AddComponent<FlagEventListener>();
				listener.Event = flag;
				listener.FlagBecomesTrue.AddPersistentListener(response);
			}
			// GetSet is called inside each response, so a set name missing from the script shows
			// only when its flag turns true, not at build time.
			Listen(game.allySpawn, () => processor.StartDialogueSet(intro.GetSet("allyspawn")));
			Listen(game.deathFlag, () => processor.StartDialogueSet(intro.GetSet("firstdeath")));
			Listen(game.enemyDeathFlag, () => processor.StartDialogueSet(intro.GetSet("firstkill")));
			Listen(game.spaceportDefeated, () => processor.StartDialogueSet(intro.GetSet("spaceport")));
			// The assault flag spawns the cutscene assault and the swarm flag spawns an enemy,
			// with no dialogue.
			Listen(assault, cutscenes.SpawnAssault);
			Listen(swarm, game.SpawnEnemy);
			// Losing the citadel starts the gameover set through a GameController event rather
			// than a flag.
			game.CitadelLost.AddPersistentListener(() => processor.StartDialogueSet(intro.GetSet("gameover")));
		}
	}
}
