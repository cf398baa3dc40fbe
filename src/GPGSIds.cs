/// <summary>
/// Holds achievement and leaderboard identifiers as string constants. There are 28 achievement
/// identifiers and two leaderboard identifiers, one for classic mode and one for survival mode.
/// Achievements come in tiers of the same goal, declared in no grouped order. For example, bomb
/// explosions have tiers at 5, 10 and 20, and destroyed blocks have tiers at 100, 500, 1000 and
/// 5000. Because these are const fields, the C# compiler copies each value into every caller at
/// build time. A changed identifier therefore only takes effect once the code that references it is
/// rebuilt.
/// </summary>
public static class GPGSIds
{
    public const string achievement_explosion_bomb_5_times = "ACHIEVEMENT_ID_EXPLOSION_BOMB_5_TIMES";
    public const string achievement_get_high_score_20_times = "ACHIEVEMENT_ID_GET_HIGH_SCORE_20_TIMES";
    public const string achievement_rotate_lucky_wheel_5_times = "ACHIEVEMENT_ID_ROTATE_LUCKY_WHEEL_5_TIMES";
    public const string achievement_destroy_1000_blocks = "ACHIEVEMENT_ID_DESTROY_1000_BLOCKS";
    public const string achievement_complete_game_10_times = "ACHIEVEMENT_ID_COMPLETE_GAME_10_TIMES";
    public const string achievement_complete_game_50_times = "ACHIEVEMENT_ID_COMPLETE_GAME_50_TIMES";
    public const string achievement_complete_quest_5_times = "ACHIEVEMENT_ID_COMPLETE_QUEST_5_TIMES";
    public const string achievement_compete_quest_50_times = "ACHIEVEMENT_ID_COMPLETE_QUEST_50_TIMES";
    public const string achievement_claim_2000_coin_from_lucky_wheel = "ACHIEVEMENT_ID_CLAIM_2000_COIN_FROM_LUCKY_WHEEL";
    public const string achievement_get_high_score_10_times = "ACHIEVEMENT_ID_GET_HIGH_SCORE_10_TIMES";
    public const string achievement_use_missile_5_times = "ACHIEVEMENT_ID_USE_MISSILE_5_TIMES";
    public const string achievement_rotate_lucky_wheel_20_times = "ACHIEVEMENT_ID_ROTATE_LUCKY_WHEEL_20_TIMES";
    public const string achievement_complete_game_5_times = "ACHIEVEMENT_ID_COMPLETE_GAME_5_TIMES";
    public const string achievement_destroy_5000_blocks = "ACHIEVEMENT_ID_DESTROY_5000_BLOCKS";
    public const string achievement_use_missile_20_times = "ACHIEVEMENT_ID_USE_MISSILE_20_TIMES";
    public const string achievement_claim_5000_coin_from_lucky_wheel = "ACHIEVEMENT_ID_CLAIM_5000_COIN_FROM_LUCKY_WHEEL";
    public const string achievement_get_high_score_5_times = "ACHIEVEMENT_ID_GET_HIGH_SCORE_5_TIMES";
    public const string achievement_rotate_lucky_wheel_10_times = "ACHIEVEMENT_ID_ROTATE_LUCKY_WHEEL_10_TIMES";
    public const string achievement_use_missile_10_times = "ACHIEVEMENT_ID_USE_MISSILE_10_TIMES";
    public const string leaderboard_classic_mode = "LEADERBOARD_ID_CLASSIC_MODE";
    public const string leaderboard_survival_mode = "LEADERBOARD_ID_SURVIVAL_MODE";
    public const string achievement_explosion_bomb_20_times = "ACHIEVEMENT_ID_EXPLOSION_BOMB_20_TIMES";
    public const string achievement_destroy_100_blocks = "ACHIEVEMENT_ID_DESTROY_100_BLOCKS";
    public const string achievement_complete_quest_10_times = "ACHIEVEMENT_ID_COMPLETE_QUEST_10_TIMES";
    public const string achievement_explosion_bomb_10_times = "ACHIEVEMENT_ID_EXPLOSION_BOMB_10_TIMES";
    public const string achievement_claim_10000_coin_from_lucky_wheel = "ACHIEVEMENT_ID_CLAIM_10000_COIN_FROM_LUCKY_WHEEL";
    public const string achievement_claim_2000_coin_when_double_time_active = "ACHIEVEMENT_ID_CLAIM_2000_COIN_WHEN_DOUBLE_TIME_ACTIVE";
    public const string achievement_claim_10000_coin_when_double_coin_active = "ACHIEVEMENT_ID_CLAIM_10000_COIN_WHEN_DOUBLE_COIN_ACTIVE";
    public const string achievement_destroy_500_blocks = "ACHIEVEMENT_ID_DESTROY_500_BLOCKS";
    public const string achievement_claim_5000_coin_when_double_coin_active = "ACHIEVEMENT_ID_CLAIM_5000_COIN_WHEN_DOUBLE_COIN_ACTIVE";

}
