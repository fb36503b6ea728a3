/*
 * Shows the pre-match screen with both players' names and faction icons when the match state
 * machine enters pre-match, and fades it out when the match starts. The panel's alpha is reset to
 * 1 each time it opens, so an earlier fade-out does not leave it invisible.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PreMatchPanel : MonoBehaviour {

    public TableController tableController;
    public UILabel bottomPlayerName;
    public UILabel topPlayerName;
    public UISprite topPlayerIcon;
    public UISprite bottomPlayerIcon;
    public GameObject container;
    public GameObject prematchPanel;
    public MatchFSM matchFSM;
    public string[] factionSpriteNames;

    void Start () {
        matchFSM.onPreMatch += StartPreMatch;
        matchFSM.onStartMatch += FinishPreMatch;
    }

    public void StartPreMatch()
    {
        StartCoroutine(PreMatchRoutine());
    }

    IEnumerator PreMatchRoutine()
    {
        yield return new WaitForSeconds(1.5f);
        container.SetActive(true);
        prematchPanel.GetComponent<UIPanel>().alpha = 1;
        SetPlayers();
    }

    public void SetPlayers()
    {
        bottomPlayerName.text = tableController.T1Player.playerName;
        // The faction's enum value indexes factionSpriteNames, so the array needs an entry for
        // every faction.
        bottomPlayerIcon.spriteName = factionSpriteNames[(int)tableController.T1Player.faction];

        topPlayerName.text = tableController.T2Player.playerName;

        // A negative faction on the top player is replaced with YELLOW and written back to
        // T2Player.
        if ((int) tableController.T2Player.faction < 0)
        {
            tableController.T2Player.faction = Faction.YELLOW;
        }

        topPlayerIcon.spriteName = factionSpriteNames[(int)tableController.T2Player.faction];
    }

    public void FinishPreMatch()
    {

        // Fades over one second; the container is disabled only when the fade finishes.
        TweenAlpha tween = TweenAlpha.Begin(prematchPanel, 1, 0);

        tween.AddOnFinished(DisablePanel);

    }

    public void DisablePanel()
    {
        container.SetActive(false);
    }
}
