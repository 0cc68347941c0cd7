/*
 * Keeps the in-game HUD in line with the two firemen and the game loop. The water or health bar
 * shakes when the hose runs short or the ladder fireman is hit by fire. Bars, level, high score
 * and score refresh on a staggered cycle instead of every frame. Start wires the event handlers
 * and shows the app version.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

namespace Assets.Scripts
{
	public class GameUI : MonoBehaviour
	{
		public ProgressBar progressBarHealth;
		public ProgressBar progressBarWater;
		public Text uiTextScore;
		public Text uiTextHighScore;
		public Text uiTextLevel;
        public Text uiTextVersion;
		public FiremanHoseController firemanHose;
		public LadderFiremanController firemanLadder;
		public GameLoop mainLoop;

		private short step;
		// Use this for initialization
		void Start()
		{
			
			firemanHose.WaterShortage += FiremanHose_WaterShortage;
			firemanLadder.HitByFire += FiremanLadder_HitByFire;
            uiTextVersion.text = string.Format( "Version: {0} ", Application.version);
		}

		private void FiremanLadder_HitByFire(object sender, EventArgs e)
		{
			iTween.ShakeScale(progressBarHealth.gameObject, new Vector3( .1F,.1F, 0 ), .2F);
		}

		private void FiremanHose_WaterShortage(object sender, EventArgs e)
		{
			iTween.ShakeScale(progressBarWater.gameObject, new Vector3(.1F, .1F, 0), .2F);
		}

		// Update is called once per frame
		void Update()
		{
			// step runs 1 to 5 and then resets, so each group refreshes once every five frames and
			// step 3 updates nothing. Numbers are zero-padded, e.g. level 7 shows "07" and score
			// 1260 shows "000001260".
			step++;
			switch (step)
			{
				case 1:
					progressBarWater.BarValue = firemanHose.WatterSupply;
					progressBarHealth.BarValue = firemanLadder.Life;
					break;
				case 2:
					uiTextLevel.text = mainLoop.LevelNumber.ToString("00");
					uiTextHighScore.text = mainLoop.HighScore.ToString("000000000");
					break;
				case 4:
					uiTextScore.text = mainLoop.Score.ToString("000000000");
					break;
				case 5:
					step = 0;
					break;
				default:
					break;
			}
		}

	}
}
