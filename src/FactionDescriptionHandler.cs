/*
 * Shows a popup describing one faction. It fills the title and body from localized keys, picks a
 * color word for the faction, and renames every flag and icon sprite from a prefix plus that word.
 * Opening and closing also set and clear the shared Modals popup flag. Escape closes the popup
 * except while the tutorial is active.
 */
using UnityEngine;

public class FactionDescriptionHandler : MonoBehaviour
{
    [SerializeField] private UISprite[] icons;
    [SerializeField] private UISprite[] flags;
    [SerializeField] private UILabel title;
    [SerializeField] private UILabel body;

    private string factionColor;

    private void Update() {
        if(Input.GetKeyDown(KeyCode.Escape) && !LocalSaveData.TutorialData.IsTutorialActive) {
            Close();
        }
    }

    public void Close() {
        // The flag is cleared here so that it stays paired with the true set when the popup opens.
        Modals.Instance.isPopupOpen = false;
        gameObject.SetActive(false);
    }

    public void ShowDescription(Faction faction) {
        Modals.Instance.isPopupOpen = true;

        gameObject.SetActive(true);
        // Each faction maps to its own title, skill text and color word; for example, RED gives
        // the sprites "flag_red" and "icon_red". A faction that matches no branch keeps the
        // previous color, or none on the first call, which leaves only the bare prefix.
        if (faction == Faction.YELLOW) {
            title.text = LocalizationManager.GetKeys(LangKeys.FactionYellow);
            body.text = LocalizationManager.GetKeys(LangKeys.factionSkill_0);
            factionColor = "yellow";
        }
        else if (faction == Faction.RED) {
            title.text = LocalizationManager.GetKeys(LangKeys.FactionRed);
            body.text = LocalizationManager.GetKeys(LangKeys.factionSkill_1);
            factionColor = "red";
        }
        else if (faction == Faction.GREEN) {
            title.text = LocalizationManager.GetKeys(LangKeys.FactionGreen);
            body.text = LocalizationManager.GetKeys(LangKeys.factionSkill_2);
            factionColor = "green";
        }
        else if (faction == Faction.PURPLE) {
            title.text = LocalizationManager.GetKeys(LangKeys.FactionPurple);
            body.text = LocalizationManager.GetKeys(LangKeys.factionSkill_3);
            factionColor = "purple";
        }
        else if (faction == Faction.BLUE) {
            title.text = LocalizationManager.GetKeys(LangKeys.FactionBlue);
            body.text = LocalizationManager.GetKeys(LangKeys.factionSkill_4);
            factionColor = "blue";
        }
        else if (faction == Faction.NEUTRAL) {
            title.text = LocalizationManager.GetKeys(LangKeys.FactionNeutral);
            body.text = LocalizationManager.GetKeys(LangKeys.factionSkill_5);
            factionColor = "neutral";
        }

        foreach (var flag in flags) {
            flag.spriteName = "flag_" + factionColor;
        }

        foreach (var icon in icons) {
            icon.spriteName = "icon_" + factionColor;
        }
    }
}
