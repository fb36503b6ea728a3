/// <summary>
/// Holds the achievement and leaderboard identifiers as string constants, 14 achievements and 4
/// leaderboards. Each value is the upper-case form of its constant's name followed by "_ID".
/// Because these are const fields, the C# compiler copies each value into every caller at build
/// time, so changing a value means rebuilding the code that uses it. Callers refer to the named
/// constants instead of repeating the string literals.
/// </summary>
public static class GPGSIds
{
    public const string achievement_thats_a_lucky_hammer = "ACHIEVEMENT_THATS_A_LUCKY_HAMMER_ID";
    public const string achievement_this_guy_is_legendary = "ACHIEVEMENT_THIS_GUY_IS_LEGENDARY_ID";
    public const string achievement_climbing_up = "ACHIEVEMENT_CLIMBING_UP_ID";
    public const string achievement_getting_good = "ACHIEVEMENT_GETTING_GOOD_ID";
    public const string achievement_where_do_i_keep_all_this_money = "ACHIEVEMENT_WHERE_DO_I_KEEP_ALL_THIS_MONEY_ID";
    public const string achievement_almost_a_pro = "ACHIEVEMENT_ALMOST_A_PRO_ID";
    public const string leaderboard_heroes_collection = "LEADERBOARD_HEROES_COLLECTION_ID";
    public const string leaderboard_matches_won = "LEADERBOARD_MATCHES_WON_ID";
    public const string achievement_take_that = "ACHIEVEMENT_TAKE_THAT_ID";
    public const string achievement_gold_keeper = "ACHIEVEMENT_GOLD_KEEPER_ID";
    public const string leaderboard_cards_collection = "LEADERBOARD_CARDS_COLLECTION_ID";
    public const string achievement_i_hope_there_is_no_taxes = "ACHIEVEMENT_I_HOPE_THERE_IS_NO_TAXES_ID";
    public const string achievement_loyal = "ACHIEVEMENT_LOYAL_ID";
    public const string achievement_did_i_won = "ACHIEVEMENT_DID_I_WON_ID";
    public const string leaderboard_ranking = "LEADERBOARD_RANKING_ID";
    public const string achievement_halfway_there = "ACHIEVEMENT_HALFWAY_THERE_ID";
    public const string achievement_on_top_of_the_mountain = "ACHIEVEMENT_ON_TOP_OF_THE_MOUNTAIN_ID";
    public const string achievement_pogchamp = "ACHIEVEMENT_POGCHAMP_ID";
}
