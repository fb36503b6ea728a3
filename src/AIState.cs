/// <summary>
/// Owner has a setter, so a state can be handed its owner after it is created.
/// </summary>
public interface AIState
{
    AI Owner { get; set; }
}
