using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using BrabeRa.EventFlags;
public class GameController : MonoBehaviour
{
    #region Public Inspector fields
    /// <summary>
    /// This is the max, and starting, value for the Citadel's health
    /// </summary>
    [Tooltip("The max, and starting, value for the Citadel's health")]
    public int citadelMaxHealth = 500;
    /// <summary>
    /// The graphical slider reflecting the current health of the Citadel.
    /// </summary>
    [Tooltip("The graphical slider reflecting the current health of the Citadel.")]
    public Slider citadelHealthBar;
    /// <summary>
    /// The specific visual text component which displays the current health of the Citadel.
    /// </summary>
    [Tooltip("The specific visual text component which displays the current health of the Citadel.")]
    public TextMeshProUGUI citadelHealthText;
    /// <summary>
    /// Image component on panel to animate for damage
    /// </summary>
    [Tooltip("Image component on panel to animate for damage")]
    public Image citadelHealthPanel;
    /// <summary>
    /// This is the max, and starting, value for the Spaceport's health
    /// </summary>
    [Tooltip("The max, and starting, value for the Spaceport's health")]
    public int spaceportMaxHealth = 500;
    /// <summary>
    /// The graphical slider reflecting the current health of the Spaceport
    /// </summary>
    [Tooltip("The graphical slider reflecting the current health of the Spaceport")]
    public Slider spaceportHealthBar;
    /// <summary>
    /// The specific visual text component which displays the current health of the Spaceport.
    /// </summary>
    [Tooltip("The specific visual text component which displays the current health of the Spaceport.")]
    public TextMeshProUGUI spaceportHealthText;
    /// <summary>
    /// Image component on panel to animate for damage
    /// </summary>
    [Tooltip("Image component on panel to animate for damage")]
    public Image spaceportHealthPanel;
    /// <summary>
    /// How strong the monsters that attack the spaceport are
    /// </summary>
    [Tooltip("How strong the monsters that attack the spaceport are")]
    public int spaceportStrength;
    /// <summary>
    /// The Citadel node on the map.
    /// </summary>
    [Tooltip("The Citadel node on the map.")]
    public MapNode allyBase;
    /// <summary>
    /// The Spaceport node on the map.
    /// </summary>
    [Tooltip("The Spaceport node on the map.")]
    public MapNode enemyBase;
    /// <summary>
    /// The canvas on which UI elements are drawn.
    /// </summary>
    [Tooltip("The canvas on which UI elements are drawn.")]
    public Canvas canvas;
    /// <summary>
    /// [MAP ENTITIES] Enemy type prefab.
    /// </summary>
    [Tooltip("[MAP ENTITIES] Enemy type prefab.")]
    public GameObject monsterTypeA;
    /// <summary>
    /// [MAP ENTITIES] The base ally unit. Default to the gunner.
    /// </summary>
    [Tooltip("[MAP ENTITIES] The base ally unit. Default to the gunner.")]
    public GameObject ally;
    /// <summary>
    /// [MAP ENTITIES] An incendiary ally unit.
    /// </summary>
    [Tooltip("[MAP ENTITIES] An incendiary ally unit.")]
    public GameObject allyIncendiary;
    public GameObject allyCutscene;
    /// <summary>
    /// [UI] Text that displays the current amount of Minerals.
    /// </summary>
    [Tooltip("[UI] Text that displays the current amount of Minerals.")]
    public TextMeshProUGUI mineralsText;
    /// <summary>
    /// [UI] Text that displays the current amount of Salvage.
    /// </summary>
    [Tooltip("[UI] Text that displays the current amount of Salvage.")]
    public TextMeshProUGUI salvageText;
    /// <summary>
    /// Current minerals total.
    /// </summary>
    private int minerals;
    /// <summary>
    /// Current salvage total.
    /// </summary>
    private int salvage;
    /// <summary>
    /// List of ally units.
    /// </summary>
    [Tooltip("The probability the allies will take the upper hand in combat.")]
    public List<AllyUnit> allyUnits;
    /// <summary>
    /// Currently-selected friendly unit.
    /// </summary>
    [Tooltip("Currently-selected friendly unit.")]
    public AllyUnit selectedUnit;
    /// <summary>
    /// [UI] The currently-selected panel containing an ally unit.
    /// </summary>
    [Tooltip("[UIUnitButton] The currently-selected panel containing an ally unit.")]
    public UIUnitButton selectedUnitFrame;
    /// <summary>
    /// Whether we are currently in unit selection mode.
    /// </summary>
    [Tooltip("Whether we are currently in unit selection mode.")]
    public bool selectingMapNode;
    /// <summary>
    /// [UI] The error popup info box.
    /// </summary>
    [Tooltip("[UI] The error popup info box.")]
    public GameObject errorPanel;
    /// <summary>
    /// The error message to show.
    /// </summary>
    [TextArea(10, 20)]
    [SerializeField]
    [Tooltip("The error message to show.")]
    public TextMeshProUGUI errorMessage;
    /// <summary>
    /// [UI] The warning popup info box.
    /// </summary>
    [Tooltip("[UI] The warning popup info box.")]
    public GameObject warningPanel;
    /// <summary>
    /// The warning message to show.
    /// </summary>
    [TextArea(10, 20)]
    [SerializeField]
    [Tooltip("The warning message to show.")]
    public TextMeshProUGUI warningMessage;
    /// <summary>
    /// [UI] The coordinates overlay.
    /// </summary>
    [Tooltip("[UI] The coordinates overlay.")]
    public GameObject coordinatesOverlay;
    /// <summary>
    /// Whether training is paused.
    /// </summary>
    [Tooltip("Whether training is paused.")]
    public bool paused;
    #region Panel Controls
    /// <summary>
    /// [UI] The button to train a gunner.
    /// </summary>
    [Tooltip("[UI] The button to train a gunner.")]
    public Button trainButtonGun;
    /// <summary>
    /// [UI] The visual text to train a gunner.
    /// </summary>
    [Tooltip("[UI] The visual text to train a gunner.")]
    public TextMeshProUGUI trainTextGun;
    /// <summary>
    /// [UI] The graphic to train a gunner.
    /// </summary>
    [Tooltip("[UI] The graphic to train a gunner.")]
    public GameObject trainGraphicGun;
    /// <summary>
    /// [UI] The slider to train a gunner.
    /// </summary>
    [Tooltip("[UI] The slider to train a gunner.")]
    public Slider trainSliderGun;
    /// <summary>
    /// [UI] The button to train an incendiary.
    /// </summary>
    [Tooltip("[UI] The button to train an incendiary.")]
    public Button trainButtonIncendiary;
    /// <summary>
    /// [UI] The visual text to train an incendiary unit.
    /// </summary>
    [Tooltip("[UI] The visual text to train an incendiary unit.")]
    public TextMeshProUGUI trainTextIncendiary;
    /// <summary>
    /// [UI] The graphic to train an incendiary unit.
    /// </summary>
    [Tooltip("[UI] The graphic to train an incendiary unit.")]
    public GameObject trainGraphicIncendiary;
    /// <summary>
    /// [UI] The slider to train an incendiary unit.
    /// </summary>
    [Tooltip("[UI] The slider to train an incendiary unit.")]
    public Slider trainSliderIncendiary;
    /// <summary>
    /// The parent of all UI frames which track the lifeform units.
    /// </summary>
    [Tooltip("The parent of all UI frames which track the lifeform units.")]
    public GameObject map;
    /// <summary>
    /// Prefab for ally unit frame.
    /// </summary>
    [Tooltip("Prefab for ally unit frame.")]
    public GameObject unitFramePrefab;
    /// <summary>
    /// Prefab for incendiary unit frame.
    /// </summary>
    [Tooltip("Prefab for incendiary unit frame.")]
    public GameObject unitFrameIncendiaryPrefab;
    /// <summary>
    /// Main panel for unit buttons.
    /// </summary>
    [Tooltip("Main panel for unit buttons.")]
    public Transform panelUnitFrames;
    #endregion
    #endregion
    #region Public instance properties
    /// <summary>
    /// List of AllyMapEntities contained in the scene.
    /// </summary>
    [Tooltip("List of AllyMapEntities contained in the scene.")]
    public List<AllyMapEntity> allies = new List<AllyMapEntity>();
    /// <summary>
    /// List of EnemyMapEntities contained in the scene.
    /// </summary>
    [Tooltip("List of EnemyMapEntities contained in the scene.")]
    public List<EnemyMapEntity> enemies = new List<EnemyMapEntity>();
    /// <summary>
    /// Scene `once` flags
    /// </summary>
    public bool allyHasDied, allyHasSpawned, enemyHasDied;
    public Flag deathFlag, spaceportDefeated, enemyDeathFlag, allySpawn;
    /// <summary>
    /// List of enemies who are attacking the base.
    /// </summary>
    public List<EnemyMapEntity> baseAttackers = new List<EnemyMapEntity>();
    /// <summary>
    /// Whether the base is currently under attack--i.e. a monster has reached the enemy base.
    /// </summary>
    public bool baseUnderAttack = false;
    /// <summary>
    /// UI image to alert player that citadel is under attack.
    /// </summary>
    public Image baseDangerImage;
    public AudioController audioController;
    /// <summary>
    /// Add a baseAttacker to the baseAttackers list.
    /// </summary>
    /// <param name="enemy"></param>
    public void AddBaseAttacker(EnemyMapEntity enemy)
    {
        // The first attacker switches the music and the danger image on; later ones are only added
        // if not already listed, so a duplicate never repeats the music change.
        if (baseAttackers.Count > 0)
        {
            if (!baseAttackers.Contains(enemy))
            {
                // add attacker to list of attackers
                baseAttackers.Add(enemy);
            }

        }
        else
        {
            // add attacker to list of attackers
            baseAttackers.Add(enemy);
            audioController.SetMusicHigh();
            baseDangerImage.gameObject.SetActive(true);
        }
        // The warning is shown on every call, including for an attacker already in the list.
        WarningMessage("The Citadel is under attack");
    }

    /// <summary>
    /// Music and the danger image are reset whenever the list is empty after this call, even if the
    /// enemy was never in it.
    /// </summary>
    public void RemoveBaseAttacker(EnemyMapEntity enemy)
        {
            if (baseAttackers.Contains(enemy))
            {
                // remove attacker from list of attackers
                baseAttackers.Remove(enemy);
            }
            if(baseAttackers.Count < 1)
            {
                audioController.SetMusicLow();
                baseDangerImage.gameObject.SetActive(false);
            }
        }
    /// <summary>
    /// Stored health of the Citadel.
    /// When the stored health falls to 0, the game is over.
    /// </summary>
    private int citadelHealth = 0;
    /// <summary>
    /// Encapsulated (with border methods for 0 and Max) citadelHealth property.
    /// </summary>
    public int CitadelHealth {
        get { return citadelHealth; }
        set {
            // A drop in health restarts the pulse; healing or setting the same value leaves it
            // alone.
            if (value < citadelHealth) {
                if (citadelDamageRef != null) StopCoroutine(citadelDamageRef);
                citadelDamageRef = StartCoroutine(DamageColor());
            }
            citadelHealth = value;
            // Health is clamped at 0 and GameOver runs on every set that lands at or below 0, so
            // repeated damage after defeat invokes CitadelLost again each time.
            if (citadelHealth <= 0) {
                citadelHealth = 0;
                GameOver();
            }
            // Health is not clamped to citadelMaxHealth, so a value above it overfills the bar's
            // range and the text reads, for example, "600 / 500".
            citadelHealthBar.value = citadelHealth;
            citadelHealthText.text = citadelHealth.ToString() + " / " + citadelMaxHealth.ToString();
        }
    }
    private int spaceportHealth = 0;
    public int SpaceportHealth {
        get { return spaceportHealth; }
        set {
            // As with the Citadel, a drop restarts the pulse.
            if (value < spaceportHealth) {
                if (spaceportDamageRef != null) StopCoroutine(spaceportDamageRef);
                spaceportDamageRef = StartCoroutine(DamageSpaceportColor());
            }
            spaceportHealth = value;
            // Unlike the Citadel, the Spaceport's health is not clamped and may go negative, for
            // example 20 - 50 shows "-30 / 500"; the flag is set again on each further hit.
            if (spaceportHealth <= 0) {
                spaceportDefeated.Value = true;
            }
            spaceportHealthBar.value = spaceportHealth;
            spaceportHealthText.text = spaceportHealth.ToString() + " / " + spaceportMaxHealth.ToString();
        }
    }
    public int SpaceportMaxHealth {
        get { return spaceportMaxHealth; }
        set {
            // The slider's maxValue is raised only when the new maximum is larger; lowering the
            // maximum leaves the bar's range unchanged.
            if (value > spaceportMaxHealth) {
                spaceportHealthBar.maxValue = value;
            }
            spaceportMaxHealth = value;
        }
    }
    /// <summary>
    /// Getter and setter functions for Minerals.
    /// </summary>
    public int Minerals { get; set; }
    public int Salvage { get; set; }
    /// <summary>
    /// Installation cooldown time in seconds for a gun unit
    /// </summary>
    [Tooltip("Installation cooldown time in seconds for a gun unit")]
    public float spawnTimeGun = 10f;
    /// <summary>
    /// Installation cooldown time in seconds for an incendiary unit
    /// </summary>
    [Tooltip("Installation cooldown time in seconds for an incendiary unit")]
    public float spawnTimeIncendiary = 20f;
    private Coroutine warningCoroutineRef;
    private Coroutine errorCoroutineRef;
    private Coroutine citadelDamageRef;
    private Coroutine spaceportDamageRef;
    /// <summary>
    /// Unity event fired when the Citadel is destroyed
    /// </summary>
    public UnityEvent CitadelLost;
    #endregion
    #region Unity event functions
    /// <summary>
    /// Starts code execution. Begins gameplay.
    /// </summary>
    void Start()
    {
        // Assigning through the properties, not the fields, also fills the sliders and text;
        // starting from 0 the assignment is a rise, so no damage pulse plays.
        CitadelHealth = citadelMaxHealth;
        SpaceportHealth = spaceportMaxHealth;
    }
    void Update()
    {
        // The flashing colour is only written while attackers exist; when the list empties, the
        // image is hidden rather than reset.
        if(baseAttackers.Count > 0)
            {
            // UI flashing reference: https://answers.unity.com/questions/989964/oscillate-ui-image-between-two-colors.html
            // Increase sine multiplier to make the flashing/oscillation faster (e.g. x5 = 3 seconds/cycle)
            float t = Mathf.Sin(Time.time * 2f) / 2f + 0.5f;
            
            baseDangerImage.color = Color.Lerp(new Color(.75f, .75f, .75f), new Color(.2f, .25f, .25f), t);
        }
    }
    #endregion
    #region Map interface methods
    /// <summary>
    /// Pause gameplay for the player.
    /// </summary>
    public void Pause()
    {
        paused = true;
    }
    /// <summary>
    /// Whether the game is paused.
    /// </summary>
    /// <param name="onOff"></param>
    public void Pause(bool onOff)
    {
        paused = onOff;
    }
    /// <summary>
    /// Unpause gameplay.
    /// </summary>
    public void Unpause()
    {
        paused = false;
    }
    /// <summary>
    /// Spawn an enemy unit.
    /// </summary>
    public void SpawnEnemy()
    {
        GameObject enemy = Instantiate(monsterTypeA, map.transform);
        EnemyMapEntity enemyMapEntity = enemy.GetComponent<EnemyMapEntity>();
        enemyMapEntity.currentMapNode = enemyBase;
        enemies.Add(enemyMapEntity);
    }
    #endregion
    #region Unit spawn methods
    /// <summary>
    /// Add a gunner unit to the map.
    /// </summary>
    public void SpawnSquadGun()
    {
        // Unlike the other spawn methods, this one does not initialise the frame's health bar from
        // the unit's health.
        GameObject newSquad = Instantiate(ally, map.transform);
        AllyMapEntity squadEntity = newSquad.GetComponent<AllyMapEntity>();
        squadEntity.currentMapNode = allyBase;
        allies.Add(squadEntity);
        AllyUnit allyUnit = squadEntity.GetComponent<AllyUnit>();
        allyUnit.allyMapEntity = squadEntity;
        // instantiate frame for tracking unit
        GameObject unitFrame = Instantiate(unitFramePrefab, panelUnitFrames);
        UIUnitButton uiUnitButton = unitFrame.GetComponentInChildren<UIUnitButton>();
        squadEntity.unitFrame = uiUnitButton;
        uiUnitButton.allyUnit = squadEntity.allyUnit;

        // The ally-spawn flag is raised only on the first gunner from this overload; the
        // coordinate, cutscene and incendiary spawns never set it.
        if (!allyHasSpawned)
        {
            AllySpawnScene();
            allyHasSpawned = true;
        }
    }
    /// <summary>
    /// Add a gunner unit to the map at a given coordinate.
    /// </summary>
    /// <param name="coordinates"></param>
    public void SpawnSquadGun(Vector3 coordinates)
    {
        GameObject newSquad = Instantiate(ally, map.transform);
        AllyMapEntity squadEntity = newSquad.GetComponent<AllyMapEntity>();
        squadEntity.startAtCoordinates = true;
        squadEntity.startCoordinates = coordinates;
        squadEntity.currentMapNode = allyBase;
        allies.Add(squadEntity);
        AllyUnit allyUnit = squadEntity.GetComponent<AllyUnit>();
        allyUnit.allyMapEntity = squadEntity;
        // instantiate frame for tracking unit
        GameObject unitFrame = Instantiate(unitFramePrefab, panelUnitFrames);
        UIUnitButton uiUnitButton = unitFrame.GetComponentInChildren<UIUnitButton>();
        uiUnitButton.healthbar.maxValue = squadEntity.maxHealth;
        uiUnitButton.healthbar.value = squadEntity.Health;
        squadEntity.unitFrame = uiUnitButton;
        uiUnitButton.allyUnit = squadEntity.allyUnit;
    }
    /// <summary>
    /// Add a cutscene-ready gunner unit to the map.
    /// NOTE: This method is only used in the cutscene spaceport approach map.
    /// </summary>
    /// <param name="coordinates"></param>
    public void SpawnSquadGunCutscene(Vector3 coordinates)
    {
        GameObject newSquad = Instantiate(allyCutscene, map.transform);
        newSquad.AddComponent<CutsceneCharacter>();
        AllyMapEntity squadEntity = newSquad.GetComponent<AllyMapEntity>();
        squadEntity.startAtCoordinates = true;
        squadEntity.startCoordinates = coordinates;
        squadEntity.currentMapNode = allyBase;
        allies.Add(squadEntity);
        AllyUnit allyUnit = squadEntity.GetComponent<AllyUnit>();
        allyUnit.allyMapEntity = squadEntity;
        // instantiate frame for tracking unit
        GameObject unitFrame = Instantiate(unitFramePrefab, panelUnitFrames);
        UIUnitButton uiUnitButton = unitFrame.GetComponentInChildren<UIUnitButton>();
        uiUnitButton.healthbar.maxValue = squadEntity.maxHealth;
        uiUnitButton.healthbar.value = squadEntity.Health;
        squadEntity.unitFrame = uiUnitButton;
        uiUnitButton.allyUnit = squadEntity.allyUnit;
    }
    /// <summary>
    /// Begin the gunner unit on-click cooldown period.
    /// </summary>
    public void BeginTrainingGun()
    {
        // Nothing here checks or charges minerals or stops a second cooldown; each call starts its
        // own coroutine.
        StartCoroutine(CooldownGun());
    }
    /// <summary>
    /// Begin the incendiary unit on-click cooldown period.
    /// </summary>
    public void BeginTrainingIncendiary()
    {
        StartCoroutine(CooldownIncendiary());
    }
    /// <summary>
    /// Add an incendiary unit to the map.
    /// </summary>
    public void SpawnSquadIncendiary()
    {
        GameObject newSquad = Instantiate(allyIncendiary, map.transform);
        AllyMapEntity squadEntity = newSquad.GetComponent<AllyMapEntity>();
        squadEntity.currentMapNode = allyBase;
        allies.Add(squadEntity);
        AllyUnit allyUnit = squadEntity.GetComponent<AllyUnit>();
        allyUnit.allyMapEntity = squadEntity;
        // instantiate frame for tracking unit
        GameObject unitFrame = Instantiate(unitFrameIncendiaryPrefab, panelUnitFrames);
        UIUnitButton uiUnitButton = unitFrame.GetComponentInChildren<UIUnitButton>();
        uiUnitButton.healthbar.maxValue = squadEntity.maxHealth;
        uiUnitButton.healthbar.value = squadEntity.Health;
        squadEntity.unitFrame = uiUnitButton;
        uiUnitButton.allyUnit = squadEntity.allyUnit;
    }
    /// <summary>
    /// Coroutine for the on-click spawning of incendiary units. Activates cooldown to spawn another.
    /// </summary>
    /// <returns></returns>
    public IEnumerator CooldownIncendiary()
    {
        // disable training controls
        trainGraphicIncendiary.SetActive(false);
        trainButtonIncendiary.gameObject.SetActive(false);
        trainSliderIncendiary.gameObject.SetActive(true);
        trainSliderIncendiary.value = 0f;
        // initiate cooldown period
        float t = 0;
        // The slider runs 0..100, so with spawnTimeIncendiary 20 and 0.5 s elapsed it reads 2.5;
        // the last frame before the loop ends is just under 100.
        while (t < spawnTimeIncendiary)
        {
            trainSliderIncendiary.value = (t / spawnTimeIncendiary) * 100;
            t += Time.deltaTime;
            yield return null;
        }
        // enable training controls
        trainGraphicIncendiary.SetActive(true);
        trainButtonIncendiary.gameObject.SetActive(true);
        trainSliderIncendiary.gameObject.SetActive(false);
        // spawn unit
        SpawnSquadIncendiary();
    }
    /// <summary>
    /// Coroutine for the on-click spawning of gunner units. Activates cooldown to spawn another.
    /// </summary>
    /// <returns></returns>
    public IEnumerator CooldownGun()
    {
        // disable training controls
        trainGraphicGun.SetActive(false);
        trainButtonGun.gameObject.SetActive(false);
        trainSliderGun.gameObject.SetActive(true);
        trainSliderGun.value = 0f;
        // initiate cooldown period
        float t = 0;
        // With spawnTimeGun 10 and 2 s elapsed the slider reads 20; a spawn time of 0 or less
        // skips the loop and spawns at once.
        while (t < spawnTimeGun)
        {
            trainSliderGun.value = (t / spawnTimeGun) * 100;
            t += Time.deltaTime;
            yield return null;
        }
        // enable training controls
        trainGraphicGun.SetActive(true);
        trainButtonGun.gameObject.SetActive(true);
        trainSliderGun.gameObject.SetActive(false);
        // spawn unit
        SpawnSquadGun();
    }
    #endregion
    #region Navigation methods
    /// <summary>
    /// Enter the selection mode which allows the player to change a unit's destination.
    /// </summary>
    public void EnterSelectionMode()
    {
        selectingMapNode = true;
        // activate enemy clickable overlays
        foreach (EnemyMapEntity enemy in enemies)
        {
            enemy.targetButton.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Exit the selection mode, not allowing the player to change a unit's destination.
    /// </summary>
    public void ExitSelectionMode()
    {
        selectingMapNode = false;
        coordinatesOverlay.SetActive(false);
        // deactivate enemy clickable overlays
        foreach (EnemyMapEntity enemy in enemies)
        {
            enemy.targetButton.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Get the clicked coordinates and move the ally unit to the area.
    /// </summary>
    public void GetCoordinates()
    {
        RectTransform rt = map.GetComponent<RectTransform>();
        Vector3 coordinates = Input.mousePosition;
        // Mouse position is shifted to be relative to the screen centre, then offset by the map's
        // anchored position, for example (960,540) on a 1920x1080 screen with the map at (100,0)
        // gives (-100,0).
        coordinates = new Vector3(coordinates.x - Screen.width / 2, coordinates.y - Screen.height / 2, 0);
        coordinates = new Vector3(coordinates.x - rt.anchoredPosition.x, coordinates.y - rt.anchoredPosition.y, 0);
        // selectedUnit must be set before selection mode ends in a click, or this dereference
        // fails.
        selectedUnit.allyMapEntity.MoveToSelectedDestination(coordinates);
        ExitSelectionMode();
    }
    /// <summary>
    /// Move the ally unit to a map node's coordinates.
    /// </summary>
    /// <param name="node"></param>
    public void SetCoordinatesToDestination(MapNode node)
    {
        selectedUnit.allyMapEntity.MoveToSelectedDestination(node.GetComponent<RectTransform>().anchoredPosition);
        ExitSelectionMode();
    }
    /// <summary>
    /// Set the ally's destination coordinates towards the enemy.
    /// </summary>
    /// <param name="enemy"></param>
    public void SetCoordinatesToEnemy(EnemyMapEntity enemy)
    {
        selectedUnit.allyMapEntity.MoveToEnemy(enemy);
        ExitSelectionMode();
    }
    #endregion
    #region Alert methods
    /// <summary>
    /// Display an error message.
    /// </summary>
    /// <param name="message"></param>
    public void ErrorMessage(string message)
    {
        errorMessage.text = message;
        // A new error stops the running fade, so the fresh message restarts at full alpha.
        if (errorCoroutineRef != null) StopCoroutine(errorCoroutineRef);
        errorCoroutineRef = StartCoroutine(ErrorCoroutine());
    }
    /// <summary>
    /// Coroutine for fading the information box containing an error message in, displaying the message, then out again.
    /// </summary>
    /// <returns></returns>
    public IEnumerator ErrorCoroutine()
    {
        errorPanel.SetActive(true);
        CanvasGroup errorPanelGroup = errorPanel.GetComponent<CanvasGroup>();
        errorPanelGroup.alpha = 1;
        yield return new WaitForSeconds(2f);
        float t = 1;
        while (t > 0)
        {
            errorPanelGroup.alpha = t;
            // Alpha falls from 1 to 0 at twice frame time, so the fade-out takes about half a
            // second after the 2 s hold; the panel stays active with alpha near 0.
            t -= Time.deltaTime * 2f;
            yield return null;
        }
        yield return null;
    }
    /// <summary>
    /// Display an warning message.
    /// </summary>
    /// <param name="message"></param>
    public void WarningMessage(string message)
    {
        warningMessage.text = message;
        // The stored handle lets a new warning cancel the previous fade so the fresh message
        // restarts at full alpha.
        if (warningCoroutineRef != null) StopCoroutine(warningCoroutineRef);
        warningCoroutineRef = StartCoroutine(WarningCoroutine());
    }
    /// <summary>
    /// Coroutine for fading the information box containing an warning message in, displaying the message, then out again.
    /// </summary>
    /// <returns></returns>
    public IEnumerator WarningCoroutine()
    {
        warningPanel.SetActive(true);
        CanvasGroup warningPanelGroup = warningPanel.GetComponent<CanvasGroup>();
        warningPanelGroup.alpha = 1;
        yield return new WaitForSeconds(4f);
        // Starting at 2 keeps alpha at or above 1 for the first half second, then it fades over
        // the next half second, about 4.5-5 s shown in total.
        float t = 2;
        while (t > 0)
        {
            warningPanelGroup.alpha = t;
            t -= Time.deltaTime * 2f;
            yield return null;
        }
        yield return null;
    }
    #endregion
    #region Fight methods
    /// <summary>
    /// Inflict a set amount of damage on the Citadel.
    /// </summary>
    /// <param name="amount"></param>
    public void DamageCitadel(int amount)
    {
        CitadelHealth -= amount;
    }
    /// <summary>
    /// Inflict a set amount of damage on the Spaceport.
    /// </summary>
    /// <param name="amount"></param>
    public void DamageSpaceport(int amount)
    {
        SpaceportHealth -= amount;
    }
    /// <summary>
    /// Stop game and display game over screen.
    /// </summary>
    public void GameOver()
    {
        CitadelLost.Invoke();
    }
    /// <summary>
    /// Coroutine for pulsing the border of the Citadel health bar.
    /// </summary>
    /// <returns></returns>
    public IEnumerator DamageColor()
    {
        Color originalColor = new Color(1f, 1f, 1f, 0.25f);
        Color damageColor = new Color(1, 0f, 0f, 1f);
        citadelHealthPanel.color = damageColor;
        float t = 1;
        // Colour moves from full red back to the faint white over about one second.
        while (t > 0)
        {
            citadelHealthPanel.color = Color.Lerp(originalColor, damageColor, t);
            t -= Time.deltaTime;
            yield return null;
        }
    }
    /// <summary>
    /// Coroutine for pulsing the border of the Spaceport health bar.
    /// </summary>
    /// <returns></returns>
    public IEnumerator DamageSpaceportColor()
    {
        Color originalColor = new Color(1f, 1f, 1f, 0.25f);
        Color damageColor = new Color(1, 0f, 0f, 1f);
        spaceportHealthPanel.color = damageColor;
        float t = 1;
        while (t > 0)
        {
            spaceportHealthPanel.color = Color.Lerp(originalColor, damageColor, t);
            t -= Time.deltaTime;
            yield return null;
        }
    }
    /// <summary>
    /// [UI] Train a gunner unit.
    /// </summary>
    public void TrainGunner()
    {
        // set your mineral cost here
        if (Minerals >= 200)
        {
            Minerals -= 200;
        }
    }
    /// <summary>
    /// [UI] Train an incendiary unit.
    /// </summary>
    public void TrainIncendiary()
    {
        // set your salvage cost here
        if (Salvage >= 100)
        {
            Salvage -= 100;
        }

    }
    /// <summary>
    /// Automatic fight between two units per game cycle.
    /// </summary>
    public CombatOutcome RunCombat(AllyMapEntity ally, EnemyMapEntity enemy)
    {
        int allyHealth = ally.Health;
        int enemyHealth = enemy.Health;
        // Each round both sides are hit, so both can end at or below zero; health values on the
        // entities are not changed, only the returned outcome.
        while(allyHealth > 0 && enemyHealth > 0)
        {
            // Random.Range with ints excludes the upper bound, so strength 10 deals 5 to 9; a
            // strength of 0 or 1 deals 0 damage and, if the other side also deals 0, the loop
            // never ends.
            allyHealth -= UnityEngine.Random.Range(enemy.strength / 2, enemy.strength);
            enemyHealth -= UnityEngine.Random.Range(ally.strength/2, ally.strength);
        }

        return new CombatOutcome(allyHealth, enemyHealth);
    }
    #endregion
    #region Cutscenes
    /// <summary>
    /// Trigger scene on first ally death.
    /// </summary>
    public void FirstDeathScene()
    {
        deathFlag.Value = true;
    }

    public void FirstEnemyDefeatScene()
    {
        enemyDeathFlag.Value = true;
    }

    public void AllySpawnScene()
    {
        allySpawn.Value = true;
    }
    #endregion
}
/// <summary>
/// Structure holding the outcome of battle between allies and enemies.
/// </summary>
public struct CombatOutcome
{
    /// <summary>
    /// Either field may be negative after combat; a value at or below 0 means that side lost.
    /// </summary>
    public int allyHealth, enemyHealth;
    public CombatOutcome(int ally, int enemy)
    {
        allyHealth = ally;
        enemyHealth = enemy;
    }
}
