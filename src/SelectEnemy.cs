/*
 * Click handler on an enemy marker. A left or right press has the GameController aim the selected
 * unit at this enemyMapEntity, or shows an error if no unit is selected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SelectEnemy : MonoBehaviour, IPointerDownHandler
{
	GameController gameController;
	public EnemyMapEntity enemyMapEntity;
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

	public void OnPointerDown(PointerEventData eventData)
	{
		if(eventData.button == PointerEventData.InputButton.Left || eventData.button == PointerEventData.InputButton.Right)
		{
			if(gameController.selectedUnit != null)
			{
				// This targets the enemy entity itself rather than a map node.
				gameController.SetCoordinatesToEnemy(enemyMapEntity);
			}
			else
			{
				gameController.ErrorMessage("You must select a unit to move");
			}
		}
	}
}
