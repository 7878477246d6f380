/*
 * Keeps the player's save record cData in memory, stores it as a Base64 binary blob in protected
 * prefs, and keeps its countdown timers running both in play and while the app is away. On Awake
 * the stored blob is checked and read, then MoveCharData reshapes it to the current list sizes,
 * InitSetting fills defaults and TimeSetting ages the timers by the time away. MoveCharData also
 * starts WasteTime, the once-a-second loop that counts timers down and refreshes their labels.
 * Saves run every 30 real seconds and whenever the app pauses or loses focus, when local
 * notifications are also scheduled; coming back cancels them.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ObraTix;
using System.Runtime.Serialization.Formatters.Binary;

public class PlayerData : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so other scripts can only use it after this object has awoken.
	/// </summary>
	public static PlayerData instance;
	public string checkTimeSetting;
	public CharData cData;
	/// <summary>
	/// Set to true by LoadData when the stored blob is present but fails verification; the record
	/// is then left unloaded.
	/// </summary>
	public ProtectedBool isHack;

	public Image autoFill;
	public GameObject DropItemP;
	/// <summary>
	/// Activated by TimeSetting when the offline coin reward computed for the time away is greater
	/// than 1.
	/// </summary>
	public GameObject offlineCoinBox;

	/// <summary>
	/// Per-tab item counts; MoveCharData pads or trims each saved customize[i].isGet list to
	/// tabNum[i] entries.
	/// </summary>
	public int[] tabNum;//실제 사용 max 초기화 용도
	public int[] maxFigurePuzzle; //max 초기화 용도
	public int[] maxCustomizingPuzzle; //max 초기화 용도

	/// <summary>
	/// Loading here rather than in Start lets other scripts read cData from their own Start.
	/// </summary>
	private void Awake()
	{
		instance = this;
		LoadData();
	}

	/// <summary>
	/// Started by name, the loop runs while this object is active; pending notifications are
	/// cleared because the player is now in the game.
	/// </summary>
	void Start()
	{
		StartCoroutine("AutoSave");
		Assets.SimpleAndroidNotifications.NotificationManager.CancelAll();
	}

	/// <summary>
	/// Called when the app is left, just before SaveData, so notifications reflect the state being
	/// saved.
	/// </summary>
	public void SetAlarm()
	{
		// Clearing first keeps repeated pauses and focus losses from stacking duplicate
		// notifications.
		Assets.SimpleAndroidNotifications.NotificationManager.CancelAll();

        // The offline coin reminder is only useful when figures deal damage, which is the same
        // condition TimeSetting uses to grant offline coins.
        if (PlayManager.instance.figuresDamage > 0)
        {
            ScheduleCustom();
        }

        // One notification per slot whose quest is running but not cleared, fired after that
        // slot's remaining questTime seconds.
        if (cData.isPush)
        {
            for (int i = 0; i < 5; i++)
            {
                if (cData.hackingQuestData[i].isStart == true && cData.hackingQuestData[i].isClear == false)
                {
                    ScheduleCustom2(i, cData.hackingQuestData[i].questTime);
                }
            }
        }
    }

	/// <summary>
	/// Schedules one notification 21600 seconds (six hours) ahead whose title shows the coins
	/// OfflineGold gives for that same span.
	/// </summary>
	public void ScheduleCustom()
	{
		var notificationParams = new Assets.SimpleAndroidNotifications.NotificationParams
		{
			Id = Assets.SimpleAndroidNotifications.NotificationIdHandler.GetNotificationId(),
			Delay = TimeSpan.FromSeconds(21600),
			Title = UIManager.instance.ShowCoin(PlayManager.instance.OfflineGold(21600)) + " 코인 획득 가능",
			Message = "피규어 업그레이드 하러가볼까요?",
			Ticker = "Notification with callback",
			Sound = true,
			Vibrate = true,
			Vibration = new[] { 1000, 1000 },
			Light = true,
			LightOnMs = 1000,
			LightOffMs = 1000,
			LightColor = Color.red,
			SmallIcon = Assets.SimpleAndroidNotifications.NotificationIcon.Coin,
			SmallIconColor = new Color(0, 0.5f, 0),
			LargeIcon = "app_icon",
			ExecuteMode = Assets.SimpleAndroidNotifications.NotificationExecuteMode.Inexact,
			CallbackData = "notification created at " + DateTime.Now
		};

		Assets.SimpleAndroidNotifications.NotificationManager.SendCustom(notificationParams);
	}

    /// <summary>
    /// num is a hacking slot index from 0 to 4, and time is the delay in seconds; the reward type
    /// and count come from the HackingManager list entry that the slot's questNum points to.
    /// </summary>
    public void ScheduleCustom2(int num, int time)
    {
        string rewardText = string.Empty;
        string rewardNum = HackingManager.instance.list[cData.hackingQuestData[num].questNum].rewardNum.ToString();
        // Only reward types 0, 1 and 2 have a label; any other value leaves rewardText empty, so
        // the message starts with the count.
        switch (HackingManager.instance.list[cData.hackingQuestData[num].questNum].reward)
        {
            case 0:
                rewardText = "보석";
                break;
            case 1:
                rewardText = "상급 커스터마이징 조각";
                break;
            case 2:
                rewardText = "상급 피규어 조각";
                break;
        }

        var notificationParams = new Assets.SimpleAndroidNotifications.NotificationParams
        {
            Id = Assets.SimpleAndroidNotifications.NotificationIdHandler.GetNotificationId(),
            Delay = TimeSpan.FromSeconds(time),
			Title = "해킹 퀘스트가 완료되었어요.",
			Message = rewardText + " " + rewardNum + "개 획득가능!",
            Ticker = "Notification with callback",
            Sound = true,
            Vibrate = true,
            Vibration = new[] { 1000, 1000 },
            Light = true,
            LightOnMs = 1000,
            LightOffMs = 1000,
            LightColor = Color.red,
            SmallIcon = Assets.SimpleAndroidNotifications.NotificationIcon.Clock,
            SmallIconColor = new Color(0, 0.5f, 0),
            LargeIcon = "app_icon",
            ExecuteMode = Assets.SimpleAndroidNotifications.NotificationExecuteMode.Inexact,
            CallbackData = "notification created at " + DateTime.Now
        };

        Assets.SimpleAndroidNotifications.NotificationManager.SendCustom(notificationParams);
    }

    /// <summary>
    /// Leaving saves state and schedules notifications; coming back cancels them, refreshes click
    /// damage, cases and figures, then applies the time away through TimeSetting.
    /// </summary>
    void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			Debug.Log("pause");
			SetAlarm();
			SaveData();
		}
		else
		{
			Debug.Log("unpause");
			Assets.SimpleAndroidNotifications.NotificationManager.CancelAll();
			PlayManager.instance.SetClickDamage(false);
			CustomizeManager.instance.SetCase();
            FigureManager.instance.SetFigure();
            TimeSetting();
		}
	}
	/// <summary>
	/// Mirrors the pause handler but does not call TimeSetting on regaining focus, so offline time
	/// is applied only on unpause.
	/// </summary>
	void OnApplicationFocus(bool focus)
	{
		if (!focus)
		{
			Debug.Log("foucs out");
			SetAlarm();
			SaveData();
		}
		else
		{
			Debug.Log("foucs in");
			Assets.SimpleAndroidNotifications.NotificationManager.CancelAll();
			PlayManager.instance.SetClickDamage(false);
			CustomizeManager.instance.SetCase();
            FigureManager.instance.SetFigure();
        }
	}
	/// <summary>
	/// Android's elapsedRealtime counts milliseconds since boot and is not changed by setting the
	/// wall clock; on other platforms this returns 0.
	/// </summary>
	long ElapsedTime()
	{
		long elapsedRealtime = 0;
		if (Application.platform == RuntimePlatform.Android)
		{
			AndroidJavaClass systemClock = new AndroidJavaClass("android.os.SystemClock");
			elapsedRealtime = systemClock.CallStatic<long>("elapsedRealtime");
		}
		return elapsedRealtime;
	}

	/// <summary>
	/// WaitForSecondsRealtime ignores Time.timeScale, so the save still runs every 30 seconds while
	/// the game is slowed or paused.
	/// </summary>
	IEnumerator AutoSave()
	{
		while (true)
		{
			yield return new WaitForSecondsRealtime(30);
			SaveData();
		}
	}
	public void NoAds()
	{
		cData.shopInfo.noAds = true;
		ShopManager.instance.SetShopUI();
	}
	/// <summary>
	/// The same amount is added to quest[3].value as quest progress; spending never lowers that
	/// counter.
	/// </summary>
	public void AddHammer(double hammer)
	{
		cData.hammer += hammer;
		cData.quest[3].value += hammer;
		UIManager.instance.InitCharacterInfo(false);
	}
	/// <summary>
	/// Deducts only when the balance covers the amount, then clamps at 0; on a shortfall nothing
	/// changes, a localized popup is shown and false is returned.
	/// </summary>
	public bool MinusHammer(double hammer)
	{
		bool minus = false;
		if (cData.hammer >= hammer)
		{
			cData.hammer -= hammer;
			if (cData.hammer < 0)
			{
				cData.hammer = 0;
			}
			minus = true;
			UIManager.instance.InitCharacterInfo(false);
		}
		else
		{
			PopupManager.instance.PopupMessage(I2.Loc.ScriptLocalization.Get("UI_063_강화재료가 부족합니다."), false);
		}

		return minus;
	}
	public void AddGam(int addGam)
	{
		cData.gam += addGam;
		UIManager.instance.InitCharacterInfo(false);
	}

	/// <summary>
	/// Unlike the coin and hammer versions, a shortfall here returns false without a popup, so the
	/// caller must tell the player.
	/// </summary>
	public bool MinusGam(int gam)
	{
		bool minus = false;
		if (cData.gam >= gam)
		{
			cData.gam -= gam;
			minus = true;
			UIManager.instance.InitCharacterInfo(false);
		}

		return minus;
	}

	/// <summary>
	/// Also adds the amount to quest[1].value as quest progress.
	/// </summary>
	public void AddCoin(double addCoin)
	{
		cData.quest[1].value += addCoin;
		cData.coin += addCoin;
		UIManager.instance.InitCharacterInfo(false);
	}
	public bool MinusCoin(double coin)
	{
		bool minus = false;
		if (cData.coin >= coin)
		{
			cData.coin -= coin;
			if (cData.coin < 0)
			{
				cData.coin = 0;
			}
			minus = true;
			UIManager.instance.InitCharacterInfo(false);
		}
		else
		{
			PopupManager.instance.PopupMessage(I2.Loc.ScriptLocalization.Get("UI_051_비트코인이 부족합니다."), false);
		}

		return minus;
	}
	/// <summary>
	/// Each coupon number from 1 to 28 maps to a fixed triple passed to RewardPopup; any other
	/// number does nothing.
	/// </summary>
	public void CouponReward(int num)
	{
		switch (num)
		{
			case 1:
				PopupManager.instance.RewardPopup(200, 0, 0);
				break;
			case 2:
				PopupManager.instance.RewardPopup(1000, 0, 0);
				break;
			case 3:
				PopupManager.instance.RewardPopup(1000, 0, 0);
				break;
			case 4:
				PopupManager.instance.RewardPopup(200, 0, 0);
				break;
			case 5:
				PopupManager.instance.RewardPopup(200, 0, 0);
				break;
			case 6:
				PopupManager.instance.RewardPopup(200, 0, 0);
				break;
			case 7:
				PopupManager.instance.RewardPopup(2000, 0, 0);
				break;
			case 8:
				PopupManager.instance.RewardPopup(1000, 0, 0);
				break;
			case 9:
				PopupManager.instance.RewardPopup(4000, 0, 2);
				break;
			case 10:
				PopupManager.instance.RewardPopup(700, 52, 1);
				break;
			case 11:
				PopupManager.instance.RewardPopup(700, 52, 1);
				break;
			case 12:
				PopupManager.instance.RewardPopup(1000, 0, 0);
				break;
			case 13:
				PopupManager.instance.RewardPopup(200, 0, 0);
				break;
			case 14:
				PopupManager.instance.RewardPopup(800, 52, 1);
				break;
			case 15:
				PopupManager.instance.RewardPopup(300, 0, 0);
				break;
			case 16:
				PopupManager.instance.RewardPopup(700, 52, 1);
				break;
			case 17:
				PopupManager.instance.RewardPopup(200, 0, 0);
				break;
			case 18:
				PopupManager.instance.RewardPopup(1000, 0, 0);
				break;
			case 19:
				PopupManager.instance.RewardPopup(200, 0, 0);
				break;
			case 20:
				PopupManager.instance.RewardPopup(800, 52, 1);
				break;
			case 21:
				PopupManager.instance.RewardPopup(200, 0, 0);
				break;
			case 22:
				PopupManager.instance.RewardPopup(300, 0, 0);
				break;
			case 23:
				PopupManager.instance.RewardPopup(1000, 0, 0);
				break;
			case 24:
				PopupManager.instance.RewardPopup(1000, 0, 0);
				break;
			case 25:
				PopupManager.instance.RewardPopup(1000, 0, 0);
				break;
			case 26:
				PopupManager.instance.RewardPopup(700, 52, 1);
				break;
			case 27:
				PopupManager.instance.RewardPopup(1000, 0, 0);
				break;
			case 28:
				PopupManager.instance.RewardPopup(800, 52, 1);
				break;
		}
	}
	/// <summary>
	/// Reward type 0 adds gam and 1 adds hammer by mail.number; any other type grants nothing.
	/// </summary>
	public void MailReward(Mail mail)
	{
		switch (mail.reward)
		{
			case 0:
				AddGam(mail.number);
				break;
			case 1:
				AddHammer(mail.number);
				break;
		}
	}

	//-------------------------------

	public void SaveData()
	{
		// Stored as text in the current culture's format; TimeSetting parses it back with
		// Convert.ToDateTime.
		cData.timeList.exitTime = DateTime.Now.ToString();
		if (Application.platform == RuntimePlatform.Android)
		{
			// Paired with exitTime so TimeSetting can compare wall-clock time against time since
			// boot.
			cData.timeList.exitElapsedTime = ElapsedTime();
		}

		BinaryFormatter formatter = new BinaryFormatter();
		MemoryStream stream = new MemoryStream();
		formatter.Serialize(stream, cData);
		// The same "cData" key is checked with VerifyString in LoadData; the Base64 text holds the
		// whole serialized CharData graph.
		PlayerPrefsElite.SetString("cData", Convert.ToBase64String(stream.GetBuffer()));
		PlayerPrefs.Save();
		Debug.Log("SaveData!");
	}

	void LoadData()
	{
		// A non-empty value that fails verification marks the player as tampered and skips
		// loading, reshaping and timer updates, leaving cData as set on the component.
		if (PlayerPrefsElite.GetString("cData") != string.Empty && !PlayerPrefsElite.VerifyString("cData"))
		{
			isHack = true;
			return;
		}
		string jCharData = PlayerPrefsElite.GetString("cData");
		// With no saved data, the component's own cData is reshaped and initialized as a new
		// player.
		if (!string.IsNullOrEmpty(jCharData))
		{
			BinaryFormatter formatter = new BinaryFormatter();
			MemoryStream stream = new MemoryStream(Convert.FromBase64String(jCharData));
			cData = (CharData)formatter.Deserialize(stream);
		}
		// This order matters: InitSetting and TimeSetting index customize[0] and all five
		// hackingQuestData slots, which MoveCharData guarantees exist.
		MoveCharData();
		InitSetting();
		TimeSetting();
	}
	/// <summary>
	/// Fills in defaults that a fresh or older save lacks; it runs on each load and only changes
	/// values still at 0 or unset.
	/// </summary>
	void InitSetting()
	{
		// isCouponReset makes this a one-time clearing of every coupon flag; later loads keep the
		// flags.
		if (!cData.isCouponReset)
		{
			for (int i = 0; i < cData.coupon.Count; i++)
			{
				cData.coupon[i] = false;
			}
			cData.isCouponReset = true;
		}

		if (cData.relicTable == 0)
		{
			// The int Random.Range excludes its upper bound, so the value is between 1 and
			// int.MaxValue - 1, and 0 keeps meaning not yet assigned.
			cData.relicTable = UnityEngine.Random.Range(1, int.MaxValue);
		}

		if (cData.stage == 0)
		{
			cData.stage = 1;
		}

		if (cData.mainLevel == 0)
		{
			cData.mainLevel = 1;
		}

		// The first item of customize tab 0 and of every tab from index 8 on is always marked
		// owned.
		for (int i = 8; i < cData.customize.Count; i++)
		{
			cData.customize[i].isGet[0] = true;
		}
		cData.customize[0].isGet[0] = true;

		// All five slots having questNum 0 and hackerNum 0 is taken to mean the list was never
		// filled, so a fresh list is requested.
		int initHackingCount = 0;
		for (int i = 0; i < 5; i++)
		{
			if (cData.hackingQuestData[i].questNum == 0 && cData.hackingQuestData[i].hackerNum == 0)
			{
				initHackingCount++;
			}
		}
		if (initHackingCount == 5)
		{
			HackingManager.instance.RefreshList();
		}

		CustomizeManager.instance.InitCase();
		PlayManager.instance.SetClickDamage(true);
		SettingManager.instance.SetSoundUI();
	}

	/// <summary>
	/// Builds a new CharData with each list at its current fixed size, copying saved entries by
	/// index and padding the rest with defaults, then swaps it in. Any CharData field not copied
	/// here takes the value a new CharData() gives it, so a new saved field must be added to this
	/// method.
	/// </summary>
	void MoveCharData()
	{
		CharData tempData = new CharData();

		// Example: with tabNum[i] = 5, a saved isGet list of 3 keeps those 3 and gets 2 false
		// entries; a list of 7 keeps its first 5.
		for (int i = 0; i < tabNum.Length; i++)
		{
			Customize tempCustomize = new Customize();
			for (int j = 0; j < tabNum[i]; j++)
			{
				// Each check guards against a null list, too few tabs or too few items, which is
				// the case for an empty or older save.
				if (cData.customize != null && cData.customize.Count > i && cData.customize[i].isGet != null && cData.customize[i].isGet.Count > j)
				{
					tempCustomize.isGet.Add(cData.customize[i].isGet[j]);
				}
				else
				{
					tempCustomize.isGet.Add(false);
				}
			}
			if (cData.customize != null && cData.customize.Count > i)
			{
				tempCustomize.equip = cData.customize[i].equip;
			}
			tempData.customize.Add(tempCustomize);
		}

		//퀘스트 갯수 새로고침하기
		for (int i = 0; i < 12; i++)
		{
			Quest tempMission = new Quest();
			if (cData.quest != null && cData.quest.Count > i)
			{
				tempMission.level = cData.quest[i].level;
				tempMission.value = cData.quest[i].value;

			}
			else
			{
				tempMission.level = 0;
				tempMission.value = 0;
			}
			tempData.quest.Add(tempMission);
		}
		// Missing skill entries start at 1, while missing upgrades and relics below start at 0.
		for (int i = 0; i < 5; i++)
		{
			if (cData.skill != null && cData.skill.Count > i)
			{
				tempData.skill.Add(cData.skill[i]);
			}
			else
			{
				tempData.skill.Add(1);
			}
		}
		for (int i = 0; i < 34; i++)
		{
			if (cData.upgrade != null && cData.upgrade.Count > i)
			{
				tempData.upgrade.Add(cData.upgrade[i]);
			}
			else
			{
				tempData.upgrade.Add(0);
			}
		}
		for (int i = 0; i < 32; i++)
		{
			FigurePart tempFigurePart = new FigurePart();
			if (cData.parts != null && cData.parts.Count > i)
			{
				tempFigurePart.partLevel = cData.parts[i].partLevel;
				tempFigurePart.partPiece = cData.parts[i].partPiece;

			}
			else
			{
				tempFigurePart.partLevel = 0;
				tempFigurePart.partPiece = 0;
			}
			tempData.parts.Add(tempFigurePart);
		}
		for (int i = 0; i < 28; i++)
		{
			if (cData.relic != null && cData.relic.Count > i)
			{
				tempData.relic.Add(cData.relic[i]);
			}
			else
			{
				tempData.relic.Add(0);
			}
		}

		for (int i = 0; i < 30; i++)
		{
			if (cData.coupon != null && cData.coupon.Count > i)
			{
				tempData.coupon.Add(cData.coupon[i]);
			}
			else
			{
				tempData.coupon.Add(false);
			}
		}
		for (int i = 0; i < maxFigurePuzzle.Length; i++)
		{
			PuzzleUserData tempFigurePuzzle = new PuzzleUserData();
			for (int j = 0; j < maxFigurePuzzle[i]; j++)
			{
				if (cData.figurePuzzle != null && cData.figurePuzzle.Count > i && cData.figurePuzzle[i].piece != null && cData.figurePuzzle[i].piece.Count > j)
				{
					tempFigurePuzzle.piece.Add(cData.figurePuzzle[i].piece[j]);
				}
				else
				{
					tempFigurePuzzle.piece.Add(false);
				}
			}
			if (cData.figurePuzzle != null && cData.figurePuzzle.Count > i)
			{
				tempFigurePuzzle.isComplete = cData.figurePuzzle[i].isComplete;
			}

			tempData.figurePuzzle.Add(tempFigurePuzzle);
		}
		for (int i = 0; i < maxCustomizingPuzzle.Length; i++)
		{
			PuzzleUserData tempCustomizingPuzzle = new PuzzleUserData();
			for (int j = 0; j < maxCustomizingPuzzle[i]; j++)
			{
				if (cData.customizingPuzzle != null && cData.customizingPuzzle.Count > i && cData.customizingPuzzle[i].piece != null && cData.customizingPuzzle[i].piece.Count > j)
				{
					tempCustomizingPuzzle.piece.Add(cData.customizingPuzzle[i].piece[j]);
				}
				else
				{
					tempCustomizingPuzzle.piece.Add(false);
				}
			}
			if (cData.customizingPuzzle != null && cData.customizingPuzzle.Count > i)
			{
				tempCustomizingPuzzle.isComplete = cData.customizingPuzzle[i].isComplete;
			}
			tempData.customizingPuzzle.Add(tempCustomizingPuzzle);
		}

		// Existing slots are copied by reference; missing ones get a new HackingQuestData, so the
		// result always has five slots.
		for (int i = 0; i < 5; i++)
		{
			HackingQuestData hackingData = new HackingQuestData();
			if (cData.hackingQuestData != null && cData.hackingQuestData.Count > i)
			{
				tempData.hackingQuestData.Add(cData.hackingQuestData[i]);
			}
			else
			{
				tempData.hackingQuestData.Add(hackingData);
			}
		}

		tempData.coin = cData.coin;
		tempData.gam = cData.gam;
		tempData.hammer = cData.hammer;

		tempData.mainLevel = cData.mainLevel;
		tempData.stage = cData.stage;
		tempData.hStage = cData.hStage;

		tempData.formatCount = cData.formatCount;
		tempData.adsCount = cData.adsCount;

		tempData.muteMusic = cData.muteMusic;
		tempData.muteSound = cData.muteSound;

		tempData.noBoss = cData.noBoss;
		tempData.autoGrade = cData.autoGrade;

		tempData.shopInfo = cData.shopInfo;
		tempData.timeList = cData.timeList;

		tempData.relicTable = cData.relicTable;
		tempData.isReview = cData.isReview;

		tempData.reboot = cData.reboot;

		tempData.cPiece = cData.cPiece;
		tempData.fPiece = cData.fPiece;

		tempData.isPush = cData.isPush;
		tempData.sumHacking = cData.sumHacking;

		tempData.isBenchMark2 = cData.isBenchMark2;
		tempData.bPartFree = cData.bPartFree;
		tempData.rPartFree = cData.rPartFree;
		tempData.rankRewardNum = cData.rankRewardNum;
		tempData.isCouponReset = cData.isCouponReset;

		tempData.language = cData.language;

		// From here on cData refers to the rebuilt record, and anything holding the old object no
		// longer sees updates.
		cData = tempData;

		// Started here, so the per-second countdown only runs once the record has been loaded and
		// reshaped.
		StartCoroutine("WasteTime");
	}

	/// <summary>
	/// Ages every stored timer by the time since exitTime, grants offline coins and refreshes
	/// skills; an empty exitTime means nothing was saved yet, so there is nothing to age.
	/// </summary>
	public void TimeSetting()
	{
		if (cData.timeList.exitTime == string.Empty)
		{
			return;
		}

		DateTime lastTime = Convert.ToDateTime(cData.timeList.exitTime);
		TimeSpan gapTime = DateTime.Now - lastTime;

		long gapTimeEla = 0;
		if (Application.platform == RuntimePlatform.Android)
		{
			// Both values are milliseconds since boot; a result of 0 or less means the device
			// restarted since the save, because that counter starts over at boot.
			gapTimeEla = ElapsedTime() - cData.timeList.exitElapsedTime;
			if (gapTimeEla > 0)
			{
				// Milliseconds since boot divided by wall-clock seconds should be near 1000.
				// Example: 3600 s by the clock and 3,600,000 ms gives 1000, so the gap is applied;
				// if the clock jumped a day ahead but only an hour passed, 3,600,000 / 86,400 is
				// about 42, and the method returns without changing anything.
				if (gapTimeEla / (float)gapTime.TotalSeconds < 500 || gapTimeEla / (float)gapTime.TotalSeconds > 1500)
				{
					return;
				}
			}
			else
			{
				// After a restart the two clocks cannot be compared, so only the count is raised
				// and the wall-clock gap is still applied.
				cData.reboot++;
			}
		}
		// A negative gap means the clock is now earlier than the save; nothing is aged or granted.
		if (gapTime.TotalSeconds < 0)
		{
			return;
		}
		// Counted from now on, so the engine's unpause call after Awake does not apply the gap again.
		cData.timeList.exitTime = DateTime.Now.ToString();

		// Gaps under 60 seconds give no offline coins, and the box is shown only when the computed
		// amount is greater than 1.
		if (gapTime.TotalSeconds >= 60 && PlayManager.instance.figuresDamage > 0)
		{
			offlineCoinBox.GetComponent<OfflineCoinBox>().offlineCoin = PlayManager.instance.OfflineGold((int)gapTime.TotalSeconds);
			if (offlineCoinBox.GetComponent<OfflineCoinBox>().offlineCoin > 1)
			{
				offlineCoinBox.SetActive(true);
			}
		}

		// Each timer is in whole seconds; subtracting the truncated gap can go below zero, which
		// the clamps further down correct.
		cData.timeList.skill1Time -= (int)gapTime.TotalSeconds;
		cData.timeList.skill2Time -= (int)gapTime.TotalSeconds;
		cData.timeList.skill3Time -= (int)gapTime.TotalSeconds;
		cData.timeList.skill4Time -= (int)gapTime.TotalSeconds;
		cData.timeList.skill5Time -= (int)gapTime.TotalSeconds;
		cData.timeList.skill6Time -= (int)gapTime.TotalSeconds;
		cData.timeList.autoUpgradeTime -= (int)gapTime.TotalSeconds;
		cData.timeList.etcItem1 -= (int)gapTime.TotalSeconds;
		cData.timeList.etcItem2 -= (int)gapTime.TotalSeconds;
		cData.timeList.freeGetTime -= (int)gapTime.TotalSeconds;
		cData.timeList.freeRefreshTime -= (int)gapTime.TotalSeconds;
		cData.timeList.rankRewardTime -= (int)gapTime.TotalSeconds;

		// Only started quests are aged, but every slot's questTime is clamped at 0.
		for (int i = 0; i < 5; i++)
		{
			if (cData.hackingQuestData[i].isStart)
			{
				cData.hackingQuestData[i].questTime -= (int)gapTime.TotalSeconds;
			}

			if (cData.hackingQuestData[i].questTime < 0)
			{
				cData.hackingQuestData[i].questTime = 0;
			}
		}

		if (cData.timeList.skill1Time < 0)
		{
			cData.timeList.skill1Time = 0;
		}
		if (cData.timeList.skill2Time < 0)
		{
			cData.timeList.skill2Time = 0;
		}
		if (cData.timeList.skill3Time < 0)
		{
			cData.timeList.skill3Time = 0;
		}
		if (cData.timeList.skill4Time < 0)
		{
			cData.timeList.skill4Time = 0;
		}
		if (cData.timeList.skill5Time < 0)
		{
			cData.timeList.skill5Time = 0;
		}
		if (cData.timeList.skill6Time < 0)
		{
			cData.timeList.skill6Time = 0;
		}
		if (cData.timeList.autoUpgradeTime < 0)
		{
			cData.timeList.autoUpgradeTime = 0;
		}
		if (cData.timeList.etcItem1 < 0)
		{
			cData.timeList.etcItem1 = 0;
		}
		if (cData.timeList.etcItem2 < 0)
		{
			cData.timeList.etcItem2 = 0;
		}
		if (cData.timeList.freeGetTime < 0)
		{
			cData.timeList.freeGetTime = 0;
		}
		if (cData.timeList.freeRefreshTime < 0)
		{
			cData.timeList.freeRefreshTime = 0;
		}
		if (cData.timeList.rankRewardTime < 0)
		{
			cData.timeList.rankRewardTime = 0;
		}
		// Called after the clamping so the skill state is built from the final, non-negative
		// timers.
		PlayManager.instance.SetSkill();
	}

	/// <summary>
	/// Runs every frame for the rest of the object's life; the block inside the if runs once per
	/// accumulated second, while the last two refreshes run every frame.
	/// </summary>
	IEnumerator WasteTime()
	{
		float tempTime = 0;

		while (true)
		{
			tempTime += Time.deltaTime;
			// Subtracting 1 keeps the remainder, for example 1.02 leaves 0.02. One frame runs at
			// most one tick, so a long frame is caught up one tick per following frame.
			if (tempTime >= 1)
			{
				cData.timeList.skill1Time = MinusTIme(cData.timeList.skill1Time);
				cData.timeList.skill2Time = MinusTIme(cData.timeList.skill2Time);
				cData.timeList.skill3Time = MinusTIme(cData.timeList.skill3Time);
				cData.timeList.skill4Time = MinusTIme(cData.timeList.skill4Time);
				cData.timeList.skill5Time = MinusTIme(cData.timeList.skill5Time);
				cData.timeList.skill6Time = MinusTIme(cData.timeList.skill6Time);
				cData.timeList.autoUpgradeTime = MinusTIme(cData.timeList.autoUpgradeTime);
				cData.timeList.etcItem1 = MinusTIme(cData.timeList.etcItem1);
				cData.timeList.etcItem2 = MinusTIme(cData.timeList.etcItem2);
				cData.timeList.freeGetTime = MinusTIme(cData.timeList.freeGetTime);
				cData.timeList.freeRefreshTime = MinusTIme(cData.timeList.freeRefreshTime);

				cData.timeList.rankRewardTime = MinusTIme(cData.timeList.rankRewardTime);

				for (int i = 0; i < 5; i++)
				{
					if (cData.hackingQuestData[i].isStart)
					{
						cData.hackingQuestData[i].questTime = MinusTIme(cData.hackingQuestData[i].questTime);
					}
				}

				// Refreshes the hacking quest view only while its popup is open.
				if (PopupManager.instance.popupWindow[(int) _UIData._Popup.HackingQuest].activeSelf)
				{
					HackingManager.instance.SetHackingQuest();
				}

				// Runs after the countdowns so it compares the already-decremented skill times.
				SkillEffectOff();

				//상점 아이템 남은 시간
				ShopManager.instance.etcTime[0].text
						= string.Format(I2.Loc.ScriptLocalization.Get("남은시간"), cData.timeList.etcItem1 / 3600, (cData.timeList.etcItem1 % 3600) / 60, (cData.timeList.etcItem1 % 3600) % 60);
				ShopManager.instance.etcTime[1].text
						= string.Format(I2.Loc.ScriptLocalization.Get("남은시간"), cData.timeList.etcItem2 / 3600, (cData.timeList.etcItem2 % 3600) / 60, (cData.timeList.etcItem2 % 3600) % 60);

				//무료 보석 남은 시간
				FigurePartsManager.instance.freeGetButton.transform.GetChild(1).GetComponent<Text>().text
					= string.Format("{0:00}:{1:00}:{2:00}", cData.timeList.freeGetTime / 3600, (cData.timeList.freeGetTime % 3600) / 60, (cData.timeList.freeGetTime % 3600) % 60);
				// The label shows hours, minutes and seconds: for example 3725 seconds gives 3725
				// / 3600 = 1, (3725 % 3600) / 60 = 2 and 3725 % 60 = 5, so "01:02:05".
				if (cData.timeList.freeGetTime > 0)
				{
					UIManager.instance.ButtonInteractable2(FigurePartsManager.instance.freeGetButton, FigurePartsManager.instance.freeGetButton.transform.GetChild(0).gameObject, false, new Color32(236, 100, 36, 255), new Color32(169, 47, 22, 255));
				}
				else
				{
					UIManager.instance.ButtonInteractable2(FigurePartsManager.instance.freeGetButton, FigurePartsManager.instance.freeGetButton.transform.GetChild(0).gameObject, true, new Color32(236, 100, 36, 255), new Color32(169, 47, 22, 255));
				}

				//해킹 새로고침 시간
				if (cData.timeList.freeRefreshTime > 0)
				{
					// While the refresh cooldown runs, the button shows the remaining time and
					// cannot be pressed.
					HackingManager.instance.freeRefreshButton.transform.GetChild(1).GetComponent<Text>().text
						= string.Format("{0:00}:{1:00}:{2:00}", cData.timeList.freeRefreshTime / 3600, (cData.timeList.freeRefreshTime % 3600) / 60, (cData.timeList.freeRefreshTime % 3600) % 60);
					UIManager.instance.ButtonInteractable2(HackingManager.instance.freeRefreshButton, HackingManager.instance.freeRefreshButton.transform.GetChild(0).gameObject, false, new Color32(252, 193, 78, 255), new Color32(141, 94, 4, 255));
				}
				else
				{
					// Once the cooldown ends, the button stays disabled when startCount or
					// lockCount is 5.
					if (HackingManager.instance.startCount == 5 || HackingManager.instance.lockCount == 5)
					{
						HackingManager.instance.freeRefreshButton.transform.GetChild(1).GetComponent<Text>().text
				= I2.Loc.ScriptLocalization.Get("Script_003");
						UIManager.instance.ButtonInteractable2(HackingManager.instance.freeRefreshButton, HackingManager.instance.freeRefreshButton.transform.GetChild(0).gameObject, false, new Color32(252, 193, 78, 255), new Color32(141, 94, 4, 255));
					}
					else
					{
						HackingManager.instance.freeRefreshButton.transform.GetChild(1).GetComponent<Text>().text
												= I2.Loc.ScriptLocalization.Get("Script_003");
						UIManager.instance.ButtonInteractable2(HackingManager.instance.freeRefreshButton, HackingManager.instance.freeRefreshButton.transform.GetChild(0).gameObject, true, new Color32(252, 193, 78, 255), new Color32(141, 94, 4, 255));
					}
				}


				//자동강화 남은 시간
				if (cData.timeList.autoUpgradeTime > 0)
				{
					// The same remaining time is written to both the upgrade panel and the ad
					// option popup.
					LighteningManager.instance.upgradeButton.transform.GetChild(0).GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Script_004");
					LighteningManager.instance.timeText.text
						= string.Format("{0:00}:{1:00}:{2:00}", cData.timeList.autoUpgradeTime / 3600, (cData.timeList.autoUpgradeTime % 3600) / 60, (cData.timeList.autoUpgradeTime % 3600) % 60);
					PopupManager.instance.popupWindow[(int) _UIData._Popup.AdsOption].transform.GetChild(0).GetChild(8).GetChild(1).GetComponent<Text>().text
						= string.Format("{0:00}:{1:00}:{2:00}", cData.timeList.autoUpgradeTime / 3600, (cData.timeList.autoUpgradeTime % 3600) / 60, (cData.timeList.autoUpgradeTime % 3600) % 60);
				}
				else
				{
					LighteningManager.instance.timeText.text = I2.Loc.ScriptLocalization.Get("Script_006");
					LighteningManager.instance.upgradeButton.transform.GetChild(0).GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Script_005");
					PopupManager.instance.popupWindow[(int) _UIData._Popup.AdsOption].transform.GetChild(0).GetChild(8).GetChild(1).GetComponent<Text>().text = I2.Loc.ScriptLocalization.Get("Script_007");
				}

				// The popup path uses fixed child indices, so it depends on that popup's hierarchy
				// order.
				tempTime -= 1;
			}
			//상점 가젬갯수 새로고침
			PopupManager.instance.popupWindow[(int) _UIData._Popup.PCOption].transform.GetChild(0).GetChild(3).GetChild(0).GetComponent<Text>().text = PlayManager.instance.ResetGam().ToString();
			UIManager.instance.SkillTextRefresh();    //스킬 지속시간 표시

			yield return null;
		}
	}

	/// <summary>
	/// A skill's time equal to its skillCoolTIme entry triggers a click damage refresh; only skills
	/// 1 to 5 are checked here.
	/// </summary>
	void SkillEffectOff()
	{
		if (cData.timeList.skill1Time == PlayManager.instance.skillCoolTIme[0])
		{
			SetClickDamage();
		}
		if (cData.timeList.skill2Time == PlayManager.instance.skillCoolTIme[1])
		{
			SetClickDamage();
		}
		if (cData.timeList.skill3Time == PlayManager.instance.skillCoolTIme[2])
		{
			SetClickDamage();
		}
		if (cData.timeList.skill4Time == PlayManager.instance.skillCoolTIme[3])
		{
			SetClickDamage();
		}
		if (cData.timeList.skill5Time == PlayManager.instance.skillCoolTIme[4])
		{
			SetClickDamage();
		}
	}

	/// <summary>
	/// Lowers a positive timer by one second and, on the tick that reaches 0, refreshes click
	/// damage 0.5 seconds later through Invoke by method name. Zero or negative input returns 0 and
	/// starts no refresh.
	/// </summary>
	int MinusTIme(int tempTIme)
	{
		if (tempTIme > 0)
		{
			tempTIme--;
			if (tempTIme == 0)
			{
				// Invoke looks the method up by name, so renaming SetClickDamage stops this call
				// without a compile error.
				Invoke("SetClickDamage", 0.5f);
			}
		}
		else
		{
			tempTIme = 0;
		}
		return tempTIme;
	}
	void SetClickDamage()
	{
		PlayManager.instance.SetClickDamage(true);
	}

	/// <summary>
	/// Rolls a float between 0 and 1 with both ends included and succeeds when the roll is at most
	/// chance; for example, chance 0.25 succeeds about a quarter of the time, and any chance of 1
	/// or more always succeeds.
	/// </summary>
	public bool Chance(double chance)
	{
		double tempChance = UnityEngine.Random.Range(0f, 1f);
		if (tempChance <= chance)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Activates up to total inactive pooled pickups under child 0 and gives each an equal share of
	/// the coin. The int Random.Range excludes max, so min 3 and max 6 give 3 to 5 pickups; with
	/// coin 100 and total 4, each pickup holds 25.
	/// </summary>
	public void DropCoin(double coin, int min, int max)
	{
		int count = 0;
		int total = UnityEngine.Random.Range(min, max);

		// A coin of 0 activates nothing.
		if (coin != 0)
		{
			for (int i = 0; i < DropItemP.transform.GetChild(0).childCount; i++)
			{
				if (!DropItemP.transform.GetChild(0).GetChild(i).gameObject.activeSelf)
				{
					count++;
					DropItemP.transform.GetChild(0).GetChild(i).gameObject.SetActive(true);
					// If fewer inactive pickups are free than total, fewer appear but each still
					// holds coin / total.
					DropItemP.transform.GetChild(0).GetChild(i).GetComponent<DropItem>().value = coin / total;
					if (count == total)
					{
						break;
					}
				}
			}
		}
	}
	/// <summary>
	/// Uses the pool under child 1; only the first pickup activated gets the whole gam amount, and
	/// the others are shown without a value being set here.
	/// </summary>
	public void DropGam(int gam, int min, int max)
	{
		int count = 0;
		int total = UnityEngine.Random.Range(min, max);

		if (gam != 0)
		{
			for (int i = 0; i < DropItemP.transform.GetChild(1).childCount; i++)
			{
				if (!DropItemP.transform.GetChild(1).GetChild(i).gameObject.activeSelf)
				{
					count++;
					DropItemP.transform.GetChild(1).GetChild(i).gameObject.SetActive(true);
					if (count == 1)
					{
						DropItemP.transform.GetChild(1).GetChild(i).GetComponent<DropItem>().value = gam;
					}
					if (count == total)
					{
						break;
					}
				}
			}
		}
	}
	/// <summary>
	/// Works like DropCoin on the pool under child 2, splitting the hammer amount equally across
	/// total pickups.
	/// </summary>
	public void DropHammer(double hammer, int min, int max)
	{
		int count = 0;
		int total = UnityEngine.Random.Range(min, max);

		if (hammer != 0)
		{
			for (int i = 0; i < DropItemP.transform.GetChild(2).childCount; i++)
			{
				if (!DropItemP.transform.GetChild(2).GetChild(i).gameObject.activeSelf)
				{
					count++;
					DropItemP.transform.GetChild(2).GetChild(i).gameObject.SetActive(true);
					DropItemP.transform.GetChild(2).GetChild(i).GetComponent<DropItem>().value = hammer / total;
					if (count == total)
					{
						break;
					}
				}
			}
		}
	}
}
