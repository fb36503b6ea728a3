/// <summary>
/// Names the states of a match-level finite state machine.
/// </summary>
public enum FSMState
{
    CheckOponent = 0,
    StartMatch = 1,
    EndMatch = 2,
    Duel = 3,
    Prematch = 4,
    Fast = 5
}
