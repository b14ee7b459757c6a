/*
 * Click handler for the map background. A left or right press asks the GameController to take
 * coordinates for the selected unit. Without a selected unit, it shows an error instead.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MapOverlay : MonoBehaviour, IPointerDownHandler
{
	GameController gameController;
	// Use this for initialization
	void Awake()
	{
		// Needs an object named GameController, carrying that component, in the scene when this
		// awakes.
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
				gameController.GetCoordinates();
			}
			else
			{
				gameController.ErrorMessage("You must select a unit to move");
			}
		}
	}
}
