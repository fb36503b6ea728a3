/// <summary>
/// Names the steps of an AI turn, from the next-action check to game end.
/// </summary>
public enum IAState
{
    CHECKING_NEXT_ACTION = 0,
    CARD_SETUP = 1,
    CHECKING_CARD_AP = 2,
    USING_CARD = 3,
    SWAP = 4,
    CHECKING_HERO_CONDITIONS = 5,
    CHECKING_FRONT_ROW_TARGETS = 6,
    GAME_ENDED = 7
}
