/*
 * Serializable puzzle data. PuzzleUserData keeps a completion flag and per-piece flags, and
 * puzzleData holds a base sprite and piece sprites.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using ObraTix;

[System.Serializable]
public class PuzzleUserData
{
    public bool isComplete;
    public List<bool> piece = new List<bool>();
}

[System.Serializable]
public class puzzleData
{
    public Sprite basePuzzle;
    public Sprite[] puzzlePiece;
}
