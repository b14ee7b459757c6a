/*
 * Drives one allied unit on the UI map. It places the unit at the ally base or at preset
 * coordinates, moves it each frame toward a move-target marker or an enemy, and runs a timed
 * exchange of damage with the spaceport. Movement and attack run as coroutines that wait while the
 * GameController is paused. Health changes go through the Health property, which refreshes the
 * unit frame's health bar and calls Die at zero or below. Die clears the selection, removes the
 * unit from the controller's ally list and destroys its frame, marker and object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AllyMapEntity : MonoBehaviour {

    public MapNode currentMapNode;
    public bool movingToCoordinates;
    public bool attackingBase;
    public float moveSpeed;
    public int strength;
    public int health;
    public int maxHealth;
    public bool exitedInitialNode;
    public MapNode targetMapNode;
    public Transform moveTarget;
    public Vector3 coordinatesDestination;
    public UIUnitButton unitFrame;

    private GameController gameController;
    private Coroutine movingCoroutine;

    public MapNode currentRegion;
    public AllyUnit allyUnit;
    public bool startAtCoordinates;
    public Vector3 startCoordinates;
    public float attackSpeed = 2.0f;

    public int Health {
        get {
            return health;
        }
        // The setter needs unitFrame assigned. maxValue is reset on every write so that a changed
        // maxHealth shows, and any value at or below zero calls Die.
        set {
            health = value;
            unitFrame.healthbar.maxValue = maxHealth;
            unitFrame.healthbar.value = health;

            if( health <= 0 ) {
                Die();
            }
        }
    }

    /// <summary>
    /// Unity defers Destroy to the end of the frame, so the code after Destroy(gameObject) still
    /// runs.
    /// </summary>
    public void Die() {
        if( movingCoroutine != null ) {
            StopCoroutine( movingCoroutine );
        }

        if( gameController.selectedUnit == allyUnit ) {
            gameController.selectedUnit = null;
            gameController.selectedUnitFrame = null;
            gameController.ExitSelectionMode();
        }

        Destroy( unitFrame.transform.parent.gameObject );
        gameController.allies.Remove( this );
        Destroy( moveTarget.gameObject );
        Destroy( gameObject );

        // The first-death scene plays only for a unit with CutsceneCharacter. An earlier death of
        // a unit without it leaves allyHasDied false, so no warning is shown for that death
        // either.
        if( !gameController.allyHasDied ) {
            if( GetComponent<CutsceneCharacter>() != null ) {
                gameController.FirstDeathScene();
                gameController.allyHasDied = true;
            }
        } else {
            gameController.WarningMessage( "Units defeated by Alien swarm." );
        }
    }

    protected virtual void Awake() {
        gameController = GameObject.Find( "GameController" ).GetComponent<GameController>();
        allyUnit = GetComponent<AllyUnit>();
    }

    protected virtual void Start() {
        InitializeUnit();
    }

    protected virtual void Update() {

    }

    public virtual void InitializeUnit() {
        currentMapNode = gameController.allyBase;

        // startCoordinates is applied as anchoredPosition; otherwise the unit is snapped onto the
        // ally base node.
        if( startAtCoordinates ) {
            GetComponent<RectTransform>().anchoredPosition = startCoordinates;
        } else {
            PlaceOnNode( currentMapNode );
        }
    }

    public void MoveToSelectedDestination( Vector3 coordinates ) {
        // The marker is moved under the unit's parent so its localPosition is in the same space
        // the unit moves in.
        moveTarget.SetParent( transform.parent );
        moveTarget.localPosition = coordinates;
        movingToCoordinates = true;

        // Only one movement coroutine runs at a time; a new order replaces the old one.
        if( movingCoroutine != null ) {
            StopCoroutine( movingCoroutine );
        }

        movingCoroutine = StartCoroutine( MoveToCoordinates() );
    }

    public void MoveToEnemy( EnemyMapEntity enemy ) {
        // Parenting the marker to the enemy makes it follow that enemy. The enemy's Die calls
        // RemoveTargetToGround on its MoveTarget children before it is destroyed.
        moveTarget.SetParent( enemy.transform );
        moveTarget.localPosition = Vector3.zero;
        movingToCoordinates = true;

        if( movingCoroutine != null ) {
            StopCoroutine( movingCoroutine );
        }

        movingCoroutine = StartCoroutine( MoveToEnemyPosition() );
    }

    public IEnumerator MoveToCoordinates() {
        // The loop keeps running after arrival, holding the unit on the marker, until
        // movingToCoordinates is cleared or the coroutine is stopped.
        while( movingToCoordinates ) {
            while( gameController.paused ) {
                yield return null;
            }
            transform.localPosition = Vector3.MoveTowards( transform.localPosition, moveTarget.localPosition, moveSpeed * Time.deltaTime );
            yield return null;
        }
    }

    public IEnumerator MoveToEnemyPosition() {
        while( movingToCoordinates ) {
            while( gameController.paused ) {
                yield return null;
            }
            // Chases the enemy's current localPosition each frame, so a moving enemy is followed.
            transform.localPosition = Vector3.MoveTowards( transform.localPosition, moveTarget.parent.localPosition, moveSpeed * Time.deltaTime );
            yield return null;
        }
    }

    public void PlaceOnNode( MapNode node ) {
        // anchoredPosition is zeroed first, then the world position is copied from the node.
        transform.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        transform.position = node.transform.position;
    }

    public void BeginBaseAttack() {
        // Stops the movement coroutines so they no longer pull the unit away during the attack.
        StopAllCoroutines();
        movingToCoordinates = false;
        attackingBase = true;
        StartCoroutine( BaseAttack() );
    }

    /// <summary>
    /// Example: health 10, spaceportStrength 3, attackSpeed 2. Hits land at 0, 2, 4 and 6 seconds
    /// and health goes 7, 4, 1, -2; the fourth hit calls Die, and its destroy ends the loop.
    /// </summary>
    public IEnumerator BaseAttack() {
        while( attackingBase ) {

            while( gameController.paused ) {
                yield return null;
            }

            gameController.DamageSpaceport( strength );
            Health -= gameController.spaceportStrength;
            yield return new WaitForSeconds( attackSpeed );
        }
    }
}
