/*
 * Tests how result buttons and the double-money reward go through the ad code. Scene changes are
 * read from EngineLoop.LoadedScene, and ad readiness and results are set directly on the ad
 * classes.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class AdsTests : World
{
	/// <summary>
	/// The GameManager object stays inactive, so its GameManager and InputManager are attached
	/// without running their startup.
	/// </summary>
	static ResultManager2 ResultScreen() {
		GameObject gameManagerObject = new GameObject("GameManager");
		GameObject resultObject = new GameObject("ResultManager");
		resultObject.SetActive(false);
		ResultManager2 resultManager = resultObject.AddComponent<ResultManager2>();
		resultObject.SetActive(true);
		gameManagerObject.SetActive(false);
		GameManager gameManager = gameManagerObject.AddComponent<GameManager>();
		gameManager.inputManager = gameManagerObject.AddComponent<InputManager>();
		return resultManager;
	}

	[Fact]
	public void AdsSceneReportsNoAdAndGoesOnToTheNextScene() {
		// The next scene is set before loading "ads", and that scene should load "menu" within
		// five frames.
		AdsManager.nextSceneName = "menu";
		Application.LoadLevel("ads");
		EngineLoop.Run(5);
		Assert.Equal("menu", EngineLoop.LoadedScene);
	}

	[Fact]
	public void ResultButtonsRouteThroughTheAdsSceneOnlyAfterTheAdPause() {
		// With no ad time gathered, the button goes straight to "game".
		ResultScreen().OnNextAsteroidButton();
		Assert.Equal("game", EngineLoop.LoadedScene);

		// Past MinTimeToAd, leaving goes through "ads", stores "menu" as the next scene, and
		// resets the time since the last ad.
		AdsTracking.AddTime(AdsTracking.MinTimeToAd + 1f);
		ResultScreen().OnMainMenuButton();
		Assert.Equal("ads", EngineLoop.LoadedScene);
		Assert.Equal("menu", AdsManager.nextSceneName);
		Assert.Equal(0f, AdsTracking.TimeSinceLastAd);

		AdsTracking.AddTime(AdsTracking.MinTimeToAd + 1f);
		// With AdsRemoved set, no ad is routed even after the pause.
		GameDataAccess.AdsRemoved = true;
		ResultScreen().OnNextAsteroidButton();
		Assert.Equal("game", EngineLoop.LoadedScene);
	}

	[Fact]
	public void AdServiceLoadsAgainAfterEachResultSoAnAdThatCameLaterIsShown() {
		bwAdService adService = bwAdService.Instance;
		// Unity Ads never comes up within its 20 s, so the service moves on to AdColony, which has no ad yet.
		EngineLoop.Run(1210);
		AdColony.Ads.StandInAdReady = true;
		// SKIPPED is a value neither expected result has, so each assert reads what OnAdResult
		// last reported.
		bwAbstractAdProvider.AdResult result = bwAbstractAdProvider.AdResult.SKIPPED;
		adService.OnAdResult += r => result = r;

		// The first show reports FAILED although an ad is now ready, and only the second, after
		// that result, reports FINISHED.
		adService.ShowAd();
		Assert.Equal(bwAbstractAdProvider.AdResult.FAILED, result);
		adService.ShowAd();
		Assert.Equal(bwAbstractAdProvider.AdResult.FINISHED, result);
	}

	[Fact]
	public void MoneyIsDoubledOnlyAfterAFinishedRewardedAd() {
		LevelDataAccess.LevelMoney = 600;
		ResultManager2 resultManager = ResultScreen();
		GameObject panel = new GameObject("PanelContent");
		panel.SetActive(false);
		StatsPanelBehaviour stats = panel.AddComponent<StatsPanelBehaviour>();
		stats.totalScoreCounter = panel.AddComponent<AnimatedTextMeshCounter>();
		stats.enabled = false;
		panel.SetActive(true);
		GameObject button = new GameObject("DoubleButtonRoot");
		Wallet wallet = Wallet.AccessWallet(this);
		bwAdService adService = bwAdService.Instance;
		EngineLoop.Frame();

		// With no ad ready, doubling hides DoubleButtonRoot, pays nothing and opens a popup.
		resultManager.DoubleTheMoney();
		Assert.False(button.activeSelf);
		Assert.Equal(0, wallet.Money);
		Assert.NotNull(GameObject.Find("Popup(Clone)"));

		button.SetActive(true);
		Advertisement.Initialize("test", true);
		Advertisement.StandInReady = true;
		Advertisement.StandInResult = ShowResult.Finished;
		resultManager.DoubleTheMoney();
		// A finished ad pays MoneyFromScore plus the 600 of LevelMoney.
		Assert.Equal(ScoreCalculation.MoneyFromScore() + 600, Wallet.AccessWallet(this).Money);
	}
}
