using ObraTix;
using System;
using UnityEngine;

/// <summary>
/// Serialized as part of saved data, so renaming or removing fields changes what stored saves load
/// into.
/// </summary>
[Serializable]
public class TimeList
{
    public ProtectedString exitTime;
    /// <summary>
    /// Kept as a plain long, unlike the protected fields around it.
    /// </summary>
    public long exitElapsedTime;
    public ProtectedString lastRewardTime;
    public ProtectedInt freeGetTime;
    public ProtectedInt freeRefreshTime;
    public ProtectedInt etcItem1;
    public ProtectedInt etcItem2;
    public ProtectedInt skill1Time; // 자동히팅
    public ProtectedInt skill2Time;
    public ProtectedInt skill3Time;
    public ProtectedInt skill4Time; // 자동 강화
    public ProtectedInt skill5Time; // 옛날 우주선 예약
    public ProtectedInt skill6Time; // 양자 컴퓨터 예약
    public ProtectedInt autoUpgradeTime; // 자동 강화 시간
    public ProtectedInt rankRewardTime; // 랭킹 보상 시간
}
