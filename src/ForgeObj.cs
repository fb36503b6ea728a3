using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One forge of the blacksmith screen (the ForgePrefab). It shows the buttons of its current status
/// and raises the callbacks that BlacksmithController assigns; while forging it counts down to the
/// finish time and keeps the rush price up to date.
/// </summary>
public class ForgeObj : MonoBehaviour
{
    public enum ForgeStatus { BLOCKED, IDLE, FORGING, COMPLETED }

    [SerializeField] private UILabel forgeName;
    [SerializeField] private UIButton btnUnlock;
    [SerializeField] private UIButton btnForge;
    [SerializeField] private UIButton btnUpgrade;
    [SerializeField] private UIButton btnFinish;
    [SerializeField] private UIButton btnCollect;
    [SerializeField] private UILabel unlockCostLabel;
    [SerializeField] private UILabel finishCostLabel;
    /// <summary>
    /// Unlock price of each forge, indexed by ForgeNum: gold for forge 1, diamonds for forge 2.
    /// </summary>
    [SerializeField] private int[] unlockPrices;

    private ForgeStatus currentForgeStatus = ForgeStatus.IDLE;
    private DateTime finishTime;
    private Coroutine updateTime;

    public Action onClickForge, onClickUpgrade, onClickCollect, onForgeCompleted;
    public Action<int> onClickFinish;
    public Action<int, int> onClickUnlock;

    public UILabel ForgeName { get { return forgeName; } }
    public int ForgeNum { get; set; }
    public UILabel SmithTimeLabel { get; set; }

    public ForgeStatus CurrentForgeStatus
    {
        get { return currentForgeStatus; }
        set
        {
            currentForgeStatus = value;
            if (value != ForgeStatus.FORGING && updateTime != null)
            {
                StopCoroutine(updateTime);
                updateTime = null;
            }
            ShowStatus();
        }
    }

    void Awake()
    {
        EventDelegate.Set(btnUnlock.onClick, () => { onClickUnlock(ForgeNum, UnlockPrice); });
        EventDelegate.Set(btnForge.onClick, () => { onClickForge(); });
        EventDelegate.Set(btnUpgrade.onClick, () => { onClickUpgrade(); });
        EventDelegate.Set(btnFinish.onClick, () => { onClickFinish(RushPrice()); });
        EventDelegate.Set(btnCollect.onClick, () => { onClickCollect(); });
        ShowStatus();
    }

    int UnlockPrice
    {
        get { return ForgeNum < unlockPrices.Length ? unlockPrices[ForgeNum] : 0; }
    }

    /// <summary>
    /// Diamonds for the time left, floored as the caravan's rush and the backend price it, at least one.
    /// </summary>
    int RushPrice()
    {
        double hours = (finishTime - DateTime.UtcNow).TotalHours;
        return Mathf.Max(1, Mathf.FloorToInt((float)hours * LocalGameData.MetaData.ForgeRushPricePerHour));
    }

    void ShowStatus()
    {
        btnUnlock.gameObject.SetActive(currentForgeStatus == ForgeStatus.BLOCKED);
        unlockCostLabel.text = UnlockPrice.ToString();
        btnForge.gameObject.SetActive(currentForgeStatus == ForgeStatus.IDLE);
        btnUpgrade.gameObject.SetActive(currentForgeStatus != ForgeStatus.BLOCKED);
        btnFinish.gameObject.SetActive(currentForgeStatus == ForgeStatus.FORGING);
        btnCollect.gameObject.SetActive(currentForgeStatus == ForgeStatus.COMPLETED);
    }

    /// <summary>
    /// Counts down to the finish time on SmithTimeLabel, then raises onForgeCompleted.
    /// </summary>
    public void BeginUpdateTime(DateTime _finish)
    {
        finishTime = _finish;
        if (updateTime != null)
        {
            StopCoroutine(updateTime);
        }
        // A hidden forge starts counting when it is shown again (OnEnable).
        updateTime = gameObject.activeInHierarchy ? StartCoroutine(UpdateTime()) : null;
    }

    void OnEnable()
    {
        if (currentForgeStatus == ForgeStatus.FORGING && updateTime == null)
        {
            updateTime = StartCoroutine(UpdateTime());
        }
    }

    /// <summary>
    /// Hiding the forge stops its coroutines.
    /// </summary>
    void OnDisable()
    {
        updateTime = null;
    }

    IEnumerator UpdateTime()
    {
        TimeSpan left;
        while ((left = finishTime - DateTime.UtcNow) > TimeSpan.Zero)
        {
            SmithTimeLabel.text = string.Format("{0:00}:{1:00}", (int)left.TotalHours, left.Minutes);
            finishCostLabel.text = RushPrice().ToString();
            yield return new WaitForSeconds(1);
        }
        updateTime = null;
        if (onForgeCompleted != null)
        {
            onForgeCompleted();
        }
    }
}
