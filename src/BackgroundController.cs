/*
 * Swaps the background image by name through an ImageFader. It can be called through a static
 * entry point, which uses the instance stored in Start, or through the instance method.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundController : MonoBehaviour {


    public ImageFader backgroundFader;
    public List<BackgroundRegions> backgrounds;

    static BackgroundController instance;

    private void Start() {
        instance = this;
    }

    public static void sChangeBackground( string name ) {
        // Find returns the first entry with that name; an unknown name leaves the background
        // unchanged.
        BackgroundRegions b = instance.backgrounds.Find( B => B.name == name );
        if( b != null) {
            instance.backgroundFader.ChangeImage( b.sprite );
        }
    }
	
    public void ChangeBackground( string name ) {
        BackgroundRegions b = backgrounds.Find( B => B.name == name );
        if( b != null) {
            backgroundFader.ChangeImage( b.sprite );
        }
    }

    [System.Serializable]
    public class BackgroundRegions {
        public string name;
        public Sprite sprite;
    }
}
