/// <summary>
/// UI constants shared by the scripts.
/// </summary>
public class _UIData
{
    /// <summary>
    /// The index of each window in PopupManager.popupWindow; OpenPopup(int) takes these values.
    /// popupWindow holds 36 windows (indexes 0 to 35). Indexes 17, 19, 21 and 24 are windows no
    /// script opens by name, so they have no name here.
    /// </summary>
    public enum _Popup
    {
        Main = 0,
        Figure = 1,
        PCOption = 2,
        Quest = 3,
        Relic = 4,
        Shop = 5,
        Honorific = 6,
        Customize = 7,
        Mailbox = 8,
        Message = 9, // PopupMessage
        Attendance = 10,
        BuyConfirm = 11, // ShopManager's buy confirmation
        Warning = 12,
        Coupon = 13,
        DrawMode = 14,
        SNS = 15,
        ShopInGame_NoAds = 16,
        Reward = 18, // RewardPopup
        EventCat = 20,
        GameOver = 22,
        PartsShop = 23,
        PartDetail = 25, // FigurePartsManager's part detail
        AdsOption = 26,
        SaveWindow = 27,
        LoadWindow = 28,
        HackingQuest = 29,
        RankingWindow = 30,
        Puzzle = 31, // HackingManager's puzzle
        RankingReward = 32,
        CheckMidEnd = 33,
        Language = 34, // SettingManager's language choice
        AttendanceReward = 35
    }
}
