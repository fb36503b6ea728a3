/// <summary>
/// Values of Condition.conditionTypeID. STUN is the Stun prefab's id; the AI swaps out heroes
/// holding a condition of this type (IAController.CHECKING_HERO_CONDITIONS).
/// </summary>
public enum ConditionType
{
    STUN = 3
}
