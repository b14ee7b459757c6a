using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unit frame in the frame panel. Its button selects the unit for a move order.
/// </summary>
public class UIUnitButton : MonoBehaviour {

    public Slider healthbar;
    public AllyUnit allyUnit;

    private GameController gameController;

    public void Awake() {
        gameController = GameObject.Find( "GameController" ).GetComponent<GameController>();
    }

    public void SelectUnit() {
        gameController.selectedUnit = allyUnit;
        gameController.selectedUnitFrame = this;
        gameController.coordinatesOverlay.SetActive( true );
        gameController.EnterSelectionMode();
    }
}
