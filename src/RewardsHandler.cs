/*
 * Shows the eight battle-reward slots with their gold or diamond amounts and done marks, and a
 * countdown to the next reward refresh. The countdown runs as a coroutine while the panel is
 * active. When it expires, one refresh is requested, and its callback redraws the slots. Gold
 * achievements are checked once, at start.
 */
using UnityEngine;
using System;
using System.Collections;
using com.zaltelio.standards;

public class RewardsHandler : MonoBehaviour
{
    [SerializeField]
    private GameObject[] rewards, doneSprites;
    [SerializeField]
    private UILabel[] rewardsLabels;
    [SerializeField]
    private UILabel rewardTime;
    [SerializeField]
    private UILabel nameLabel;

    /// <summary>
    /// hasRefreshed blocks further refresh requests while one is pending. hasStarted stops OnEnable
    /// from starting a second countdown before Start runs.
    /// </summary>
    private bool hasRefreshed, hasStarted;

    void OnEnable()
    {
        // Start begins the countdown the first time; it begins again each time the panel is shown.
        if (hasStarted)
            StartCoroutine("WaitUpdateTime");
    }

    void OnDisable()
    {
        StopCoroutine("WaitUpdateTime");
    }

    void Start()
    {
        hasStarted = true;
        StartCoroutine("WaitUpdateTime");
        CheckRewards();
        nameLabel.text = LocalGameData.PersonalData.PlayerName;
        // The thresholds stack: 3500 gold unlocks the first two achievements.
        if (LocalGameData.CurrencyData.Gold >= 1000)
        {
            GamePlatform.UnlockAchievement("CgkIp9DwjuAfEAIQBg");
        }
        if (LocalGameData.CurrencyData.Gold >= 3000)
        {
            GamePlatform.UnlockAchievement("CgkIp9DwjuAfEAIQBw");
        }
        if (LocalGameData.CurrencyData.Gold >= 5000)
        {
            GamePlatform.UnlockAchievement("CgkIp9DwjuAfEAIQCA");
        }
    }

    IEnumerator WaitUpdateTime()
    {
        while (true)
        {
            UpdateTime();
            // The display updates only every 15 s, so the minutes shown can lag by up to that
            // long.
            yield return new WaitForSeconds(15f);
        }
    }

    void CheckRewards()
    {
        // Always walks eight slots, so every array here needs at least eight entries.
        for (int i = 0; i < 8; i++)
        {
            // Slots 3, 5 and 7 pay diamonds. The rest show gold.
            if (i == 3 || i == 5 || i == 7)
            {
                rewardsLabels[i].text = LocalGameData.GeneralData.RewardsResources[i].Diamond.ToString();
            }
            else
            {
                rewardsLabels[i].text = LocalGameData.GeneralData.RewardsResources[i].Gold.ToString();
            }
            // Slots below RewardsWin are done. Slot RewardsWin itself is the next reward and keeps
            // full colour. Slots past it are greyed out. Both are set either way, so a reset clears them.
            doneSprites[i].SetActive(i < LocalGameData.GeneralData.RewardsWin);
            if (i < LocalGameData.GeneralData.RewardsWin)
            {
                // Only the most recently completed slot pops, and only once, because
                // CanShowFeedback is cleared. Completing the last slot, 7, unlocks an achievement.
                if (i == LocalGameData.GeneralData.RewardsWin - 1 && LocalSaveData.LocalData.CanShowFeedback)
                {
                    iTween.PunchScale(doneSprites[i], Vector3.one, 1f);
                    LocalSaveData.LocalData.CanShowFeedback = false;
                    if (i == 7)
                    {
                        GamePlatform.UnlockAchievement("CgkIp9DwjuAfEAIQDQ");
                    }
                }
            }
            Color shade = i > LocalGameData.GeneralData.RewardsWin ? Color.grey : Color.white;
            rewards[i].GetComponentInChildren<UILabel>().color = shade;
            foreach (var item in rewards[i].GetComponentsInChildren<UISprite>())
            {
                item.color = shade;
            }
        }
    }

    void UpdateTime()
    {
        // Remaining time is RewardsTime plus the refresh interval minus now. For example, a reward
        // due at 14:00 checked at 12:30:20 leaves 1:29:40, shown as "01:29".
        TimeSpan timeSpan = LocalGameData.GeneralData.RewardsTime + LocalGameData.MetaData.BattleRewardsRefreshInterval - DateTime.UtcNow;
        if (timeSpan.TotalSeconds <= 0)
        {
            if (!hasRefreshed)
            {
                hasRefreshed= true;
                // OnRefresh clears the flag and redraws the slots once the data is back.
                LocalGameData.GeneralData.Refresh(OnRefresh);
            }
        }
        else
        {
            // A zero minutes value is shown as 1, so 0:00:40 left reads "00:01" rather than
            // "00:00".
            int minutesShown = timeSpan.Minutes;
            if(timeSpan.Minutes == 0)
            {
                minutesShown = 1;
            }
            string timeString = string.Format("{0:00}:{1:00}", timeSpan.Hours, minutesShown);
            rewardTime.text = timeString;
        }
    }

    void OnRefresh()
    {
        hasRefreshed = false;
        CheckRewards();
    }
}
