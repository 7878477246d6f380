/*
 * Serializable reward record: reward, reward count and a chance value.
 */
using UnityEngine;

[System.Serializable]
public class HackingQuest
{
    public int reward;
    public int rewardNum;
    public int chance;
}
