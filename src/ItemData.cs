/*
 * Serializable data shapes for figure parts, relics, parts skills and customize options, plus the
 * two enums naming a customize option's effect and unlock condition.
 */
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
    /// <summary>
    /// Each entry pairs one CustomizeSkill with its amount.
    /// </summary>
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
    /// <summary>
    /// Initialized here, so the list is never null even when nothing fills it.
    /// </summary>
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

/// <summary>
/// The effect a customize option gives (CustomizeOption.skill, PartsSkillDetail.skill).
/// </summary>
public enum CustomizeSkill
{
    /// <summary>
    /// 없음 is value 0, so a CustomizeOption or PartsSkillDetail whose skill is never set holds it.
    /// </summary>
    없음,
    전체데미지,
    탭데미지,
    해당피규어데미지,
    피규어데미지,
    치명타확률,
    치명타데미지,
    골렘드롭코인,
    고양이드롭코인,
    고양이출현확률,
    랜덤보석드롭확률,
    전체드롭코인,
    피규어데미지전환,
    최종데미지,
    최종데미지_누적
}

/// <summary>
/// What unlocks a customize option (CustomizeOption.quest, checked against questValue).
/// </summary>
public enum CustomizeQuest
{
    /// <summary>
    /// 없음 is value 0, the quest of any CustomizeOption that never sets one.
    /// </summary>
    없음,
    광고횟수,
    다이아,
    스테이지클리어,
    포맷횟수,
    이벤트,
    퍼즐,
    설날이벤트
}
