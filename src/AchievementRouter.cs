/*
 * Routes sign-in, achievement and leaderboard requests to Google Play Games through Unity's Social
 * API. ConnectToDataCenter activates the Play Games platform and authenticates only when the local
 * user is not already signed in. A successful sign-in runs SyncWithCloud once if syncWithCloud was
 * set beforehand. SyncWithCloud loads leaderboard scores and copies the local user's score into
 * the stored asteroid stat and record level when it is higher, then broadcasts a message so
 * listeners can sync achievements.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using System;

public static class AchievementRouter {

	/// <summary>
	/// Set this before connecting to request one cloud sync after a successful sign-in;
	/// AuthenticationCallback clears it once the sync has run.
	/// </summary>
	public static bool syncWithCloud = false;
	private static string androidLeaderBoardKey = "YOUR_ANDROID_LEADERBOARD_ID";
	private static string androidCogLeaderBoardKey = "YOUR_ANDROID_COG_LEADERBOARD_ID";
	private static string iosLeaderBoardKey = "asteroids_destroyed_leaderboard";
	private static string iosCogLeaderBoardKey = "number_of_cogs_leaderboard";

	public static void ConnectToDataCenter (){
		ConnectToGooglePlayServices();
	}
	public static void UnlockAchievement (CardData cardData){
		UnlockAchievementForAndroid(cardData);
	}
	public static void SyncWithCloud (){
		SyncHighScore(SynHighScoreCallback);
		MessageSystem.Broadcast("SyncAchievementsWithCloud");
	}
	public static void SyncPlayerPrefsWithDataCenter (Action<IAchievement[]> callback){
		GooglePlayGames.PlayGamesPlatform.Instance.LoadAchievements(callback);
	}
	public static void SyncHighScore (Action<IScore[]> callback){
		GooglePlayGames.PlayGamesPlatform.Instance.LoadScores(androidLeaderBoardKey, callback);

	}
	public static void SynHighScoreCallback (IScore[] scores) {
			int currStat = StatDataAccess.RetrieveStat(CardType.ASTEROID);
			int score=0;
			
			for (int i=0; i < scores.Length; i++) {{
					if(scores[i].userID == Social.Active.localUser.id){
						// The stored value is the leaderboard value minus one, floored at zero: a
						// value of 12 gives 11, a value of 0 gives 0. Only the first entry
						// matching the local user id is used.
						score = Mathf.Max(0, (int)scores[i].value-1);
						break;
					}
				}
			}
			// Only ever raises the local stat; an equal or lower cloud score, or no matching entry
			// (score stays 0), leaves local data untouched.
			if(score > currStat){
				StatDataAccess.StoreStat(CardType.ASTEROID, score);
				GameDataAccess.RecordLevel = score;
			}
	}

	public static void AddScoreToAsteroidLeaderboard(int amount){
		Social.ReportScore(amount, androidLeaderBoardKey, LeaderboardCallback);
	}
	public static void AddScoreToCogLeaderboard(int amount){
		Social.ReportScore(amount, androidCogLeaderBoardKey, LeaderboardCallback);
	}

	public static void ShowLeaderBoardsUI (){
		GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI(androidLeaderBoardKey);
	}
	public static void ShowAchievementUI (){
		Social.ShowAchievementsUI();
	}

	public static void ResetAllAchivementsForIOS (){

	}

	public static void ShowLeaderBoardsUIAndoid (){
		Social.ShowAchievementsUI();
	}

	static void ConnectToGooglePlayServices (){
		if(!Social.localUser.authenticated){
			PlayGamesPlatform.Activate();
			Social.localUser.Authenticate(AuthenticationCallback);
		}
	}

	static void UnlockAchievementForAndroid (CardData cardData){
		// Reports 100 percent progress, so the achievement unlocks in one step.
		Social.ReportProgress(cardData.androidKey, 100.0, AchievementCallback);
	}
	
	static void AuthenticationCallback (bool success){
		if(success){
			if(syncWithCloud){
				SyncWithCloud ();
				syncWithCloud = false;
			}
		}
	}

	static void AchievementCallback (bool success){
	}
	
	static void LeaderboardCallback (bool success){
	}



}
