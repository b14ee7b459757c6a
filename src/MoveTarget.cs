using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MoveTarget : MonoBehaviour {
    public AllyMapEntity allyMapEntity;

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void RemoveTargetToGround()
    {
        // Reparents to the grandparent first, so anchoredPosition is read relative to that new
        // parent.
        transform.SetParent(transform.parent.parent);
        allyMapEntity.MoveToSelectedDestination(GetComponent<RectTransform>().anchoredPosition);
    }
}
