using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A place on the map. Swarms walk from node to node through its advance and neutral tiles; it
/// moves a swarm on when the swarm reaches it, and an ally reaching the spaceport attacks it.
/// </summary>
public class MapNode : MonoBehaviour {

    public List<MapNode> advanceTiles;
    public List<MapNode> neutralTiles;

    private GameController gameController;

    private void Awake() {
        gameController = GameObject.Find( "GameController" ).GetComponent<GameController>();
    }

    private void OnTriggerEnter2D( Collider2D other ) {
        EnemyMapEntity enemy = other.GetComponent<EnemyMapEntity>();
        if( enemy != null && enemy.targetMapNode == this ) {
            enemy.currentMapNode = this;
            enemy.FindAndMoveToNextNode();
        }

        // EnemyUnit takes the reached node as current itself.
        EnemyUnit unit = other.GetComponent<EnemyUnit>();
        if( unit != null && unit.targetMapNode == this ) {
            unit.FindAndMoveToNextNode();
        }

        AllyMapEntity ally = other.GetComponent<AllyMapEntity>();
        if( ally != null && this == gameController.enemyBase ) {
            ally.BeginBaseAttack();
        }
    }

    private void OnTriggerExit2D( Collider2D other ) {
        EnemyMapEntity enemy = other.GetComponent<EnemyMapEntity>();
        if( enemy != null ) {
            enemy.exitedInitialNode = true;
        }

        EnemyUnit unit = other.GetComponent<EnemyUnit>();
        if( unit != null ) {
            unit.exitedInitialNode = true;
        }
    }
}
