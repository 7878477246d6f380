/*
 * Serializable quest records. Quest holds a level and a value, and NeedQuest pairs ProtectedInt
 * rewards with double values.
 */
using System.Collections.Generic;
using UnityEngine;
using ObraTix;

[System.Serializable]
public class Quest
{
    public int level;
    public double value;
}

[System.Serializable]
public class NeedQuest
{
    public List<ProtectedInt> reward = new List<ProtectedInt>();
    public List<double> value = new List<double>();
}
