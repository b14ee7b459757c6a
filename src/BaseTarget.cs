/*
 * Click handler on a map node marker. A left or right press passes this marker's mapNode to the
 * GameController as the destination for the selected unit. If no unit is selected, it shows an
 * error instead.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BaseTarget : MonoBehaviour, IPointerDownHandler
{
	public MapNode mapNode;
	GameController gameController;
	void Awake()
	{
		// The controller is found by object name when this awakes, so the scene needs an object
		// named GameController that carries that component.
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
		Debug.Log("Doing the click");
		if(eventData.button == PointerEventData.InputButton.Left){
			if(gameController.selectedUnit != null)
			{
				gameController.SetCoordinatesToDestination(mapNode);
			}
			else
			{
				gameController.ErrorMessage("You must select a unit to move");
			}
		}

		// The right button takes the same path as the left. Other buttons do nothing.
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
