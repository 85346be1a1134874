/*
 * Enumerates four character classes: witch, dwarf, elf and warrior.
 */
using UnityEngine;

public enum CharacterClasses
{
  WITCH,
  DWARF,
  ELF,
  WARRIOR
}
