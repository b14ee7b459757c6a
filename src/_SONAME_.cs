/*
 * An empty ScriptableObject type that _SONAME_Manager collects.
 */
using UnityEngine;

public class _SONAME_ : ScriptableObject
{

}
