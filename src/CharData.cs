using ObraTix;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;


// 저장하는 class
[Serializable]
public class CharData
{

    /// <summary>
    /// Coin and hammer are plain doubles, unlike the protected fields below.
    /// </summary>
    public double coin; // 코인
    public double hammer;
    public ProtectedInt mainLevel; // 레벨
    public ProtectedInt gam; // 캠광고
    public ProtectedInt stage; // 진행 라운드
    public ProtectedInt hStage; // 최고 진행 라운드
    public ProtectedInt formatCount; // 포매팅 누적 횟수
    public ProtectedInt adsCount; // 광고 보기 누적 횟수
    public ProtectedInt autoGrade;//gam  자동강화 등급
    public int sumHacking;

    /// <summary>
    /// Nested saved types, so their fields are part of this save too.
    /// </summary>
    public TimeList timeList;
    public ShopInfo shopInfo;

    /// <summary>
    /// Lists start empty so a fresh save has no null lists.
    /// </summary>
    public List<int> skill = new List<int>(); // 보유스킬
    public List<int> upgrade = new List<int>(); // 스킬강화 레벨
    public List<FigurePart> parts = new List<FigurePart>(); //파츠 강화 정보, 옵션정보까지 저장 
    public List<int> relic = new List<int>(); // 유물

    public ProtectedBool noBoss; // 보스 장착했는지만 확인

    public ProtectedBool muteMusic;
    public ProtectedBool muteSound;

    // 퀘스트
    public List<Quest> quest = new List<Quest>(); // 퀘스트 완료 바이너리 및 보상 수령 바이너리 
    public bool isReview; // 리뷰 팝업을 확인했는가

    public List<Customize> customize = new List<Customize>(); // 커스텀
    public int relicTable;

    public int reboot; // 재부팅 배율
    public ProtectedInt cPiece;
    public ProtectedInt fPiece;
    public bool isPush;

    public bool isBenchMark;
    public bool isBenchMark2;

    // 쿠폰
    public int bPartFree;
    public int rPartFree;
    public int rankRewardNum;
    /// <summary>
    /// One flag per coupon tier, for tiers 0, 10, 20, 30, 40 and 50.
    /// </summary>
    public List<bool> coupon = new List<bool>(); // 0,10,20,30,40,50
    public bool isCouponReset;

    // 언어 설정
    public string language;

    // 플레이어 퍼즐 index
    public List<PuzzleUserData> figurePuzzle = new List<PuzzleUserData>();
    public List<PuzzleUserData> customizingPuzzle = new List<PuzzleUserData>();

    // 플레이어 해킹퀘스트 정보
    public List<HackingQuestData> hackingQuestData = new List<HackingQuestData>();
}
