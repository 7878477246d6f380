using System.Collections.Generic;
using UnityEngine;
using ObraTix;

[System.Serializable]
public class FigurePart
{
    public int partLevel;
    public int partPiece;
}

[System.Serializable]
public class Relic
{
    public int maxLevel;
    public double value;
    public double dValue;
}
[System.Serializable]
public class PartsSkill
{
    public PartsSkillDetail[] partsSkillDetail;
}
[System.Serializable]
public class PartsSkillDetail
{
    public CustomizeSkill skill;
    public double skillValue;
}

[System.Serializable]
public class Customize
{/// <summary>
/// 커스터마이징
/// </summary>
    public ProtectedInt equip;
    public List<ProtectedBool> isGet = new List<ProtectedBool>();
}
[System.Serializable]
public class CustomizeOptionList
{
    /// <summary>
    /// 커스터마이징 json형식
    /// </summary>
    public List<CustomizeOption> customize_option = new List<CustomizeOption>();
    public List<GameObject> customize_obj = new List<GameObject>();
    public List<Sprite> customize_sprite = new List<Sprite>();
}

[System.Serializable]
public class CustomizeOption
{
    public CustomizeQuest quest;
    public int questValue;
    public CustomizeSkill skill;
    public double skillValue;
}
