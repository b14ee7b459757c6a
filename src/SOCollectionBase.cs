/*
 * An empty serializable base type that SOCollectionGeneric derives from.
 */
using UnityEngine;

[System.Serializable]
public class SOCollectionBase
{

}
