/*
 * Serializable tile record: grid coordinates and a tile number.
 */
using UnityEngine;
using System;

[System.Serializable]
public struct TileStruct {
    public int x;
    public int y;
    public int tileNo;
}
