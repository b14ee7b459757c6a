/*
 * An asset type that collects _SONAME_ objects through SOCollector and adds nothing of its own.
 */
using UnityEngine;

namespace BrabeRa.SOCollection{
[CreateAssetMenu()]
public class _SONAME_Manager : SOCollector<_SONAME_>
{

}
}
