/*
 * Arena screen buttons open the deck or team scene and flag SceneHandler so the player can return
 * to the arena. Enabling or disabling the object forces a garbage collection and unloads unused
 * assets.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using com.zaltelio.standards;

public class MatchMakingHandler : MonoBehaviour
{
    [SerializeField]
    private UIButton btnEditCard, btnEditTeam;
    void Start()
    {
        EventDelegate.Set(btnEditCard.onClick, () => OnClickEditCard());
        EventDelegate.Set(btnEditTeam.onClick, () => OnClickEditTeam());
    }

    void OnClickEditCard()
    {
        // The new scene loads on the next frame, so the flag set after this call is in place
        // before that scene starts.
        SceneManager.LoadScene("DeckScreen");
        Singleton<SceneHandler>.Instance.CanReturnToArena = true;
    }

    void OnClickEditTeam()
    {
        SceneManager.LoadScene("Tavern");
        Singleton<SceneHandler>.Instance.CanReturnToArena = true;
    }

    void OnEnable()
    {
        GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    private void OnDisable()
    {
        GC.Collect();
        Resources.UnloadUnusedAssets();
    }
}
