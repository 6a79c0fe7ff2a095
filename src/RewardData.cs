/*
 * Bundles a task's rewards; TaskData fills only experience, gold and crystall.
 */
using UnityEngine;

[System.Serializable]
public class RewardData
{
    public int experience;
    public int gold;
    public int crystall;
    public FractionValute fractionValute;
    public FractionReputation fractionReputation;
}
