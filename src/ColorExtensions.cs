/*
 * Returns fully transparent white; the receiver's value is not read.
 */
using UnityEngine;

public static class ColorExtensions {

    public static Color ClearWhite( this Color obj ) {
        return new Color( 1f, 1f, 1f, 0f );
    }
}
