/*
 * Runs one play session: starting a game, moving through levels, keeping score, and handling level
 * completion, game over, pausing, quitting and ad-backed continues. Start fills the quality
 * dropdown, initializes ads, subscribes to the level's fail and end events and to the ladder
 * fireman's death, then calls StartNewGame. StartNewGame resets state and hands off to
 * StartNextLevel. Update runs level logic on alternate frames, totals the score, unlocks the
 * restore buttons and checks for running out of water. Pausing works through Time.timeScale plus
 * disabling the ladder fireman, and every restart goes through SetResumeTimer so play resumes
 * after a short delay.
 */
using Assets.Scripts.Level;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

namespace Assets.Scripts
{
	public class GameLoop : MonoBehaviour
	{
		private bool testMode = false;

		public Level.Level LevelManager;
		/// <summary>
		/// Reads through to the level's current data, so it reflects whatever SetupNewLevel last
		/// loaded.
		/// </summary>
		public int LevelNumber
		{
			get
			{
				return LevelManager.CurrentData.LevelNumber;
			}
		}
		/// <summary>
		/// Total shown to the player: banked score of earlier levels plus the running level score,
		/// recomputed in Update.
		/// </summary>
		public int Score;
		/// <summary>
		/// Sum of earlier levels' scores and bonuses, added to in StartNextLevel.
		/// </summary>
		public int pastLevelScore;
		public int HighScore;

		public LadderFiremanController LadderFireman;
		public FiremanHoseController HoseFireman;
		public GameInput inputController;

		public GameObject GameOverScreenLevelFailed;
		public GameObject GameOverScreenFiremanDied;
		public GameObject GameOverScreenWaterEnded;
		public GameObject LevelFinishedScreen;
		public GameObject InGameUI;
		public GameObject PauseMenu;
		public GameObject QuitMenu;
		public GameObject GameOverMenu;
		public GameObject StartLevelScreen;
		public GameObject btnContinueFromGameOver;
		public GameObject btnRestoreWater;
		public GameObject btnRestoreHealth;
		public Dropdown dropDownQuality;

		bool levelEnded = false;
		/// <summary>
		/// Flips every frame, so level updates, scoring and checks in Update run only on every
		/// second frame.
		/// </summary>
		bool odd;
		/// <summary>
		/// Set by SetResumeTimer; while true, Update counts timeToWait down, skips all level logic,
		/// then calls ResumeGame.
		/// </summary>
		bool waitForResume;
		float timeToWait;
	    bool playAdOnLevelEnd;

        private enum gameOverType
        {
            LevelFailed,
            FiremanDied,
            NoWater
        }

		//Config Variables
	    const int WATER_SCORE_BASE = 600;
        const int HEALTH_SCORE_BASE = 1000;

        /// <summary>
        /// Score thresholds at which the water and health restore buttons unlock; each one grows
        /// after it is reached.
        /// </summary>
        public int nextWaterEnablerScore;
		public int nextHealthEnablerScore;
		/// <summary>
		/// Scaled seconds left before LevelEnd runs; because timeScale falls during the slow
		/// motion, the real time taken is longer.
		/// </summary>
		float waitForLevelEnd;
	    const float LEVEL_END_DELAY = 0.2f;

	    private string androidGameId = "YOUR_ANDROID_GAME_ID";

	    #region LifeCycle
	    /// <summary>
	    /// Allows one ad-backed continue; ContinueGame clears it, and only a new level that moves
	    /// to a later scenery loop sets it again.
	    /// </summary>
	    private bool canContinueAfterGameover = true;
	   
		void Start()
		{
			string[] qualityLevels = QualitySettings.names;
			dropDownQuality.options.Clear();

            int i = 0;
			for (i = 0; i < qualityLevels.Length; i++)
			{
				dropDownQuality.options.Add(new Dropdown.OptionData (qualityLevels[i]));
			}
			dropDownQuality.value = i;
			SetQualityOption();


            // Must run before any IsReady or Show call on the rewarded placement below.
            Advertisement.Initialize (androidGameId, testMode);
			canContinueAfterGameover = true;

			// Subscribed only here, so the handlers stay attached across every StartNewGame call.
			LevelManager.LevelFailed += LevelManager_LevelFailed;
			LevelManager.LevelEnded += LevelManager_LevelEnded;
			LadderFireman.DeathEvent += LadderFireman_DeathEvent;

			StartNewGame();
		}

		public void StartNewGame()
		{
			nextWaterEnablerScore = WATER_SCORE_BASE;
			nextHealthEnablerScore = HEALTH_SCORE_BASE;
			canContinueAfterGameover = true;

			PauseMenu.SetActive(false);
			QuitMenu.SetActive(false);
			GameOverMenu.SetActive(false);

			HoseFireman.ResetStatus();
			LadderFireman.ResetStatus();

			LevelManager.CurrentData.ResetLevelData();
			pastLevelScore = 0;
			Score = 0;
			LevelManager.Score = 0;

			HighScore = SaveLoad.LoadHighScore();

			StartNextLevel();
		}
		
		void Update()
		{
			odd = !odd;
			if (Input.GetKeyDown (KeyCode.Escape))
			{
				ShowQuitScreen ();
			}
			if (waitForResume)
			{
				// Time.deltaTime is scaled here; SetResumeTimer sets timeScale to 1 first so this
				// 0.6 s countdown can advance at all.
				timeToWait -= Time.deltaTime;
				if (timeToWait <= 0)
				{
					timeToWait = 0;
					waitForResume = false;
					ResumeGame ();
				}
			}
			else if (odd)
			{
				if (levelEnded)
				{
					waitForLevelEnd -= Time.deltaTime;
                    //Do a slow motion in the end
					if (Time.timeScale > LEVEL_END_DELAY)
					{
						// Runs every second frame, so starting from 1 the scale drops by 0.1 per
						// step until it is no longer above 0.2.
						Time.timeScale -= .1f;
					}
					if (waitForLevelEnd <= 0)
					{
						LevelEnd ();
					}
				}
				// Uses only the running level score; the bonus enters the total when
				// StartNextLevel banks it.
				Score = pastLevelScore + LevelManager.Score;
				HighScore = (Score > HighScore) ? Score : HighScore;

	            //Enable restore buttons when reach the score
	            if (Score >= nextWaterEnablerScore)
	            {
	                // Example: at 600 the threshold becomes 600 + 600 + 60 = 1260, then 1260 + 600
	                // + 126 = 1986, so each gap grows by a tenth of the previous threshold.
	                nextWaterEnablerScore += WATER_SCORE_BASE + (nextWaterEnablerScore/10);
                    SwitchButtonStatus(btnRestoreWater, true);
	            }
	            if (Score >= nextHealthEnablerScore)
	            {
	                // Same scheme for health: 1000 becomes 2100, then 2100 + 1000 + 210 = 3310.
	                nextHealthEnablerScore += HEALTH_SCORE_BASE + (nextHealthEnablerScore/10);
					SwitchButtonStatus(btnRestoreHealth, true);
	            }

	            // Water game over needs both a nearly empty supply and every window burning.
	            if (HoseFireman.WatterSupply <= 1
	                && LevelManager.CurrentData.AllWindowsBurning())
	            {
					GameOver (gameOverType.NoWater);
	            }

				LevelManager.UpdateLevel();
			}

		}

		private void StartNextLevel()
		{
			// Banks the finished level's score and bonus before SetupNewLevel runs. At game start
			// the level number is 0 and the score cleared, so nothing is banked.
			pastLevelScore += LevelManager.Score + (LevelNumber > 0 ? LevelManager.BonusPoints : 0);
			levelEnded = false;
			LevelFinishedScreen.SetActive(false);
			InGameUI.SetActive(true);

			// Recorded before setup so a move to a new scenery loop can restore the continue.
			int oldSceneryLoop = LevelManager.CurrentData.currentLoop;
			LevelManager.SetupNewLevel(LevelManager.CurrentData.LevelNumber);
			if (!canContinueAfterGameover
			    && oldSceneryLoop < LevelManager.CurrentData.currentLoop)
			{
				canContinueAfterGameover = true;
			}
			LadderFireman.setBorders (LevelManager.CurrentData.LadderMarginLeft, LevelManager.CurrentData.LadderMarginRight);
			LadderFireman.transform.position = LevelManager.CurrentData.LadderStartPosition;
			LadderFireman.gameInput.RightPointPosition = LadderFireman.transform.position;
	        // Health carries over with a +10 refill capped at 100, e.g. 40 becomes 50 and 95
	        // becomes 100.
	        LadderFireman.Life += 10;
			if (LadderFireman.Life > 100)
			{
	            LadderFireman.Life = 100;
			}
			HoseFireman.WatterSupply = 100;
			HideGameOverScreens ();
			SetResumeTimer();
		}
		private void HideGameOverScreens()
		{
			GameOverScreenLevelFailed.SetActive (false);
			GameOverScreenFiremanDied.SetActive(false);
			GameOverScreenWaterEnded.SetActive(false);
		}

		void LevelManager_LevelEnded(object sender, EventArgs e)
		{
			// Only the first end event starts the countdown, so repeated events don't push the
			// delay back.
			if (!levelEnded)
			{
				levelEnded = true;
				waitForLevelEnd = LEVEL_END_DELAY;
			}
		}
		/// <summary>
		/// Called from Update once the slow-motion countdown runs out; it pauses, fills the stats
		/// labels and disables input until ResumeStartLevelScreen starts the next level.
		/// </summary>
		private void LevelEnd()
		{
			PauseGame();
			LadderFireman.enabled = false;
			InGameUI.SetActive (false);
			LevelFinishedScreen.SetActive (true);
			var labelsContainer = StartLevelScreen.transform.Find("Labels");
			labelsContainer.Find("txtPeopleSavedValue").GetComponent<Text>().text = string.Format ("{0}", LevelManager.CurrentData.PeopleSaved);
            labelsContainer.Find("txtPeopleLostValue").GetComponent<Text>().text = string.Format("{0}", LevelManager.CurrentData.PeopleLost);
            labelsContainer.Find("txtScoreValue").GetComponent<Text>().text = string.Format("{0}", LevelManager.Score);
            labelsContainer.Find("txtBonusValue").GetComponent<Text>().text = string.Format("{0}", LevelManager.BonusPoints);
            StartLevelScreen.SetActive(true);
            inputController.enabled = false;
            PauseGame();
		}

		#endregion

		#region GameOver
		private void LadderFireman_DeathEvent(object sender, EventArgs e)
		{
			GameOver (gameOverType.FiremanDied);
		}

		private void LevelManager_LevelFailed(object sender, EventArgs e)
		{
			GameOver ( gameOverType.LevelFailed);
		}

		private void GameOver (gameOverType type)
		{
			// Once a level has ended, death, failure or lack of water no longer lead to game over.
			if (!levelEnded)
			{
				PauseGame();
				ShowGameOverScreen (type);
				SaveLoad.SaveHighScore (Score);
			}
		}

		private void ShowGameOverScreen(gameOverType type)
		{

			InGameUI.SetActive (false);
			GameOverMenu.SetActive (true);
			GameOverMenu.transform.Find("FinalScoreValue")
					.GetComponent<Text>().text = string.Format("{0}", Score);
			switch (type)
			{
				case gameOverType.LevelFailed:
					GameOverScreenLevelFailed.SetActive(true);
					break;
				case gameOverType.FiremanDied:
					GameOverScreenFiremanDied.SetActive(true);
					break;
				case gameOverType.NoWater:
					GameOverScreenWaterEnded.SetActive(true);
					break;
				default:
					break;
			}

			// The continue button is usable only while this scenery loop's continue is unused.
			btnContinueFromGameOver.GetComponent<Button>().interactable = canContinueAfterGameover;

		}
		#endregion

		#region Buttons
		public void ShowPauseScreen()
		{
			PauseMenu.SetActive (true);
			PauseGame();
		}

		public void ResumePauseScreen()
		{
			ResumeGame();
			PauseMenu.SetActive (false);
		}

		public void ResumeStartLevelScreen()
		{
		    // Using a restore button during the level costs an ad here; the flag is cleared first
		    // so one ad covers every restore used since the last level start.
		    if (playAdOnLevelEnd)
		    {
		        playAdOnLevelEnd = false;
                ShowAdBeforeLevelStart();
		    }
		    else
		    {
                HoseFireman.StopAndClearWaterFlow();
				inputController.enabled = true;
                StartLevelScreen.SetActive(false);
                StartNextLevel();
            }
		}

		public void ContinueFromGameOverScreen()
		{
			if( canContinueAfterGameover){
				// Only an unused continue reaches the ad; otherwise the click does nothing.
				ShowRewardedAdForContinueGame();
			}
		}

	    /// <summary>
	    /// Health is restored at once, while the ad is deferred to the next level start through
	    /// playAdOnLevelEnd.
	    /// </summary>
	    public void RestoreHealth()
	    {
	        LadderFireman.Life = 100;
	        playAdOnLevelEnd = true;
            SwitchButtonStatus(btnRestoreHealth, false);
        }

	    public void RestoreWater()
	    {
	        HoseFireman.WatterSupply = 100;
            playAdOnLevelEnd = true;
            SwitchButtonStatus(btnRestoreWater, false);
        }

		private void SwitchButtonStatus(GameObject button, bool newValue)
		{
            button.GetComponent<Button>().interactable = newValue;
            if (newValue)
            {
                // Full alpha marks the ad icon as available; 0.6 alpha dims it while the button is
                // disabled.
                button.transform.Find("ad-icon").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
            }
            else
            {
                button.transform.Find("ad-icon").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.6f);
            }
	    }
		#endregion

		#region Advertisement
		public void ShowRewardedAdForContinueGame()
		{
			if(Advertisement.IsReady("rewardedVideo"))
			{
				var options = new ShowOptions { resultCallback = HandleShowResult };
				Advertisement.Show("rewardedVideo", options);
			}
			else
			{
				Debug.Log("Advertisement not ready!");
				// With no ad ready, the continue is granted without one.
				ContinueGame();
			}
		}

	    public void ShowAdBeforeLevelStart()
	    {
	        if (Advertisement.IsReady("rewardedVideo"))
	        {
	            var options = new ShowOptions { resultCallback = HandlePlayAdBeforeLevelStart};
	            Advertisement.Show("rewardedVideo", options);
	        }
	        else
	        {
	            Debug.Log("Advertisement not ready!");
	            HandlePlayAdBeforeLevelStart(ShowResult.Failed);
	        }
	    }

	    /// <summary>
	    /// The result is ignored: the next level starts whether the ad finished, was skipped or
	    /// failed.
	    /// </summary>
	    private void HandlePlayAdBeforeLevelStart(ShowResult result)
	    {
            HoseFireman.StopAndClearWaterFlow();
            inputController.enabled = true;
            StartLevelScreen.SetActive(false);
            StartNextLevel();
        }

		private void HandleShowResult(ShowResult result)
		{
			switch (result)
			{
				case ShowResult.Finished:
					ContinueGame();
					break;
				case ShowResult.Skipped:
					Debug.Log("The ad was skipped before reaching the end.");
					// Skipping the ad forfeits the continue and starts a whole new game from level
					// zero.
					StartNewGame();
					break;
				case ShowResult.Failed:
					Debug.LogError("The ad failed to be shown.");
					break;
			}
		}
		/// <summary>
		/// Replays the current level instead of advancing it, refills water, restores the fireman
		/// and uses up the continue.
		/// </summary>
		private void ContinueGame()
		{
			InGameUI.SetActive(true);
			GameOverMenu.SetActive(false);
			canContinueAfterGameover = false;
			HoseFireman.WatterSupply = 100;
			LevelManager.ResetLevel();
			LadderFireman.ResetStatus();
			LadderFireman.transform.position = LevelManager.CurrentData.LadderStartPosition;
			HideGameOverScreens();
			SetResumeTimer();
		}

	    private void SetResumeTimer()
	    {
			waitForResume = true;
			timeToWait = 0.6f;
			// Time runs again so Update's countdown advances, but the fireman stays disabled until
			// ResumeGame.
			Time.timeScale = 1F;
	    }
		#endregion

		#region Pause and Quit Methods
		public void PauseGame()
		{
			LadderFireman.enabled = false;
			// Clears stored input so the fireman doesn't move on a stale value when he is enabled
			// again.
			LadderFireman.gameInput.RightHorizontalMovement = 0;
			LadderFireman.gameInput.RightVerticalMovement = 0;
			Time.timeScale = 0F;
		}
		public void ResumeGame()
		{
			LadderFireman.enabled = true;
			LadderFireman.gameInput.RightHorizontalMovement = 0;
			LadderFireman.gameInput.RightVerticalMovement = 0;
			Time.timeScale = 1F;
		}
		public void ShowQuitScreen()
		{
			PauseGame();
			QuitMenu.SetActive (true);
		}
		public void HideQuitScreen()
		{
			QuitMenu.SetActive (false);

			// Resumes only when no other pausing menu is still open under the quit menu.
			if (!GameOverMenu.activeSelf && !PauseMenu.activeSelf)
			{
				ResumeGame();
			}
		}
		public void QuitGame()
		{
			SaveLoad.SaveHighScore (Score);
			HideQuitScreen ();
			// The title screen always starts with time running, even when leaving from under the
			// pause or game-over menu, which HideQuitScreen leaves paused.
			Time.timeScale = 1F;
			SceneManager.LoadScene("TitleScreen");
		}
		#endregion

		#region Settings
		public void SetQualityOption()
		{
			Debug.LogFormat("dropDownQuality.options: {0}", dropDownQuality.value);
			// Passing true also applies the settings that are costly to change, such as
			// anti-aliasing.
			QualitySettings.SetQualityLevel(dropDownQuality.value, true);
		}
		#endregion
	}
}
