/// <summary>
/// Holds string constants that identify Google Play Games achievements and one leaderboard, so
/// callers refer to a field instead of repeating a literal. Because the fields are const, each
/// value is copied into the calling code when it is compiled, so callers in other assemblies see a
/// changed value only after they are rebuilt. Several achievements come in numbered sets of three:
/// asteroid cracker, reptilian, space crab, plot thickens and gray alien officer. The Christmas set
/// has two. Of the twenty-seven fields, the last is the only leaderboard identifier; the other
/// twenty-six are achievements.
/// </summary>
public static class GPGSIds
{
    public const string achievement_party_van = "PLACEHOLDER_ACHIEVEMENT_PARTY_VAN_ID";
    public const string achievement_killed_by_lack_of_oxygen = "PLACEHOLDER_ACHIEVEMENT_KILLED_BY_LACK_OF_OXYGEN_ID";
    public const string achievement_gray_alien_officer_2 = "PLACEHOLDER_ACHIEVEMENT_GRAY_ALIEN_OFFICER_2_ID";
    public const string achievement_gray_alien_officer_3 = "PLACEHOLDER_ACHIEVEMENT_GRAY_ALIEN_OFFICER_3_ID";
    public const string achievement_the_plot_thickens_1 = "PLACEHOLDER_ACHIEVEMENT_THE_PLOT_THICKENS_1_ID";
    public const string achievement_the_plot_thickens_2 = "PLACEHOLDER_ACHIEVEMENT_THE_PLOT_THICKENS_2_ID";
    public const string achievement_the_plot_thickens_3 = "PLACEHOLDER_ACHIEVEMENT_THE_PLOT_THICKENS_3_ID";
    public const string achievement_reptilian_2 = "PLACEHOLDER_ACHIEVEMENT_REPTILIAN_2_ID";
    public const string achievement_space_crab_1 = "PLACEHOLDER_ACHIEVEMENT_SPACE_CRAB_1_ID";
    public const string achievement_gray_alien_officer_1 = "PLACEHOLDER_ACHIEVEMENT_GRAY_ALIEN_OFFICER_1_ID";
    public const string achievement_space_crab_3 = "PLACEHOLDER_ACHIEVEMENT_SPACE_CRAB_3_ID";
    public const string achievement_license_to_nuke = "PLACEHOLDER_ACHIEVEMENT_LICENSE_TO_NUKE_ID";
    public const string achievement_rover = "PLACEHOLDER_ACHIEVEMENT_ROVER_ID";
    public const string achievement_its_christmas_1 = "PLACEHOLDER_ACHIEVEMENT_ITS_CHRISTMAS_1_ID";
    public const string achievement_its_christmas_2 = "PLACEHOLDER_ACHIEVEMENT_ITS_CHRISTMAS_2_ID";
    public const string achievement_reptilian_1 = "PLACEHOLDER_ACHIEVEMENT_REPTILIAN_1_ID";
    public const string achievement_asteroid_cracker_1 = "PLACEHOLDER_ACHIEVEMENT_ASTEROID_CRACKER_1_ID";
    public const string achievement_asteroid_cracker_2 = "PLACEHOLDER_ACHIEVEMENT_ASTEROID_CRACKER_2_ID";
    public const string achievement_asteroid_cracker_3 = "PLACEHOLDER_ACHIEVEMENT_ASTEROID_CRACKER_3_ID";
    public const string achievement_safe_day = "PLACEHOLDER_ACHIEVEMENT_SAFE_DAY_ID";
    public const string achievement_butter_fingers = "PLACEHOLDER_ACHIEVEMENT_BUTTER_FINGERS_ID";
    public const string achievement_you_had_one_job = "PLACEHOLDER_ACHIEVEMENT_YOU_HAD_ONE_JOB_ID";
    public const string achievement_reptilian_3 = "PLACEHOLDER_ACHIEVEMENT_REPTILIAN_3_ID";
    public const string achievement_justice_inensified = "PLACEHOLDER_ACHIEVEMENT_JUSTICE_INENSIFIED_ID";
    public const string achievement_space_crab_2 = "PLACEHOLDER_ACHIEVEMENT_SPACE_CRAB_2_ID";
    public const string achievement_ride_the_bomb = "PLACEHOLDER_ACHIEVEMENT_RIDE_THE_BOMB_ID";
    public const string leaderboard_asteroids_destroyed = "PLACEHOLDER_LEADERBOARD_ASTEROIDS_DESTROYED_ID";
}
