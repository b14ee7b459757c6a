/*
 * Moves an enemy across map nodes in world space. It starts on currentMapNode, picks a random
 * advance or neutral neighbour, and moves toward it each frame; with no advance neighbour, it
 * attacks the citadel every 2 seconds. Unlike EnemyMapEntity, its coroutines do not wait on pause,
 * and PlaceOnNode reparents the unit under the node. Move offers an instant hop to a random
 * neighbour instead of gradual movement.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemyUnit : MonoBehaviour {

    public MapNode currentMapNode;
    public int percentAdvance;
    public int percentNeutral;
    public bool moving;
    public bool attackingBase;
    public float moveSpeed;
    public int strength;
    public bool exitedInitialNode;
    public MapNode targetMapNode;

    private GameController gameController;

    private void Start() {
        // gameController must be found before InitializeUnit, because an empty advance list starts
        // a base attack that uses it. currentMapNode must already be assigned.
        gameController = GameObject.Find( "GameController" ).GetComponent<GameController>();
	    InitializeUnit();
    }

    public IEnumerator MoveToNextDestination() {
        while (moving) {
            // Runs until moving is cleared, holding the unit on the target after arrival.
            transform.position = Vector3.MoveTowards( transform.position, targetMapNode.transform.position, moveSpeed * Time.deltaTime );
            yield return null;
        }
    }

    private void Update() {

    }

    public void InitializeUnit() {
        PlaceOnNode( currentMapNode );

        // Null means no move started, though a base attack may already be running.
        if( ChooseNextNode() != null ) {
            moving = true;            
            StartCoroutine( MoveToNextDestination() );
        }
    }

    public void FindAndMoveToNextNode() {
        if( exitedInitialNode ) {
            // Takes the reached node as current before choosing again, so the next choice starts
            // from there. If no node is found, the unit stops.
            currentMapNode = targetMapNode;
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
        // Parenting to the node and zeroing anchoredPosition centres the unit on it.
        transform.SetParent( node.transform );	
        transform.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
    }

    public MapNode ChooseNextNode() {
        MapNode nextNode;

        // percent is 1 to 99 here, unlike Move's 0 to 99.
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

    /// <summary>
    /// Unlike EnemyMapEntity, this does not register the unit as a base attacker.
    /// </summary>
    public void BeginBaseAttack() {
        StopAllCoroutines();
        moving = false;
        attackingBase = true;
        StartCoroutine( BaseAttack() );
    }

    public IEnumerator BaseAttack() {
        while( attackingBase ) {
            gameController.DamageCitadel( strength );
            // Uses a fixed 2 second interval, and the loop keeps running while the game is paused.
            yield return new WaitForSeconds( 2f );
        }
    }

    public MapNode GetRandomNodeByType( List<MapNode> tiles ) {
        if( tiles.Count > 0 ) {
            int index = Random.Range( 0, tiles.Count );

            return tiles[index];
        }
        return null;
    }

    public void Move() {
        MapNode newNode;

        // Example: with percentAdvance 30, the unit advances on 0 to 29, which is 30 of 100 draws.
        // An empty list for the chosen type leaves the unit in place rather than trying the other
        // type.
        int percent = Random.Range( 0, 100 );
        if( percent < percentAdvance ) {
            if( currentMapNode.advanceTiles.Count > 0 ) {
                int index = Random.Range( 0, currentMapNode.advanceTiles.Count );

                newNode = currentMapNode.advanceTiles[index];
                PlaceOnNode( newNode );
                currentMapNode = newNode;
            }
        } else {
            if( currentMapNode.neutralTiles.Count > 0 ) {
                int index = Random.Range( 0, currentMapNode.neutralTiles.Count );

                newNode = currentMapNode.neutralTiles[index];
                PlaceOnNode( newNode );
                currentMapNode = newNode;
            }
        }
    }
}
