/*
 * Turns LevelNumber and currentLoop into the level's scoring, people counts and spawn timings,
 * then picks one of five hand-placed window layouts and its scenery settings. SetLevelData writes
 * every derived field straight onto the LevelData passed in. It ends by calling BuildLevelData,
 * which replaces Windows with a new array of empty windows. Level calls it on Start, and
 * LevelData.ConfigureNewLevel calls it after advancing the level, before applying hard-mode
 * changes.
 */
using Assets.Scripts.Level;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Level
{
    public class LevelDataProvider : MonoBehaviour
    {
        /// <summary>
        /// Expects a LevelNumber of at least 1, since the integer division by LevelNumber below
        /// throws at zero. Traced for level 3, loop 1: multiplier 2, 6 to save, 2 expendable, a
        /// fire every 2.2 s, a person every 1.18 s, and people lasting 8.8 s.
        /// </summary>
        public static void SetLevelData(LevelData data)
        {
            // Half the level number rounded up: levels 1 and 2 give 1, and levels 3 and 4 give 2.
            data.ScoreMultiplier = Convert.ToInt32(Math.Ceiling(data.LevelNumber * 0.5f));
            // Grows with level times loop: level 1, loop 1 gives ceil(0.5 + 4) = 5, and level 6,
            // loop 2 gives ceil(6 + 4) = 10.
            data.PeopleToSave = Convert.ToInt32(Math.Ceiling(((data.LevelNumber * data.currentLoop) / 2f) + 4));

            // PeopleToSave / LevelNumber is an integer division, so sum - PeopleToSave is always a
            // whole number. Example: 6 to save on level 3 gives 6 + 2 = 8.
            float sum = data.PeopleToSave + data.PeopleToSave / data.LevelNumber;
            // Float copies, so the divisions below keep their fractions.
            float _level = data.LevelNumber;
            float _toSave = data.PeopleToSave;
            float _loop = data.currentLoop;

            // Level 1 gives 5 / 1 = 5 expendable, level 2 gives ceil(5 / 2) = 3, and level 6, loop
            // 2 gives ceil(10 / 6) = 2.
            data.ExpendablePeople = Convert.ToInt32(Math.Ceiling(_toSave / _level));

            // The integer quotient from sum, divided by loop, plus 0.2 per loop. Level 6, loop 2
            // gives 1 / 2 + 0.4 = 0.9 s.
            data.FireSpwanTime = (sum - _toSave) / (_loop) + (0.2f * _loop);
            // Evaluated left to right: level 6, loop 2 gives 10 / 2 * 6 / 100 + 1 = 1.3 s. The
            // added 1 keeps the interval above one second.
            data.PersonSpwanTime = (_toSave / _loop * _level / 100) + 1f;

            // Taken from the formula value before the loop-1 override below, so level 1 gets 4 *
            // 5.2 = 20.8 s even though its fire interval becomes 2.6 s.
            data.PeopleMinimumLifeTime = data.FireSpwanTime * 4;

            if (data.currentLoop == 1)
            {
                // Applies only to the first two levels of the first loop, which would otherwise
                // wait 5.2 s and 2.2 s between fires.
                if (data.LevelNumber == 1 || data.LevelNumber == 2) { data.FireSpwanTime = 2.6f; }

            }

            // Runs last, after every other field is set.
            BuildLevelData(data);
        }

        static void BuildLevelData(LevelData data)
        {
            List<Window>    windows = new List<Window>();

            // Gives the level's position within its loop. Loop 1 maps levels 1 to 5 to cases 1 to
            // 5, and loop 2 with level 8 gives |10 - 8 - 5| = 3. A value outside 1 to 5 matches no
            // case, which leaves Windows empty and keeps the scene fields from the last call.
            switch (Math.Abs((data.currentLoop * LevelData.SCENERY_COUNT) - data.LevelNumber - LevelData.SCENERY_COUNT))
            {
                case 1:
                    // sceneIdentifier names the scenery folder that Level loads its sprites from.
                    // Each case also sets its own ladder margins, ladder start and
                    // window-background position.
                    data.sceneIdentifier = "01";
                    data.LadderMarginLeft = 2;
                    data.LadderMarginRight = 5.5f;
                    data.LadderStartPosition = new Vector2(5.63f, -2.7f);
                    // windowBgPosition places the window-background layer; its z is 20 in every
                    // scene.
                    data.windowBgPosition = new Vector3(3.78f, -0.43f, 20f);

                    // Eight windows: two rows of three at x 2.32, 4 and 5.575, then a bottom row
                    // of two in the left columns.
                    windows.Add(new Window()
                    {
                        x = 2.32f,
                        y = 1.586f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 4f,
                        y = 1.586f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 5.575f,
                        y = 1.586f,
                        Content = Window.WindowContentType.None
                    });

                    windows.Add(new Window()
                    {
                        x = 2.32f,
                        y = 0f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 4f,
                        y = 0f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 5.575f,
                        y = 0f,
                        Content = Window.WindowContentType.None
                    });


                    windows.Add(new Window()
                    {
                        x = 2.32f,
                        y = -1.455f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 4f,
                        y = -1.455f,
                        Content = Window.WindowContentType.None
                    });
                    break;

                case 2:
                    data.sceneIdentifier = "02";
                    data.LadderMarginLeft = 0.5f;
                    data.LadderMarginRight = 6;
                    data.LadderStartPosition = new Vector2(1.5f, -2.7f);
                    data.windowBgPosition = new Vector3(3.2f, -0.15f, 20f);

                    // Fourteen windows: three rows of four from x 0.914 to 5.52, then two on the
                    // bottom row in the right columns.
                    windows.Add(new Window()
                    {
                        x = 0.914f,
                        y = 2.085f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 2.422f,
                        y = 2.085f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 3.975f,
                        y = 2.085f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 5.52f,
                        y = 2.085f,
                        Content = Window.WindowContentType.None
                    });

                    windows.Add(new Window()
                    {
                        x = 0.914f,
                        y = 0.785f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 2.422f,
                        y = 0.785f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 3.975f,
                        y = 0.785f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 5.52f,
                        y = 0.785f,
                        Content = Window.WindowContentType.None
                    });

                    windows.Add(new Window()
                    {
                        x = 0.914f,
                        y = -0.53f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 2.422f,
                        y = -0.53f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 3.975f,
                        y = -0.53f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 5.52f,
                        y = -0.53f,
                        Content = Window.WindowContentType.None
                    });

                    windows.Add(new Window()
                    {
                        x = 3.975f,
                        y = -1.8f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 5.52f,
                        y = -1.8f,
                        Content = Window.WindowContentType.None
                    });
                    break;

                case 3:
                    data.sceneIdentifier = "03";
                    data.LadderMarginLeft = 0.5f;
                    data.LadderMarginRight = 6;
                    data.LadderStartPosition = new Vector2(2f, -2.5f);
                    data.windowBgPosition = new Vector3(3.1f, 0.59f, 20f);

                    // Fifteen windows in rows of 4, 3, 4 and 4. x and y vary slightly within a
                    // row.
                    windows.Add(new Window()
                    {
                        x = 0.658f,
                        y = 2.375f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 1.798f,
                        y = 2.387f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 3.183f,
                        y = 2.387f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 5.132f,
                        y = 2.418f,
                        Content = Window.WindowContentType.None
                    });

                    windows.Add(new Window()
                    {
                        x = 1.539f,
                        y = 1.277f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 3.237f,
                        y = 1.295f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 4.917f,
                        y = 1.283f,
                        Content = Window.WindowContentType.None
                    });

                    windows.Add(new Window()
                    {
                        x = 1.104f,
                        y = 0.272f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 1.858f,
                        y = 0.272f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 3.642f,
                        y = 0.272f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 5.248f,
                        y = 0.272f,
                        Content = Window.WindowContentType.None
                    });

                    windows.Add(new Window()
                    {
                        x = 0.994f,
                        y = -0.868f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 2.343f,
                        y = -0.831f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 3.544f,
                        y = -0.831f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 5.23f,
                        y = -0.819f,
                        Content = Window.WindowContentType.None
                    });
                    break;

                case 4:
                    data.sceneIdentifier = "04";
                    data.LadderMarginLeft = 0.4f;
                    data.LadderMarginRight = 6f;
                    data.LadderStartPosition = new Vector2(2f, -2.5f);
                    data.windowBgPosition = new Vector3(3f, -0.3f, 20f);

                    // Ten windows: two rows of four, then only the outer columns on the bottom
                    // row.
                    windows.Add(new Window()
                    {
                        x = 0.7f,
                        y = 1.6f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 2.34f,
                        y = 1.6f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 4.04f,
                        y = 1.6f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 5.615f,
                        y = 1.6f,
                        Content = Window.WindowContentType.None
                    });

                    windows.Add(new Window()
                    {
                        x = 0.7f,
                        y = 0.01f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 2.34f,
                        y = 0.01f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 4.04f,
                        y = 0.01f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 5.615f,
                        y = 0.01f,
                        Content = Window.WindowContentType.None
                    });

                    windows.Add(new Window()
                    {
                        x = 0.7f,
                        y = -1.48f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 5.615f,
                        y = -1.48f,
                        Content = Window.WindowContentType.None
                    });
                    break;

                case 5:
                    // Fifth level of each loop. The next ConfigureNewLevel starts a new loop, so
                    // the following level returns to case 1.
                    data.sceneIdentifier = "05";
                    data.LadderMarginLeft = 1;
                    data.LadderMarginRight = 5.8f;
                    data.LadderStartPosition = new Vector2(2.3f, -2.5f);
                    data.windowBgPosition = new Vector3(2.53f, 0f, 20f);

                    // Twenty windows in five columns, the left one at negative x. This is the only
                    // layout that sets AllowPerson or AllowFire.
                    windows.Add(new Window()
                    {
                        x = -0.936f,
                        y = 3.418f,
                        Content = Window.WindowContentType.None,
                        AllowPerson = false
                    });
                    windows.Add(new Window()
                    {
                        x = -0.936f,
                        y = 2.120f,
                        Content = Window.WindowContentType.None,
                        AllowPerson = false
                    });

                    // The top windows of this column and the next also carry AllowPerson = false.
                    windows.Add(new Window()
                    {
                        x = 1.078f,
                        y = 3.213f,
                        Content = Window.WindowContentType.None,
                        AllowPerson = false
                    });
                    windows.Add(new Window()
                    {
                        x = 1.078f,
                        y = 1.913f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 1.078f,
                        y = 0.613f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 1.078f,
                        y = -0.665f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 1.078f,
                        y = -1.965f,
                        Content = Window.WindowContentType.None
                    });

                    windows.Add(new Window()
                    {
                        x = 2.625f,
                        y = 3.213f,
                        Content = Window.WindowContentType.None,
                        AllowPerson = false
                    });
                    windows.Add(new Window()
                    {
                        x = 2.625f,
                        y = 1.913f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 2.625f,
                        y = 0.613f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 2.625f,
                        y = -0.665f,
                        Content = Window.WindowContentType.None
                    });

                    windows.Add(new Window()
                    {
                        x = 4.162f,
                        y = 3.213f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 4.162f,
                        y = 1.913f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 4.162f,
                        y = 0.613f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 4.162f,
                        y = -0.665f,
                        Content = Window.WindowContentType.None
                    });

                    // The only window here with AllowFire = false.
                    windows.Add(new Window()
                    {
                        x = 5.71f,
                        y = 3.213f,
                        Content = Window.WindowContentType.None,
                        AllowFire = false
                    });
                    windows.Add(new Window()
                    {
                        x = 5.71f,
                        y = 1.913f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 5.71f,
                        y = 0.613f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 5.71f,
                        y = -0.665f,
                        Content = Window.WindowContentType.None
                    });
                    windows.Add(new Window()
                    {
                        x = 5.71f,
                        y = -1.965f,
                        Content = Window.WindowContentType.None
                    });
                    break;
            }

            // The order of the Add calls sets the array order. Level uses this array for every
            // spawn pick and free-window count.
            data.Windows = windows.ToArray();
        }
    }
}
