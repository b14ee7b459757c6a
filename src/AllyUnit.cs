/*
 * Makes an allied unit clickable on the map: a left or right pointer press selects it through its
 * unit frame, and other buttons are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AllyUnit : MonoBehaviour, IPointerDownHandler {
    
    public Button selectableButton;
    private GameController gameController;
    public GameObject selectionBox;
    public AllyMapEntity allyMapEntity;

    /// <summary>
    /// Both lookups run in Awake, so allyMapEntity is set before any pointer event arrives.
    /// </summary>
    public void Awake() {
        gameController = GameObject.Find( "GameController" ).GetComponent<GameController>();
        allyMapEntity = GetComponent<AllyMapEntity>();
    }

    public void Update() {

    }

    public void SelectUnit() {
        allyMapEntity.unitFrame.SelectUnit();
    }

    public void OnPointerDown( PointerEventData eventData ) {

        Debug.Log( "--ALLY UNIT-- OnPointerDown" );
        if( eventData.button == PointerEventData.InputButton.Left || eventData.button == PointerEventData.InputButton.Right ) {
            Debug.Log( "--ALLY UNIT-- InputButton.Left or InputButton.Right" );
            SelectUnit();
        }
    }
}
