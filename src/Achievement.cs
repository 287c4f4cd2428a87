/*
 * Serializable data for one achievement: an id, a description, its aType, parallel per-level
 * targets and cash rewards, and the current level, last claimed level and progress value.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Achievement
{
    public string id;
    public string description;

    public enum aType
    {
        KillsArena,
        KillsTank,
        KillsMech,
        TopSpeed,
        BombsPicked,
        HealthPicked,
        TotalCash
    }

    public aType type;

    public int currentLevel;
    public int lastClaimedLevel;
    public int currentValue;

    public List<int> levels = new List<int>();
    public List<int> cashRewards = new List<int>();
}
