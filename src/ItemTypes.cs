/*
 * Declares the DamageType and ItemType enumerations used elsewhere.
 */
using UnityEngine;

public enum DamageType {
    Slash,
    Crush,
    Pierce,
    Neutral
};

public enum ItemType {
    Gold,
    Food,
    Rune
};
