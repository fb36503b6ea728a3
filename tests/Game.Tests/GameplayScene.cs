// A player past the tutorial on the way to the Gameplay scene that example/ registers. Later battle
// tests build on it.
using UnityEngine;

public static class GameplayScene
{
    /// <summary>
    /// A player past the tutorial on the main screen, on a fresh device.
    /// </summary>
    public static void ToMainScreen() => GameStart.ToMainScreen(GameStart.PastTutorial());

    /// <summary>
    /// The main screen's Gameplay button, then frames until the arena is online (M1).
    /// </summary>
    public static SimpleMatchMaker ToArena()
    {
        ToMainScreen();
        Kit.Click(GameObject.Find("BtnGameplay").GetComponent<UIButton>());
        EngineHost.RunUntil(() => PhotonNetwork.insideLobby && Kit.Find<SimpleMatchMaker>() != null && Kit.Find<SimpleMatchMaker>().fightButton.isEnabled, 10);
        return Kit.Find<SimpleMatchMaker>();
    }
}
