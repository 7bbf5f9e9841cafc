/*
 * Shuffles an int array in place with Unity's Random.
 */
using UnityEngine;

public static class ArrayShuffler
{
    /// <summary>
    /// Fisher-Yates shuffle in place.
    /// </summary>
    public static void Shuffle (int[] array) {
        for (int i = array.Length - 1; i > 0; i--) {
            // The exclusive upper bound makes j range from 0 to i.
            int j = Random.Range (0, i + 1);
            int temp = array[i];
            array[i] = array[j];
            array[j] = temp;
        }
    }
}
