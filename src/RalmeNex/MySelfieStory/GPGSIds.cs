/*
 * Holds fixed string identifiers for seven leaderboards and nineteen achievements as compile-time
 * constants, so there is no state to share and no call order to keep. Six leaderboards cover likes
 * per episode, numbered one to six, and one covers total likes.
 */
namespace RalmeNex.MySelfieStory
{
	/// <summary>
	/// Each value is const, so the compiler copies it into every calling assembly; changing a
	/// string means rebuilding each assembly that references it.
	/// </summary>
	public static class GPGSIds
	{
		/// <summary>
		/// Declarations are not sorted: the episode leaderboards appear as 6, 1, 3, 4, 5, 2, so
		/// code should select an identifier by member name, never by declaration position.
		/// </summary>
		public const string leaderboard_likes_in_episode_6 = "YOUR_LEADERBOARD_LIKES_IN_EPISODE_6_ID";
		public const string achievement_first_fame = "YOUR_ACHIEVEMENT_FIRST_FAME_ID";
		public const string leaderboard_likes_in_episode_1 = "YOUR_LEADERBOARD_LIKES_IN_EPISODE_1_ID";
		public const string achievement_colors_of_the_popularity = "YOUR_ACHIEVEMENT_COLORS_OF_THE_POPULARITY_ID";
		public const string leaderboard_total_likes = "YOUR_LEADERBOARD_TOTAL_LIKES_ID";
		public const string achievement_they_like_me = "YOUR_ACHIEVEMENT_THEY_LIKE_ME_ID";
		public const string achievement_superstar = "YOUR_ACHIEVEMENT_SUPERSTAR_ID";
		public const string achievement_first_fans = "YOUR_ACHIEVEMENT_FIRST_FANS_ID";
		public const string achievement_local_meme = "YOUR_ACHIEVEMENT_LOCAL_MEME_ID";
		public const string achievement_likes_are_everywhere = "YOUR_ACHIEVEMENT_LIKES_ARE_EVERYWHERE_ID";
		public const string leaderboard_likes_in_episode_3 = "YOUR_LEADERBOARD_LIKES_IN_EPISODE_3_ID";
		public const string leaderboard_likes_in_episode_4 = "YOUR_LEADERBOARD_LIKES_IN_EPISODE_4_ID";
		public const string leaderboard_likes_in_episode_5 = "YOUR_LEADERBOARD_LIKES_IN_EPISODE_5_ID";
		public const string achievement_rainbowed = "YOUR_ACHIEVEMENT_RAINBOWED_ID";
		public const string achievement_popular_sweety = "YOUR_ACHIEVEMENT_POPULAR_SWEETY_ID";
		public const string achievement_everybody_loves_me = "YOUR_ACHIEVEMENT_EVERYBODY_LOVES_ME_ID";
		public const string achievement_a_good_day = "YOUR_ACHIEVEMENT_A_GOOD_DAY_ID";
		public const string achievement_shine_of_the_fame = "YOUR_ACHIEVEMENT_SHINE_OF_THE_FAME_ID";
		public const string achievement_a_great_day = "YOUR_ACHIEVEMENT_A_GREAT_DAY_ID";
		public const string achievement_i_got_fans = "YOUR_ACHIEVEMENT_I_GOT_FANS_ID";
		public const string achievement_im_popular_and_i_know_it = "YOUR_ACHIEVEMENT_IM_POPULAR_AND_I_KNOW_IT_ID";
		public const string achievement_explosive_popularity = "YOUR_ACHIEVEMENT_EXPLOSIVE_POPULARITY_ID";
		public const string achievement_people_know_me = "YOUR_ACHIEVEMENT_PEOPLE_KNOW_ME_ID";
		public const string achievement_im_a_star = "YOUR_ACHIEVEMENT_IM_A_STAR_ID";
		public const string leaderboard_likes_in_episode_2 = "YOUR_LEADERBOARD_LIKES_IN_EPISODE_2_ID";
		public const string achievement_very_famous = "YOUR_ACHIEVEMENT_VERY_FAMOUS_ID";
	}
}
