/*
 * Keeps a match's action points as a fraction from 0 to 1, where each tenth is one whole point,
 * and shows them on a bar and a label. StartGame runs on match start and begins a realtime loop
 * that adds a small fraction every 0.1 seconds. Fast mode switches to another rate, and match end
 * sets the rate multiplier to zero. Every write goes through the actionPoints setter, which raises
 * OnAPGained and OnApAdded when the whole-point value changes. AddAP spends or grants whole points
 * and flashes the bar.
 */
using UnityEngine;
using System.Collections;
using System;

public class ActionPointsHandler : MonoBehaviour
{
    public static ActionPointsHandler instance;

    [SerializeField]
    private UIWidget actionPointBar;
    [SerializeField]
    private GameObject apIcon;
    [SerializeField]
    private UILabel apLabel;

    [SerializeField]
    private float actionPointsFreq;
    [SerializeField]
    private float fastModeFreq;

    [SerializeField]
    private float m_actionPoints;
    private bool isFastMode;

    private Color startColor;

    public Color NotEnoughtFlashColor;

    public Action<int> OnAPGained;
    public Action OnApAdded;

    public int currentAPValue;

    /// <summary>
    /// Reads back in whole points but is written as a fraction: with m_actionPoints at 0.37 the
    /// getter gives 3.7, while setting 0.37 stores floor(3.7) = 3 whole points.
    /// </summary>
    public float actionPoints
    {
        get{ return m_actionPoints * 10f;}
        set
        {
            if (Mathf.FloorToInt(value*10) != currentAPValue)
            {
                currentAPValue = Mathf.FloorToInt(value * 10);
                if (OnAPGained != null)
                {
                    OnAPGained(Mathf.FloorToInt(value * 10));
                }
                if(OnApAdded != null)
                {
                    OnApAdded();
                }
                // An int modulo 1 is always zero, so the icon pulses on every whole-point change.
                if (currentAPValue % 1 == 0)
                    StartCoroutine(APIconAnim());
            }
            SetActionPoints(value);
        }
    }
    private void SetActionPoints(float change)
    {
        // Clamped to the 0 to 1 range, so a full bar shows 10 points.
        if (change > 1)
            change = 1;
        else if (change < 0)
            change = 0;

        m_actionPoints = change;

        actionPointBar.rightAnchor.Set(m_actionPoints, 0);
        apLabel.text = Mathf.FloorToInt(m_actionPoints * 10).ToString();
        actionPointBar.UpdateAnchors();
    }

    public float apGainFrequencyModifier = 1;

    void Awake()
    {
        instance = this;
        // A MatchFSM must already be in the scene when Awake runs, since each subscription looks
        // it up.
        FindObjectOfType<MatchFSM>().onStartMatch += StartGame;
        FindObjectOfType<MatchFSM>().onFastMode += StartFastMode;

        FindObjectOfType<MatchFSM>().onEndMatch += StopActionPoints;
    }

    void StopActionPoints()
    {
        // The gain loop keeps running but adds zero from here on.
        apGainFrequencyModifier = 0;
    }

    void StartFastMode()
    {
        isFastMode = true;
    }

    public void StartGame()
    {
        // Captured here as the colour every flash returns to.
        startColor = actionPointBar.color;
        StartCoroutine(StartActionPoints());
    }
    IEnumerator StartActionPoints()
    {
        while (true)
        {
            // Realtime wait, so gain ignores time scale; a frequency of 0.01 with modifier 1 adds
            // one whole point per second.
            yield return new WaitForSecondsRealtime(0.1f);
            if (!isFastMode)
            {
                AddAPFreq(actionPointsFreq * apGainFrequencyModifier);
            }
            else
            {
                AddAPFreq(fastModeFreq * apGainFrequencyModifier);
            }
        }
    }
    public void AddAP(int ap)
    {
        // Converts whole points to the fraction scale: AddAP(-1) subtracts 0.1.
        float realAP = ap / 10f;
        actionPoints = m_actionPoints + realAP;
        FlashAPUsage();
    }
    public void AddAPFreq(float freq)
    {
        actionPoints = freq + m_actionPoints;
    }

    IEnumerator APIconAnim()
    {
        TweenScale.Begin(apIcon, 0.1f, new Vector3(1.2f, 1.2f, 1.2f));
        yield return new WaitForSeconds(0.1f);
        TweenScale.Begin(apIcon, 0.1f, Vector3.one);
    }

    public void FlashNotEnoughtAP()
    {
        TweenColor flash = TweenColor.Begin(actionPointBar.gameObject, 0.2f, NotEnoughtFlashColor);
        flash.SetOnFinished(new EventDelegate.Callback(ReturnToOriginalColor));
    }
    public Color UseFlashColor;
    public void FlashAPUsage()
    {
        TweenColor flash = TweenColor.Begin(actionPointBar.gameObject, 0.2f, UseFlashColor);
        flash.SetOnFinished(new EventDelegate.Callback(ReturnToOriginalColor));
    }
    private void ReturnToOriginalColor()
    {
        TweenColor.Begin(actionPointBar.gameObject, 0.3f, startColor);
    }
}
