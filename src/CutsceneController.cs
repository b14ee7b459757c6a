/*
 * Plays three scripted spawn scenes through the GameController. Each public Spawn method starts a
 * coroutine that spawns two gun squads half a second apart at fixed map positions. It then waits
 * five seconds and shows the primary objective as a warning. The three scenes differ only in where
 * the squads appear. The controller is found in Awake, so it must already exist in the scene
 * before any scene starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BrabeRa.EventFlags;

public class CutsceneController : MonoBehaviour
{
	GameController gameController;
	public Flag flagAssault;
	// Use this for initialization
	void Awake()
	{
		gameController = GameObject.Find("GameController").GetComponent<GameController>();
	}
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}

	public void SpawnAssault()
	{
		// The coroutine runs on this component, so disabling or destroying it stops the scene
		// partway through.
		StartCoroutine(SpawnAssaultScene());
	}

	public void SpawnReport()
	{
		StartCoroutine(SpawnReportScene());
	}

	public void SpawnRally()
	{
		StartCoroutine(SpawnRallyScene());
	}

	public IEnumerator SpawnAssaultScene()
	{
		// Timeline: the first squad appears at 0.5 s, the second at 1.0 s, and the objective
		// message at 6.0 s.
		yield return new WaitForSeconds(.5f);
		gameController.SpawnSquadGunCutscene(new Vector3(130, 45, 0));
		yield return new WaitForSeconds(.5f);
		gameController.SpawnSquadGunCutscene(new Vector3(50, 100, 0));
		yield return new WaitForSeconds(5);

		gameController.WarningMessage("Primary Objective: Units must reach and destroy the Ardoris Spaceport");
		yield return null;
	}

	public IEnumerator SpawnReportScene()
	{
		yield return new WaitForSeconds(.5f);
		gameController.SpawnSquadGunCutscene(new Vector3(95, -24, 0));
		yield return new WaitForSeconds(.5f);
		gameController.SpawnSquadGunCutscene(new Vector3(-15, 80, 0));
		yield return new WaitForSeconds(5);

		gameController.WarningMessage("Primary Objective: Units must reach and destroy the Ardoris Spaceport");
		yield return null;
	}

	public IEnumerator SpawnRallyScene()
	{
		yield return new WaitForSeconds(.5f);
		gameController.SpawnSquadGunCutscene(new Vector3(-135, 0, 0));
		yield return new WaitForSeconds(.5f);
		gameController.SpawnSquadGunCutscene(new Vector3(-45, -95, 0));
		yield return new WaitForSeconds(5);

		gameController.WarningMessage("Primary Objective: Units must reach and destroy the Ardoris Spaceport");
		yield return null;
	}
}
