using UnityEngine;

/// <summary>
/// Shows and hides the map panel through its CanvasGroup, so the units on it keep moving while it
/// is hidden.
/// </summary>
public class MapController : MonoBehaviour {

    public CanvasGroup mapPanel;

    public void OpenMap() {
        mapPanel.alpha = 1;
    }

    public void CloseMap() {
        mapPanel.alpha = 0;
    }
}
