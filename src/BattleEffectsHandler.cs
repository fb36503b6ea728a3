using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the battle's visual effects by prefab name (Resources/Effects/{name}) over a board slot.
/// Team 1 is the local team (TargetManager.GetAllies) and team 2 the opponent.
/// </summary>
public static class BattleEffectsHandler
{
    private static Dictionary<string, GameObject> effects = new Dictionary<string, GameObject>();

    public static void PreloadEffect(string name)
    {
        GameObject prefab;
        if (!effects.TryGetValue(name, out prefab) || prefab == null)
        {
            effects[name] = Resources.Load<GameObject>("Effects/" + name);
        }
    }

    /// <summary>
    /// The effect is placed under the slot, then VisualEffect positions it for the team and destroys
    /// it when done.
    /// </summary>
    public static void SendEffect(string name, int teamID, int slotID)
    {
        PreloadEffect(name);
        GameObject prefab = effects[name];
        if (prefab == null)
        {
            Debug.LogWarning("BattleEffectsHandler: no effect named " + name);
            return;
        }

        GameObject effect = Object.Instantiate(prefab);
        Slot[] team = teamID == 1 ? TargetManager.GetAllies() : TargetManager.GetEnemies();
        if (team != null && slotID >= 0 && slotID < team.Length && team[slotID] != null)
        {
            effect.transform.parent = team[slotID].transform;
            effect.transform.localPosition = Vector3.zero;
        }

        VisualEffect visualEffect = effect.GetComponent<VisualEffect>();
        if (visualEffect != null)
        {
            visualEffect.StartEffect(teamID);
        }
    }
}
