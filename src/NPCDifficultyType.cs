/*
 * NPC difficulty levels run from hardest to easiest: Difficulty at 0, Middle at 1, Easy at 2.
 */
using UnityEngine;

public enum NPCDifficultyType
{
    Difficulty,
    Middle,
    Easy
}
