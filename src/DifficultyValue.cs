/*
 * Serializable pairing of a difficulty number with a width value.
 */
using UnityEngine;


[System.Serializable]
public struct DifficultyValue
{
    public int difficulty;
    public int width;
}
