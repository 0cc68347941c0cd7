/*
 * Checks the game's rules through its own level, window, icon, localization and input classes,
 * driven by the static Game helpers that load scenes, step frames and play scripted input. The
 * tests that need only level figures build a bare LevelData on a loaded Demo scene. The rest load
 * GameScene or Tutorial and inspect live components. StaticData.HardMode is shared static state,
 * so each test that sets it clears it again before returning.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using Assets.Scripts.Level;
using UnityEngine;
using Xunit;
using static Game;

/// <summary>The rules that play rests on.</summary>
public class RuleTests
{
    /// <summary>
    /// Loads the Demo scene, then attaches a fresh LevelData with the given level and loop preset,
    /// since LevelDataProvider and ConfigureNewLevel read both fields.
    /// </summary>
    static LevelData Data(int levelNumber, int loop)
    {
        Load("Demo");
        var data = new GameObject("Level").AddComponent<LevelData>();
        (data.LevelNumber, data.currentLoop) = (levelNumber, loop);
        return data;
    }

    [Fact]
    public void LevelDataProviderWorksOutTheFiguresFromLevelAndLoop()
    {
        var data = Data(3, 1);
        LevelDataProvider.SetLevelData(data);
        // Level 3 of loop 1 gives multiplier 2, six people to save and two that may be lost, with
        // the spawn and lifetime figures below.
        Assert.Equal((2, 6, 2), (data.ScoreMultiplier, data.PeopleToSave, data.ExpendablePeople));
        Assert.Equal(2.2f, data.FireSpwanTime, 4);
        Assert.Equal(1.18f, data.PersonSpwanTime, 4);
        Assert.Equal(8.8f, data.PeopleMinimumLifeTime, 4);

        // Level 1 of the same loop shows the figures that depend on level: fire spawns every 2.6
        // instead of 2.2, and people live at least 20.8 instead of 8.8.
        data = Data(1, 1);
        LevelDataProvider.SetLevelData(data);
        Assert.Equal(2.6f, data.FireSpwanTime);
        Assert.Equal(20.8f, data.PeopleMinimumLifeTime, 4);
    }

    /// <summary>
    /// Level 6 of loop 2 reuses level 1's layout ("01") and level 10 reuses level 5's, so the
    /// layout follows the position within the loop.
    /// </summary>
    [Theory]
    [InlineData(1, 1, "01", 8, 2f)]
    [InlineData(2, 1, "02", 14, 0.5f)]
    [InlineData(3, 1, "03", 15, 0.5f)]
    [InlineData(4, 1, "04", 10, 0.4f)]
    [InlineData(5, 1, "05", 20, 1f)]
    [InlineData(6, 2, "01", 8, 2f)]
    [InlineData(10, 2, "05", 20, 1f)]
    public void EachLevelOfALoopGetsItsLayout(int levelNumber, int loop, string scenery, int windows, float ladderLeft)
    {
        var data = Data(levelNumber, loop);
        LevelDataProvider.SetLevelData(data);
        Assert.Equal((scenery, windows, ladderLeft), (data.sceneIdentifier, data.Windows.Length, data.LadderMarginLeft));
    }

    [Fact]
    public void ConfigureNewLevelStartsALoopEveryFifthLevelAndHardModeDoublesTheStakes()
    {
        var data = Data(1, 1);
        data.ResetLevelData();
        // The argument is one less than the resulting level: 0 gives level 1, 4 gives level 5, and
        // 5 crosses into level 6 of loop 2.
        data.ConfigureNewLevel(0);
        Assert.Equal((1, 1), (data.LevelNumber, data.currentLoop));
        data.ConfigureNewLevel(4);
        Assert.Equal((5, 1), (data.LevelNumber, data.currentLoop));
        data.ConfigureNewLevel(5);
        Assert.Equal((6, 2, "01"), (data.LevelNumber, data.currentLoop, data.sceneIdentifier));

        var easy = (data.PeopleToSave, data.ExpendablePeople, data.PersonSpwanTime, data.FireSpwanTime, data.ScoreMultiplier);
        StaticData.HardMode = true;
        // Resetting the loop to 1 lets ConfigureNewLevel(5) rebuild the same level 6 of loop 2, so
        // the only difference from the easy figures is hard mode.
        data.currentLoop = 1;
        data.ConfigureNewLevel(5);
        Assert.Equal((easy.PeopleToSave * 2, easy.ExpendablePeople * 2), (data.PeopleToSave, data.ExpendablePeople));
        Assert.Equal(easy.PersonSpwanTime / 2, data.PersonSpwanTime);
        // Hard mode halves FireSpwanTimeUnaltered while FireSpwanTime keeps its easy value.
        Assert.Equal((easy.FireSpwanTime, easy.FireSpwanTime / 2), (data.FireSpwanTime, data.FireSpwanTimeUnaltered));
        Assert.Equal(easy.ScoreMultiplier * 4, data.ScoreMultiplier);
        StaticData.HardMode = false;
    }

    [Fact]
    public void BonusPointsGrowWithLevelAndLoopAreMultipliedInHardModeAndLostWithAnyone()
    {
        var level = Data(3, 1).gameObject.AddComponent<Level>();
        level.CurrentData = level.GetComponent<LevelData>();
        (level.CurrentData.PeopleToSave, level.CurrentData.ScoreMultiplier) = (7, 8);
        // Level 3 of loop 1, with seven people to save and multiplier 8, is worth 307 in easy
        // mode.
        Assert.Equal(307, level.BonusPoints);
        StaticData.HardMode = true;
        // Hard mode multiplies the bonus by the multiplier and adds 1000: 307 * 8 + 1000 = 3456.
        Assert.Equal(307 * 8 + 1000, level.BonusPoints);
        level.CurrentData.PeopleLost = 1;
        Assert.Equal(0, level.BonusPoints);
        StaticData.HardMode = false;
    }

    [Fact]
    public void WindowQueriesSkipTakenWindowsAndThoseThatDoNotAllowTheContent()
    {
        // Window 0 is free and allows both kinds of content, window 1 refuses people, window 2
        // refuses fire, and windows 3 and 4 are already taken.
        var windows = new[]
        {
            new Window(), new Window { AllowPerson = false }, new Window { AllowFire = false },
            new Window { Content = Window.WindowContentType.Person }, new Window { Content = Window.WindowContentType.Fire },
        };
        // Window 0 is passed as the one to leave out, window 1 refuses people and windows 3 and 4
        // are taken, which leaves only window 2.
        Assert.Equal(new[] { windows[2] }, Window.GetWindowsToSpawnPeople(windows, windows[0]));
        Assert.Equal(new[] { windows[0], windows[1] }, Window.GetWindowsToSpawnFire(windows));
        Assert.Equal(3, Window.GetFreeWindowCount(windows));
        Assert.Equal(1, Window.GetPeopleOnWindowsCount(windows));
    }

    [Fact]
    public void PeopleIconListPutsTheLosableIconsAtTheFarEndFilledFromTheRight()
    {
        Load("GameScene");
        Frames(1);
        var icons = Get<PeopleIconList>();
        icons.BuildPeopleIconList(3, 2);
        // Saved icons run 20 apart from x 0. The two losable icons take the far slots, with the
        // first at 80 and the next at 60.
        Assert.Equal(new[] { 0f, 20f, 40f }, icons.iconsPeopleSaved.Select(i => i.transform.localPosition.x));
        Assert.Equal(new[] { 80f, 60f }, icons.iconsPeopleLost.Select(i => i.transform.localPosition.x));
        icons.SetCurrentToRescued();
        // After one rescue, the next saved icon is at index 1.
        Assert.Equal(icons.iconsPeopleSaved[1].transform.position, icons.getNextSavedIconPosition());
    }

    [Fact]
    public void LocalizationHoldsTheSameKeysInBothLanguagesWithEveryTutorialStep()
    {
        // Reads the private dictionary field through reflection, because the test compares whole
        // key sets.
        var field = typeof(LocalizationData).GetField("dictionary", BindingFlags.NonPublic | BindingFlags.Instance);
        var english = (Dictionary<string, string>)field.GetValue(new LocalizationData(SystemLanguage.English));
        var portuguese = (Dictionary<string, string>)field.GetValue(new LocalizationData(SystemLanguage.Portuguese));
        Assert.Equal(english.Keys.OrderBy(k => k), portuguese.Keys.OrderBy(k => k));
        // Every tutorial step except Redirect needs a "step_" key.
        foreach (var step in System.Enum.GetNames(typeof(Tutorial.TutorialStep)).Where(s => s != "Redirect"))
            Assert.Contains("step_" + step, english.Keys);
    }

    [Fact]
    public void PortugueseSystemLanguageGivesPortugueseTexts()
    {
        Load("GameScene", language: SystemLanguage.Portuguese);
        Frames(1);
        Assert.Equal(("Nível", "Sair do jogo?", "Pessoas salvas:"), (Text("txtLevel"), Text("QuitMenu/Text"), Text("txtPeopleSaved")));
        Load("Tutorial", language: SystemLanguage.Portuguese);
        Frames(1);
        Assert.Equal("Próximo", Text("btnNextLabel"));
    }

    [Fact]
    public void GameInputRaisesOnePressPerHoldAndOneReleaseWhenItEnds()
    {
        Load("GameScene");
        Frames(1);
        var input = Get<GameInput>();
        int presses = 0, releases = 0;
        input.OnPress += (s, e) => presses++;
        input.OnRelease += (s, e) => releases++;
        // Ten frames of holding raise the press event only once.
        Play("hold Mouse0", "frames 10");
        Assert.Equal((1, 0), (presses, releases));
        Play("release Mouse0", "frames 10");
        Assert.Equal((1, 1), (presses, releases));
    }

    [Fact]
    public void TouchesInTheTopStripLeftOf730KeepTheLadderTarget()
    {
        Load("GameScene", platform: RuntimePlatform.Android);
        // The first touch sets the ladder target that the next two touches are compared against.
        Play("frames 1", "touch 1040 400", "frames 1");
        var target = Get<GameInput>().RightPointPosition;
        // Per the test's name, x 700 lies left of 730 and keeps the target, while x 800 moves it.
        Play("touch 700 700", "frames 1");
        Assert.Equal(target, Get<GameInput>().RightPointPosition);
        Play("touch 800 700", "frames 1");
        Assert.NotEqual(target, Get<GameInput>().RightPointPosition);
    }
}
