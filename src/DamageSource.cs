/*
 * Contract for player-damaging sources: damage, blockability, hit direction and GameObject.
 */
using UnityEngine;

public interface DamageSource {
    int DamagePlayer(CharacterClass player);

    bool Blockable {
        get;
    }

    float DamageDirection(CharacterClass player);

    GameObject gameObj {
        get;
    }
}
