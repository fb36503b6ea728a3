/*
 * At Start, for any faction but NEUTRAL, places that faction's skill card in cardSlot, picked by
 * the enum's integer value, so factionSkillCard must follow the Faction order. When the match
 * starts, the card's action fires once on the first ally and the handler unsubscribes.
 */
using UnityEngine;

public class FactionSkillController : MonoBehaviour {

    private MatchFSM matchFSM;

    public GameObject[] factionSkillCard;
    public Transform cardSlot;

    private GameObject choosenCard;

	// Use this for initialization
	void Start () {
        if (LocalGameData.HeroData.ChosenFaction == Faction.NEUTRAL)
        {
            return;
        }
        matchFSM = FindObjectOfType<MatchFSM>();
        matchFSM.onStartMatch += OnGameStart;

        choosenCard = Instantiate(factionSkillCard[(int)LocalGameData.HeroData.ChosenFaction], cardSlot);
        choosenCard.transform.localPosition = Vector3.zero;
    }

    private void OnGameStart()
    {
        
        Debug.Log("ADDING FACTION SKILL");
        choosenCard.GetComponent<CardViewController>().DoAction(TargetManager.GetAllies()[0]);
        matchFSM.onStartMatch -= OnGameStart;
    }
}
