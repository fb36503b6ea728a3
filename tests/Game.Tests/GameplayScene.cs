// A player past the tutorial on the way to the Gameplay scene that example/ registers. Later battle
// tests build on it.
using UnityEngine;
using Xunit;

public static class GameplayScene
{
    /// <summary>
    /// A player past the tutorial on the main screen, on a fresh device.
    /// </summary>
    public static void ToMainScreen() => GameStart.ToMainScreen(GameStart.PastTutorial());

    public static SimpleMatchMaker ToArena()
    {
        ToMainScreen();
        return Arena();
    }

    /// <summary>
    /// From the main screen: the Gameplay button, then frames until the arena is online.
    /// </summary>
    public static SimpleMatchMaker Arena()
    {
        Kit.Click(GameObject.Find("BtnGameplay").GetComponent<UIButton>());
        Assert.True(EngineHost.RunUntil(() => PhotonNetwork.insideLobby && Kit.Find<SimpleMatchMaker>() != null && Kit.Find<SimpleMatchMaker>().fightButton.isEnabled, 10));
        return Kit.Find<SimpleMatchMaker>();
    }

    /// <summary>
    /// From the main screen: the arena, Fight, then frames until the fight starts.
    /// </summary>
    public static void Fight()
    {
        Kit.Click(Arena().fightButton);
        Assert.True(EngineHost.RunUntil(() => Kit.Find<MatchFSM>().state == FSMState.StartMatch, 40));
    }
}
