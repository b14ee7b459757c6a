/*
 * Drives one enemy unit on the UI map. It spawns at the enemy base, picks neighbouring nodes at
 * random weighted by percentAdvance, and slides toward them each frame while the game is unpaused.
 * When no advance node exists, it registers as a base attacker and damages the citadel on a timer.
 * A target button kept on the coordinates overlay, and pointer presses on the enemy itself, let a
 * selected ally be sent against it. Contact with an Ally collider resolves combat through the
 * GameController, and health at zero or below runs Die.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EnemyMapEntity : MonoBehaviour, IPointerDownHandler {

    public MapNode currentMapNode;
    public int percentAdvance;
    public int percentNeutral;
    public bool moving;
    public bool attackingBase;
    public float moveSpeed;
    public int strength;
    public int health;
    public int maxHealth;
    public bool exitedInitialNode;
    public MapNode targetMapNode;
    public Transform targetButton;
    public RectTransform rect;
    public RectTransform targetButtonRect;
    public Slider healthbar;
    public float attackSpeed = 2.0f;

    private GameController gameController;
    private Coroutine movingCoroutine;

    public int Health {
        get {
            return health;
        }
        // Setting health also updates the healthbar slider; Start assigns maxHealth here so the
        // bar begins full.
        set {
            health = value;
            healthbar.maxValue = maxHealth;
            healthbar.value = health;

            if( health <= 0 ) {
                Die();
            }
        }
    }

    public void OnPointerDown( PointerEventData eventData ) {
        if( eventData.button == PointerEventData.InputButton.Right || eventData.button == PointerEventData.InputButton.Left ) {
            // Ignored when no ally is selected.
            if( gameController.selectedUnit != null ) {
                gameController.SetCoordinatesToEnemy( this );
            }
        }
    }

    public void Die() {

        // Markers attached to this enemy by an ally's MoveToEnemy go through RemoveTargetToGround
        // before the enemy is destroyed.
        MoveTarget[] targets = GetComponentsInChildren<MoveTarget>();

        foreach( MoveTarget target in targets ) {
            target.RemoveTargetToGround();
        }

        gameController.enemies.Remove( this );
        gameController.RemoveBaseAttacker( this );
        // Start reparented the target button to the overlay, so it is not a child and must be
        // destroyed separately.
        Destroy( targetButton.gameObject );
        Destroy( gameObject );

        // The first enemy death plays a scene; every later one shows a warning.
        if( !gameController.enemyHasDied ) {
            gameController.enemyHasDied = true;
            gameController.FirstEnemyDefeatScene();
        } else {
            gameController.WarningMessage( "Alien swarm defeated." );
        }
    }

    protected virtual void Awake() {
        gameController = GameObject.Find( "GameController" ).GetComponent<GameController>();
        rect = GetComponent<RectTransform>();
        targetButtonRect = targetButton.GetComponent<RectTransform>();
    }

    protected virtual void Start() {
        InitializeUnit();
        // The button is moved onto the coordinates overlay, and Update keeps it positioned over
        // the enemy.
        targetButton.SetParent( gameController.coordinatesOverlay.transform );
        targetButton.GetComponent<SelectEnemy>().enemyMapEntity = this;

        targetButton.GetComponent<Button>().onClick.AddListener( () => {
            gameController.SetCoordinatesToEnemy( this );
        } );

        // An enemy spawned while a node is being selected shows its button at once.
        if( gameController.selectingMapNode ) {
            targetButton.gameObject.SetActive( true );
        }

        Health = maxHealth;
    }

    protected virtual void Update() {
        // Keeps the button 15 units above the enemy's anchored position each frame.
        targetButtonRect.anchoredPosition = rect.anchoredPosition + new Vector2( 0, 15f );
    }
    
    public virtual void InitializeUnit() {
        currentMapNode = gameController.enemyBase;
        PlaceOnNode( currentMapNode );

        // A null choice means no movement starts. If the advance list was empty, ChooseNextNode
        // has already started a base attack.
        if( ChooseNextNode() != null ) {
            moving = true;
            StartCoroutine( MoveToNextDestination() );
        }
    }

    public IEnumerator MoveToNextDestination() {
        while( moving ) {

            while( gameController.paused ) {
                yield return null;
            }

            // Keeps moving toward targetMapNode and holds there after arrival until moving is
            // cleared or the coroutine is stopped.
            transform.localPosition = Vector3.MoveTowards( transform.localPosition, targetMapNode.transform.localPosition, moveSpeed * Time.deltaTime );
            yield return null;
        }
    }

    public void FindAndMoveToNextNode() {
        // Does nothing until exitedInitialNode is set.
        if( exitedInitialNode ) {
            if( ChooseNextNode() != null ) {  // select valid next node
                moving = true;
                StopAllCoroutines();
                StartCoroutine( MoveToNextDestination() );
            } else {
                moving = false;
            }
        }
    }

    public void PlaceOnNode( MapNode node ) {
        transform.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        transform.position = node.transform.position;
    }

    public MapNode ChooseNextNode() {
        MapNode nextNode = null;

        // Integer Random.Range excludes the maximum, so percent is 1 to 99. Example: with
        // percentAdvance 60, the unit advances on 1 to 59, which is 59 of 99 draws; otherwise a
        // neutral node is taken.
        int percent = Random.Range( 1, 100 );
        if( percent < percentAdvance ) {
            nextNode = GetRandomNodeByType( currentMapNode.advanceTiles );
            if( nextNode == null ) {
                BeginBaseAttack();
            }
        } else {
            nextNode = GetRandomNodeByType( currentMapNode.neutralTiles );
            if( nextNode != null ) {
                nextNode = GetRandomNodeByType( currentMapNode.neutralTiles );
            }
        }

        targetMapNode = nextNode;
        return targetMapNode;
    }

    public void BeginBaseAttack() {
        // Registration lets the GameController track this attacker, and Die removes it again.
        gameController.AddBaseAttacker( this );
        StopAllCoroutines();
        moving = false;
        attackingBase = true;
        StartCoroutine( BaseAttack() );
    }

    public IEnumerator BaseAttack() {
        while( attackingBase ) {

            while( gameController.paused ) {
                yield return null;
            }

            // The enemy deals strength every attackSpeed seconds and takes no damage in this loop.
            gameController.DamageCitadel( strength );
            yield return new WaitForSeconds( attackSpeed );
        }
    }

    public MapNode GetRandomNodeByType( List<MapNode> tiles ) {
        if( tiles.Count > 0 ) {
            // The index is 0 to Count - 1; an empty list yields null.
            int index = Random.Range( 0, tiles.Count );

            return tiles[index];
        }
        return null;
    }

    public void OnTriggerEnter2D( Collider2D other ) {
        // Ally health is written first, then this enemy's; either write can call Die.
        if( other.tag == "Ally" ) {
            Debug.LogWarning( "COMBAT SEQUENCE HERE." );
            CombatOutcome outcome = gameController.RunCombat( other.GetComponent<AllyMapEntity>(), this );
            other.GetComponent<AllyMapEntity>().Health = outcome.allyHealth;
            Health = outcome.enemyHealth;
        }
    }
}
