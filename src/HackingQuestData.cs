/*
 * Serializable state for one hacking quest: three flags plus quest, hacker and time numbers.
 */
using UnityEngine;
using ObraTix;
using UnityEngine.UI;
using DG.Tweening;

[System.Serializable]
public class HackingQuestData
{
    public bool isLock;
    public bool isStart;
    public bool isClear;
    public int questNum;
    public int hackerNum;
    public int questTime;
}
