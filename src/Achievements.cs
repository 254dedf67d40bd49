/// <summary>
/// Holds the string identifiers for achievements and leaderboards as constants, so callers refer to
/// each by name instead of repeating the literal text. Members prefixed leaderboard_ and
/// achievement_ are interleaved rather than grouped, so a search by prefix is the quickest way to
/// list one kind. The class has no state and no methods, so nothing here depends on call order.
/// Because every member is const, its value is copied into each calling assembly at compile time,
/// and changing one means rebuilding every caller.
/// </summary>
public static class Achievements
{
	/// <summary>
	/// Leaderboard keys share one name pattern, leaderboard_bj_ranking__ followed by a suffix. Each
	/// key is a separate constant, so a new entry needs its own line.
	/// </summary>
	public const string leaderboard_bj_ranking__trooper_live = "PLACEHOLDER_LEADERBOARD_BJ_RANKING__TROOPER_LIVE";
	/// <summary>
	/// Achievement keys fall into two kinds by name: achievement_unlock_ followed by a suffix, and
	/// achievement_ followed directly by a suffix. Callers compare against these exact strings, so
	/// renaming a constant breaks their compile, while editing only its value does not.
	/// </summary>
	public const string achievement_unlock_16_bitube = "PLACEHOLDER_ACHIEVEMENT_UNLOCK_16_BITUBE";
	public const string achievement_coconut = "PLACEHOLDER_ACHIEVEMENT_COCONUT";
	public const string leaderboard_bj_ranking__16_bitube = "PLACEHOLDER_LEADERBOARD_BJ_RANKING__16_BITUBE";
	public const string achievement_unlock_zoofreeca_tv = "PLACEHOLDER_ACHIEVEMENT_UNLOCK_ZOOFREECA_TV";
	public const string achievement_trooper_s = "PLACEHOLDER_ACHIEVEMENT_TROOPER_S";
	public const string achievement_unlock_vader_stream = "PLACEHOLDER_ACHIEVEMENT_UNLOCK_VADER_STREAM";
	public const string achievement_unlock_atarrii_tv = "PLACEHOLDER_ACHIEVEMENT_UNLOCK_ATARRII_TV";
	public const string achievement_tari_pack = "PLACEHOLDER_ACHIEVEMENT_TARI_PACK";
	public const string leaderboard_bj_ranking__vader_stream = "PLACEHOLDER_LEADERBOARD_BJ_RANKING__VADER_STREAM";
	public const string achievement_8_bit = "PLACEHOLDER_ACHIEVEMENT_8_BIT";
	public const string achievement_16_bit = "PLACEHOLDER_ACHIEVEMENT_16_BIT";
	public const string achievement_vader_v8 = "PLACEHOLDER_ACHIEVEMENT_VADER_V8";
	public const string leaderboard_bj_ranking__oasis_live = "PLACEHOLDER_LEADERBOARD_BJ_RANKING__OASIS_LIVE";
	public const string achievement_first_vehicle_shop = "PLACEHOLDER_ACHIEVEMENT_FIRST_VEHICLE_SHOP";
	public const string leaderboard_bj_ranking__desert_local_tv = "PLACEHOLDER_LEADERBOARD_BJ_RANKING__DESERT_LOCAL_TV";
	public const string achievement_unlock_sf_region = "PLACEHOLDER_ACHIEVEMENT_UNLOCK_SF_REGION";
	public const string achievement_desert_van = "PLACEHOLDER_ACHIEVEMENT_DESERT_VAN";
	public const string achievement_unlock_arcade_region = "PLACEHOLDER_ACHIEVEMENT_UNLOCK_ARCADE_REGION";
	public const string leaderboard_bj_ranking__atarri_tv = "PLACEHOLDER_LEADERBOARD_BJ_RANKING__ATARRI_TV";
	public const string achievement_space_runner = "PLACEHOLDER_ACHIEVEMENT_SPACE_RUNNER";
	public const string achievement_viewer_mission_20_times = "PLACEHOLDER_ACHIEVEMENT_VIEWER_MISSION_20_TIMES";
	public const string achievement_change_viewer_mission = "PLACEHOLDER_ACHIEVEMENT_CHANGE_VIEWER_MISSION";
	public const string achievement_3_game_gogogo = "PLACEHOLDER_ACHIEVEMENT_3_GAME_GOGOGO";
	public const string leaderboard_bj_ranking__8_bit_live = "PLACEHOLDER_LEADERBOARD_BJ_RANKING__8_BIT_LIVE";
	public const string leaderboard_bj_ranking__zoofrica_tv = "PLACEHOLDER_LEADERBOARD_BJ_RANKING__ZOOFRICA_TV";
	public const string achievement_first_moving_mart = "PLACEHOLDER_ACHIEVEMENT_FIRST_MOVING_MART";
	public const string achievement_safari = "PLACEHOLDER_ACHIEVEMENT_SAFARI";
	public const string leaderboard_bj_ranking__tatooine_tv = "PLACEHOLDER_LEADERBOARD_BJ_RANKING__TATOOINE_TV";
	public const string achievement_unlock_oasis_live = "PLACEHOLDER_ACHIEVEMENT_UNLOCK_OASIS_LIVE";
	public const string achievement_unlock_trooper_live = "PLACEHOLDER_ACHIEVEMENT_UNLOCK_TROOPER_LIVE";
}
