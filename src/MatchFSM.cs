/*
 * Runs the match clock as a small state machine shared over Photon. Only the master client's state
 * assignments are sent, as a buffered RPC to all. Every client applies them in
 * RpcInternalSetState, which fires the matching callback. A once-a-second loop starts the
 * coroutine named after the current state. Only the master runs the countdowns: 90 s of normal
 * time, then 30 s of overtime, or a 30 s duel. It broadcasts each tick so all clients show the
 * same timer.
 */
using UnityEngine;
using System.Collections;

public class MatchFSM : Photon.PunBehaviour {
    public UILabel timerLabel;
    public UILabel timeTitleLabel;

    public FSMState m_state;
    /// <summary>
    /// Assigning on a non-master client does nothing. The stored value changes only when the RPC
    /// arrives.
    /// </summary>
    public FSMState state
    {
        get
        {
            return m_state;
        }
        set
        {
            if (PhotonNetwork.isMasterClient)
            {
                photonView.RPC("RpcInternalSetState", PhotonTargets.AllBuffered, value);
            }
        }


    }

    public System.Action onPreMatch;
    public System.Action onStartMatch;
    public System.Action onEndMatch;
    public System.Action onDuel;
    public System.Action onGameTimeout;

    public const int NormalModeDuration = 90;
    public const int FastModeDuration = 30;
    public const int DuelDuration = 30;

    public const int preMatchDuration = 6;
    private int prematchTimer;

    [PunRPC]
    void RpcInternalSetState(FSMState state)
    {
        Debug.Log("Setting State: " + state);

        // Duplicate sets are ignored, so the callbacks and countdown coroutines start once per
        // change.
        if (state == m_state)
            return;

        if (state == FSMState.StartMatch)
        {
            if (onStartMatch != null)
            {
                onStartMatch();
            }

            if (PhotonNetwork.isMasterClient)
            {
                StartCoroutine(NormalMode());
            }



        }


        if (state == FSMState.EndMatch)
        {
            if (onEndMatch != null)
            {
                onEndMatch();
            }
        }

        if (state == FSMState.Duel)
        {
            if (onDuel != null)
            {
                onDuel();
            }
        }

        if (state == FSMState.Prematch)
        {
            if (onPreMatch != null)
            {
                onPreMatch();
            }
        }


        if (state == FSMState.Fast)
        {
            if (onFastMode != null)
            {
                onFastMode();
            }
            if (PhotonNetwork.isMasterClient)
            {
                StartCoroutine(FastMode());
            }
        }




        // The state is stored last, so the callbacks above still read the previous state through
        // state.
        m_state = state;
    }

    void Start()
    {
        if (timeTitleLabel != null && timeTitleLabel.gameObject.activeInHierarchy)
        {
            timeTitleLabel.text = Localization.Get("Time");
        }
            prematchTimer = preMatchDuration;

        StartCoroutine(Act());
    }

    IEnumerator CheckOponent()
    {

        yield return null;
    }

    IEnumerator Prematch()
    {
        // This runs once per Act tick while in Prematch. With preMatchDuration 6, the counter
        // reaches 0 on the sixth tick, about six seconds in, and the master then asks every client
        // to start the match.
        prematchTimer--;



        if (prematchTimer <= 0 && PhotonNetwork.isMasterClient)
        {
            photonView.RPC("RPCStartMatch",PhotonTargets.AllViaServer);
        }

        yield return null;
    }

    [PunRPC]
    void RPCStartMatch() {
        // This runs on every client, but only the master's assignment passes through the setter.
        state = FSMState.StartMatch;
    }

    IEnumerator StartMatch()
    {
        yield return null;
    }
    IEnumerator EndMatch() { yield return null; }
    IEnumerator Fast() { yield return null; }
    IEnumerator Duel() { yield return null; }


    IEnumerator Act()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            // The enum value's name is used as the coroutine name, so each state value needs a
            // method of that name here. For example, in Prematch the Prematch() method starts once
            // a second.
            StartCoroutine(state.ToString());
        }

    }







    /// <summary>
    /// Shared by all three countdowns, and overwritten on every client by RPCSetTimerCount.
    /// </summary>
    float timer;
    IEnumerator NormalMode()
    {
        timer = NormalModeDuration;

        while (timer > 0)
        {


            timer -= 1;
            // The value is decremented before it is sent, so the first broadcast already shows 89,
            // that is "01:29".
            photonView.RPC("RPCSetTimerCount", PhotonTargets.AllBufferedViaServer, timer);

            // A switch to Duel is noticed here on the next tick, and the clock is handed to
            // DuelTimer.
            if (state == FSMState.Duel)
            {
                StartCoroutine(DuelTimer());
                yield break;
            }

            if (state == FSMState.EndMatch)
            {
                yield break;
            }

            yield return new WaitForSeconds(1);

        }

        Debug.Log("Normal Mode FINISHED");

        if (state != FSMState.Fast)
        {
            state = FSMState.Fast;
        }
    }

    public System.Action normalMode;

    public System.Action onFastMode;

    IEnumerator FastMode()
    {
        timer = FastModeDuration;
        Debug.Log("Starting FAST MODE!");
        photonView.RPC("SetOvertimeText", PhotonTargets.AllBufferedViaServer);

        while (timer > 0)
        {
            timer -= 1;
            photonView.RPC("RPCSetTimerCount", PhotonTargets.AllBufferedViaServer, timer);
            if (state == FSMState.Duel)
            {
                StartCoroutine(DuelTimer());
                yield break;
            }

            if (state == FSMState.EndMatch)
            {
                yield break;
            }

            yield return new WaitForSeconds(1);

        }

        // When overtime runs out, every client runs onGameTimeout.
        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("RPCOnTimeout", PhotonTargets.AllViaServer);
        }
    }

    [PunRPC]
    void RPCSetTimerCount(float time)
    {
        if (time < 0)
        {
            time = 0;
        }
        timer = time;

        // For example, 89 gives "01" and "29". Negative input was clamped to 0 above, so it shows
        // "00:00".
        string min = Mathf.Floor(timer / 60).ToString("00");
        string seg = Mathf.Floor(timer % 60).ToString("00");
        timerLabel.text = min + ":" + seg;


    }

    [PunRPC]
    void RPCOnTimeout()
    {
        onGameTimeout();
    }


    [PunRPC]
    void SetOvertimeText()
    {
        if (timeTitleLabel != null && timeTitleLabel.gameObject.activeInHierarchy)
        {
            timeTitleLabel.text = Localization.Get("overtime");
            timeTitleLabel.color = Color.yellow;
        }

    }

    [PunRPC]
    void SetDuelText()
    {
        if (timeTitleLabel != null && timeTitleLabel.gameObject.activeInHierarchy)
        {
            timeTitleLabel.text = Localization.Get("Duel");
            timeTitleLabel.color = Color.red;
        }

    }


    IEnumerator DuelTimer()
    {
        timer = DuelDuration;
        // The duel label and color are set on every client before the 30 s countdown starts.
        // Reaching zero also ends through RPCOnTimeout.
        photonView.RPC("SetDuelText", PhotonTargets.AllBufferedViaServer);
        while (timer > 0)
        {


            timer -= 1;
            photonView.RPC("RPCSetTimerCount", PhotonTargets.AllBufferedViaServer, timer);
            if (state == FSMState.EndMatch)
            {
                yield break;
            }
            yield return new WaitForSeconds(1);
        }

        if (PhotonNetwork.isMasterClient)
        {
            photonView.RPC("RPCOnTimeout", PhotonTargets.AllViaServer);
        }


    }
}
