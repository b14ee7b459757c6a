using System.Collections.Generic;

/// <summary>
/// Queue and stack operations on List: Enqueue and Push add at the end, Dequeue takes the first
/// element, Peek returns the last.
/// </summary>
public static class ListExtensions {

    public static void Enqueue<T>( this List<T> list, T item ) {
        list.Add( item );
    }

    public static T Dequeue<T>( this List<T> list ) {
        T item = list[0];
        list.RemoveAt( 0 );
        return item;
    }

    public static void Push<T>( this List<T> list, T item ) {
        list.Add( item );
    }

    public static T Peek<T>( this List<T> list ) {
        return list[list.Count - 1];
    }

    public static void RemoveLast<T>( this List<T> list, T item ) {
        int index = list.LastIndexOf( item );
        if( index >= 0 ) {
            list.RemoveAt( index );
        }
    }

    /// <summary>
    /// Reorders the list in place at random with UnityEngine.Random.
    /// </summary>
    public static void Shuffle<T>( this List<T> list ) {
        for( int i = list.Count - 1; i > 0; i-- ) {
            int j = UnityEngine.Random.Range( 0, i + 1 );
            T item = list[i];
            list[i] = list[j];
            list[j] = item;
        }
    }
}
