/*
 * Click handler for an overlay location. Only a right press acts: it sends mapNode to the
 * GameController as the selected unit's destination, or shows an error when no unit is selected.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class OverlayLocationTarget : MonoBehaviour, IPointerDownHandler
{
	GameController gameController;
	public MapNode mapNode;
	void Awake()
	{
		gameController = GameObject.Find("GameController").GetComponent<GameController>();
	}
	
	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// Left presses do nothing here, unlike BaseTarget, which handles both buttons.
		if (eventData.button == PointerEventData.InputButton.Right)
		{
			if(gameController.selectedUnit != null)
			{
				gameController.SetCoordinatesToDestination(mapNode);
			}
			else
			{
				gameController.ErrorMessage("You must select a unit to move");
			}
		}
	}
}
