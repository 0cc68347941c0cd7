/*
 * Holds the tunable numbers and window layout for the current level. ConfigureNewLevel takes a
 * zero-based level index and advances the loop and level number. The derived values come from
 * LevelDataProvider, and hard mode doubles or halves some of them afterwards.
 */
using Assets.Scripts.Level;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Level
{
    public class LevelData : MonoBehaviour
    {
        public int                                  ScoreMultiplier = 1;
        public int                                  LevelNumber;
        public Window[]                             Windows;

        /// <summary>
        /// Base fire interval. Level's hard-mode step copies it, or a quarter of it, into
        /// FireSpwanTime.
        /// </summary>
        public float                                FireSpwanTimeUnaltered = 3;
        public float                                FireSpwanTime = 3;
        public float                                PersonSpwanTime = 5;
        public int                                  PeopleToSave = 5;
        public int                                  ExpendablePeople;
        public int                                  PeopleSaved;
        public int                                  PeopleLost;
        public float                                PeopleMinimumLifeTime = 10;

        public string                               sceneIdentifier = "01";
        /// <summary>
        /// ResetLevelData sets it to 0, so the first ConfigureNewLevel(0) raises it to 1.
        /// </summary>
        public int                                  currentLoop = 1;

        public const int                            SCENERY_COUNT = 5;

        public float                                LadderMarginLeft;
        public float                                LadderMarginRight;
        public Vector2                              LadderStartPosition;
        public Vector3                              windowBgPosition;

        public void ResetLevelData()
        {
            currentLoop = 0;
            ScoreMultiplier = 1;
            LevelNumber = 0;
        }

        public void ConfigureNewLevel(int levelNumber)
        {
            PeopleSaved = 0;
            PeopleLost = 0;

            // Every fifth index starts a new loop: after a reset, indices 0, 5 and 10 give loops
            // 1, 2 and 3.
            if ((levelNumber % SCENERY_COUNT) == 0)
            {
                currentLoop++;
            }

            LevelNumber = levelNumber + 1;

            // Overwrites the multiplier, counts and timings and rebuilds Windows.
            LevelDataProvider.SetLevelData(this);

            FireSpwanTimeUnaltered = FireSpwanTime;

            if (StaticData.HardMode)
            {
                //we want people and lives in unity times harder
                PeopleToSave += PeopleToSave ;
                ExpendablePeople += ExpendablePeople;

                // FireSpwanTime itself stays unchanged here; Level copies the halved
                // FireSpwanTimeUnaltered into it on its next step 0.
                PersonSpwanTime = PersonSpwanTime / 2;
                FireSpwanTimeUnaltered = FireSpwanTime / 2;
                ScoreMultiplier = ScoreMultiplier * 4;
            }
        }

        public bool AllWindowsBurning()
        {
            // Also true for an empty Windows array, where both counts are 0.
            return Windows.Count((win) => { return win.Content == Window.WindowContentType.Fire; }).Equals(Windows.Length);
        }
    }
}
