/// <summary>
/// Declares the game-rule enums for cards, heroes, targeting, effects, equipment, factions,
/// currencies, rarity, modes and match results. Every enum starts at zero and counts up by one with
/// no gaps, so each value is a consecutive integer.
/// </summary>
public enum ActionOrder
{
    NORMAL = 0,
    SINGLE_RANDOM = 1
}

public enum ActionSlotType
{
    SWAP_SINGLE = 0,
    SWAP_SINGLE_RANDOM = 1,
    SWAP_ALL_RANDOM = 2,
    SWAP = 3
}

public enum AdaptableStats
{
    ATTACK = 0,
    ATTACK_SPEED = 1,
    BLOCK_CHANCE = 2,
    CRITICAL_CHANCE = 3,
    ARMOR = 4,
    RESISTENCE = 5
}

public enum AttackType
{
    DAMAGE = 0,
    HEAL = 1
}

public enum CardType
{
    INSTANT = 0,
    TARGETABLE = 1,
    SELF = 2
}

public enum Currency
{
    Gold = 0,
    Diamond = 1,
    Money = 2
}

public enum EffectType
{
    NORMAL = 0,
    POISON = 1,
    FIRE = 2,
    FROZEN = 3,
    CRITICAL = 4,
    SPECTRAL = 5,
    HEAL = 6,
    ARMOR_BREAK = 7,
    BLOCK = 8,
    /// <summary>
    /// This is not a flags enum, so CRITICAL_N_BLOCK is its own value 9, not CRITICAL | BLOCK,
    /// which would be 12.
    /// </summary>
    CRITICAL_N_BLOCK = 9,
    DIALOGUE = 10
}

public enum EquipmentBreakType
{
    ATTACK = 0,
    DAMAGE_TAKEN = 1,
    BLOCK = 2,
    TIMED = 3,
    WAVES = 4
}

public enum EquipmentEffectTrigger
{
    INSTANT = 0,
    NEXT_ATTACK_START = 1,
    NEXT_ATTACK_END = 2,
    DAMAGE_TAKEN = 3,
    BLOCK = 4,
    ON_CRITICAL = 5
}

public enum EquipmentEffectType
{
    NONE = 0,
    IMMUNITY = 1,
    APPLY_CONDITION_TARGET = 2,
    APPLY_CONDITION_SELF = 3,
    CHANGE_ATTACK_MODIFIER = 4,
    DO_ACTION = 5,
    TRIGGER_BOOST_STAT = 6
}

public enum Faction
{
    YELLOW = 0,
    RED = 1,
    GREEN = 2,
    PURPLE = 3,
    BLUE = 4,
    NEUTRAL = 5
}

public enum GameMode
{
    RANKED = 0,
    TRAINING = 1,
    SINGLE_PLAYER_CUSTOM_MATCH = 2
}

public enum HeroAttackType
{
    MELEE = 0,
    RANGED = 1,
    ONLY_RANGED = 2,
    SPECIAL = 3,
    /// <summary>
    /// A default-initialized HeroAttackType is MELEE (0), since NONE is 4.
    /// </summary>
    NONE = 4
}

public enum King
{
    Happy = 0,
    Sad = 1,
    Surprised = 2
}

public enum MatchResult
{
    Draw = 0,
    Victory = 1,
    Defeat = 2,
    /// <summary>
    /// Timeout is a separate result from Draw, Victory and Defeat.
    /// </summary>
    Timeout = 3
}

public enum Modifier
{
    NORMAL = 0,
    PURE = 1,
    PIERCING = 2,
    SPECTRAL = 3,
    SPELL = 4,
    FIRE = 5,
    POISON = 6
}

public enum Rarity
{
    Common = 0,
    Rare = 1,
    /// <summary>
    /// Rarity values rise from Common (0) to Legendary (3).
    /// </summary>
    UltraRare = 2,
    Legendary = 3
}

public enum SpecialEquipmentRequirement
{
    NONE = 0,
    EQUAL_TARGET_COMBO = 1
}

public enum SwipeDirection
{
    TO_FRONT = 0,
    TO_BACK = 1,
    TO_RIGHT = 2,
    TO_LEFT = 3,
    RANDOM = 4,
    RIGHT = 5
}

public enum TargetType
{
    FRONT = 0,
    BACK = 1,
    FRONTROW = 2,
    RANDOM_BACKROW = 3,
    RANDOM_FRONTROW = 4,
    BACKROW = 5,
    ALL = 6,
    FRONT_N_RIGHT = 7,
    FRONT_N_LEFT = 8,
    RANDOM_ALL = 9,
    RANDOM = 10,
    SELF = 11,
    LINE = 12,
    SELF_RANDOM = 13,
    ALL_TEAM = 14,
    /// <summary>
    /// NONE is 15, so a default-initialized TargetType is FRONT (0), not NONE; likewise a default
    /// TeamType is ENEMY.
    /// </summary>
    NONE = 15
}

public enum TeamType
{
    ENEMY = 0,
    ALLY = 1,
    ALL = 2,
    NONE = 3
}
