/*
 * Plays whole-game scenarios through the Game helpers. Each test loads a scene with a fresh save
 * folder and drives it with Play commands such as frames, hold, release, press, click, touch,
 * mouse and select, then checks UI texts, transforms, scores, time scale and the saved high score.
 * Most waits are bounded loops that step one frame at a time until a condition holds, so a
 * scenario that never arrives fails on the assertion after its loop instead of hanging. Shared
 * engine state is static, and each test relies on Load to reset it.
 */
using System;
using System.IO;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Level;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;
using static Game;

/// <summary>What the game does, played through examples/Play's scenes and commands.</summary>
public class PlayTests
{
    /// <summary>
    /// Both properties search the engine objects again on every access, so they pick up the
    /// components of a rebuilt level after a restart or a next level.
    /// </summary>
    static GameLoop Loop => Get<GameLoop>();
    static Level Level => Get<Level>();

    /// <summary>The oldest person still waiting in a window.</summary>
    static Person WaitForPerson()
    {
        // A person counts as waiting while not dead and while its window's content is still that
        // person's own object; FirstOrDefault takes the first such active person in engine object
        // order.
        Func<Person> waiting = () => All<Person>().FirstOrDefault(p => !p.dead && p.relatedWindow?.RelatedContent == p.gameObject);
        // Gives up after 900 frames and returns null, which makes the caller's next step fail.
        for (int i = 0; i < 900 && waiting() == null; i++)
            Frames(1);
        return waiting();
    }

    static void Rescue(Person person)
    {
        // A rescue is done only by standing the ladder fireman on the person; the five frames
        // after it are all the callers wait before they read score, texts or icons.
        MoveLadderTo(person.transform.position);
        Frames(5);
    }

    static void StartWaterEndedGameOver()
    {
        // Forty frames is the settle-in time these tests use after GameScene loads before they
        // act.
        Frames(40);
        // Clearing first and then lighting every window leaves no window empty, and zero supply
        // means the hose cannot put any fire out, which leads to the water-ended game over that
        // callers assert.
        Level.CleanGameObjects();
        foreach (var window in Level.CurrentData.Windows)
            Level.StartNewFire(window);
        Get<FiremanHoseController>().WatterSupply = 0;
        Frames(3);
    }

    /// <summary>
    /// 4999 and 5000 bracket the unlock for hard mode: at 5000 the button is interactable and its
    /// subtitle hidden, at 4999 the reverse.
    /// </summary>
    [Theory]
    [InlineData(4999, false)]
    [InlineData(5000, true)]
    public void TitleTextsHardModeLockAndQuitMenu(int highScore, bool unlocked)
    {
        Load("TitleScreen", highScore);
        Frames(1);
        Assert.Equal("Easy Mode", Text("btnStart/Title"));
        Assert.Equal("Firefighter Mode", Text("btnStartHard/Title"));
        Assert.Equal("Tutorial", Text("btnTutorial/Title"));
        Assert.Equal(unlocked, Obj("btnStartHard").GetComponent<Button>().interactable);
        Assert.Equal(!unlocked, Obj("btnStartHard/Subtitle").activeSelf);

        // Escape opens the quit menu and No closes it; Escape then Yes sets quitRequested, which
        // Load resets to false for the next test.
        Play("press Escape");
        Assert.True(Obj("QuitMenu").activeSelf);
        Assert.Equal("Quit game?", Text("QuitMenu/Text"));
        Play("click btnNo");
        Assert.False(Obj("QuitMenu").activeSelf);
        Play("press Escape", "click btnYes");
        Assert.True(Application.quitRequested);
    }

    [Theory]
    [InlineData("btnStart", false)]
    [InlineData("btnStartHard", true)]
    public void StartingAGameBuildsLevelOneAndItsHud(string button, bool hard)
    {
        Load("TitleScreen", 5000);
        // One frame lets the title screen start before the click, and 60 more give the level and
        // HUD time to build.
        Play("frames 1", "click " + button, "frames 60");
        Assert.Equal(hard, StaticData.HardMode);
        Assert.Equal("Level", Text("txtLevel"));
        Assert.Equal("Next level", Text("txtNextLevel"));
        var quality = Get<Dropdown>();
        Assert.Equal(QualitySettings.names, quality.options.Select(o => o.text));
        Assert.Equal(5, quality.value);
        Assert.Equal("01", Text("LevelValue"));
        Assert.Equal("000000000", Text("ScoreValue"));
        // The high score of 5000 passed to Load shows zero-padded to nine digits.
        Assert.Equal("000005000", Text("HighScoreValue"));
        Assert.Equal("Version: 1.0 ", Text("Version"));
        Assert.Equal("scenery/01/building", Obj("Building").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(8, Level.CurrentData.Windows.Length);
        Assert.Single(All<Fire>());

        var person = WaitForPerson();
        // The scream clip is picked by the person's gender, so the clip name is checked only up to
        // that prefix.
        Assert.StartsWith("audio/scream-" + person.Gender + "-", person.GetComponent<AudioSource>().clip.name);
        Assert.True(person.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void LadderFiremanMovesWithinBordersAndHeightsWithLadderAndCamera()
    {
        Load("GameScene");
        // After the 40-frame start, 60 frames of each held direction drive the fireman into a
        // border; each check allows 0.17 units on one side of the border value.
        Play("frames 40", "hold Left", "frames 60");
        var fireman = Obj("LadderFireman").transform;
        Assert.InRange(fireman.position.x, 2 - 0.17f, 2);
        Assert.Equal(fireman.position.x, Obj("Ladder").transform.position.x);
        Play("release Left", "hold Up", "frames 60");
        Assert.InRange(fireman.position.y, 2.5f, 2.5f + 0.17f);
        Play("release Up", "hold Right", "frames 60", "hold Down", "frames 60");
        Assert.InRange(fireman.position.x, 5.5f, 5.5f + 0.17f);
        Assert.InRange(fireman.position.y, -2.029f - 0.17f, -2.029f);
        // The camera follows the fireman within 0.35 either way; the front scenery moves by the
        // opposite amount and the back scenery by the same amount.
        var camera = Obj("Main Camera").transform.position.x;
        Assert.InRange(camera, -0.35f, 0.35f);
        Assert.Equal(-camera, Obj("FrontScenery").transform.position.x);
        Assert.Equal(camera, Obj("BackScenery").transform.position.x);
    }

    [Fact]
    public void OnAndroidRightTouchMovesTheLadderAndLeftTouchAimsTheHose()
    {
        Load("GameScene", platform: RuntimePlatform.Android);
        // The right-side touch at 1040, 400 moves the ladder and the left-side one at 300, 500
        // aims and sprays; after 120 frames the fireman is within 0.1 of that touch's world point.
        Play("frames 40", "touch 1040 400 300 500", "frames 120");
        var fireman = Obj("LadderFireman").transform.position;
        var world = Camera.main.ScreenToWorldPoint(new Vector3(1040, 400));
        Assert.InRange(fireman.x, world.x - 0.1f, world.x + 0.1f);
        Assert.InRange(fireman.y, world.y - 0.1f, world.y + 0.1f);
        Assert.InRange(Obj("HoseFireman").transform.eulerAngles.z, 50, 60);
        Assert.True(Get<ParticleSystem>().isPlaying);
        // A bare touch command lifts all touches, and the spray stops within two frames.
        Play("touch", "frames 2");
        Assert.False(Get<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void HoseAimsWithinClampsAndSpraysWhileTheSupplyLasts()
    {
        Load("GameScene");
        var hose = Get<FiremanHoseController>();
        // The mouse far to the right clamps the hose to 6 degrees and straight up clamps it to 80,
        // while its head then sits at 45; the last argument compares to two decimals.
        Play("frames 40", "mouse 1000 0", "frames 2");
        Assert.Equal(6f, hose.transform.eulerAngles.z, 2);
        Play("mouse 0 1000", "frames 2");
        Assert.Equal(80f, hose.transform.eulerAngles.z, 2);
        Assert.Equal(45f, hose.head.transform.eulerAngles.z, 2);

        // Sixty frames of spraying take the supply from 100 to about 96, and 30 frames released
        // win back about two and a half.
        Play("hold Mouse0", "frames 60");
        Assert.True(Get<ParticleSystem>().isPlaying);
        Assert.InRange(hose.WatterSupply, 95.8f, 96.3f);
        Play("release Mouse0", "frames 30");
        Assert.False(Get<ParticleSystem>().isPlaying);
        Assert.InRange(hose.WatterSupply, 98.2f, 98.8f);

        // With only 0.5 left the supply runs out within 12 frames, so the spray stops and WaterBar
        // gains a running tween component.
        hose.WatterSupply = 0.5f;
        Play("hold Mouse0", "frames 12");
        Assert.False(Get<ParticleSystem>().isPlaying);
        Assert.NotNull(Obj("WaterBar").GetComponent<iTween>());
    }

    [Fact]
    public void WaterPutsFiresOutForPointsAndUnattendedFiresGoOutForAPenalty()
    {
        Load("GameScene");
        Frames(40);
        var fire = All<Fire>().First();
        Assert.Equal("fire_medium", fire.GetComponent<Animator>().state);
        Aim(fire.transform.position);
        Play("hold Mouse0");
        // Spraying brings a medium fire down to small with round smoke once Life is at or under
        // 10.
        for (int i = 0; i < 300 && fire.Life > 10; i++)
            Frames(1);
        Assert.Equal("fire_small", fire.GetComponent<Animator>().state);
        Assert.Contains(All<Animator>(), a => a.state == "SmokeRound");
        for (int i = 0; i < 300 && fire.Life >= 1; i++)
            Frames(1);
        // Delivers one more particle hit by hand, naming the fire's own object as the one that
        // collided.
        fire.gameObject.SendMessage("OnParticleCollision", fire.gameObject);
        for (int i = 0; i < 300 && Alive(fire); i++)
            Frames(1);
        Assert.False(Alive(fire));
        // Putting the fire out scores 5 and shows a rising "5"; 70 frames after release the round
        // smoke is gone.
        Assert.Equal(5, Level.Score);
        Assert.Contains(All<Text>(), t => t.text == "5" && t.transform.parent.name == "Rise");
        Play("release Mouse0", "frames 70");
        Assert.DoesNotContain(All<Animator>(), a => a.state == "SmokeRound");

        // Waits up to 600 frames for a new fire and takes the last one, which is left alone on
        // purpose.
        for (int i = 0; i < 600 && All<Fire>().Length == 0; i++)
            Frames(1);
        fire = All<Fire>().Last();
        var high = false;
        // Frames(1) sits in the increment, so the state is sampled before each frame; the fire
        // must reach fire_high and then go out by itself for a 2-point penalty, leaving 3.
        for (int i = 0; i < 660 && Alive(fire); i++, Frames(1))
            high |= fire.GetComponent<Animator>().state == "fire_high";
        Assert.True(high);
        Assert.False(Alive(fire));
        Assert.Equal(5 - 2, Level.Score);
    }

    [Fact]
    public void RescuesScoreAndDeathsLoseIconsUntilTheLevelFails()
    {
        Load("GameScene");
        var person = WaitForPerson();
        Rescue(person);
        // A rescue scores 10 with a "10" text, and 70 frames later the person is gone and the
        // first saved icon is filled.
        Assert.Equal(10, Level.Score);
        Assert.Contains(All<Text>(), t => t.text == "10");
        Frames(70);
        Assert.False(Alive(person));
        Assert.Equal("UIElements/icon_person_saved", Level.peopleIconList.iconsPeopleSaved[0].GetComponent<Image>().sprite.name);

        // This spot is where several tests park the ladder so that people are left to burn.
        MoveLadderTo(new Vector3(5.63f, -2.7f));
        person = WaitForPerson();
        var window = person.relatedWindow;
        int lost = 0;
        // The handler counts deaths so the loop stops at the first one: one person lost, a "-10"
        // text with red 1 and green 0, and the window turning to fire.
        Level.PersonDied += (s, e) => lost++;
        for (int i = 0; i < 3000 && lost == 0; i++)
            Frames(1);
        Assert.Equal(1, Level.CurrentData.PeopleLost);
        Assert.Contains(All<Text>(), t => t.text == "-10" && t.color.r == 1 && t.color.g == 0);
        Assert.Equal(Window.WindowContentType.Fire, window.Content);
        Frames(70);
        Assert.Equal("UIElements/icon_person_lost", Level.peopleIconList.iconsPeopleLost[0].GetComponent<Image>().sprite.name);

        // Waits up to 6000 frames for the failed screen, which comes once PeopleLost reaches
        // ExpendablePeople.
        for (int i = 0; i < 6000 && !Obj("GameOverScreenLevelFailed").activeSelf; i++)
            Frames(1);
        Assert.True(Obj("GameOverScreenLevelFailed").activeSelf);
        Assert.Equal(Level.CurrentData.ExpendablePeople, Level.CurrentData.PeopleLost);
    }

    [Fact]
    public void FireBurnsTheFiremanWaterHealsHimAndNoLifeEndsTheGame()
    {
        Load("GameScene");
        Frames(40);
        var fireman = Get<LadderFiremanController>();
        // Stops as soon as the fireman starts burning, then checks the fire sprite, tweens on the
        // health bar and the fireman sprite, and lost life.
        MoveLadderTo(All<Fire>().Last().transform.position, () => fireman.Burning);
        Assert.True(fireman.Burning);
        Assert.True(fireman.FireSprite.activeSelf);
        Assert.NotNull(Obj("HealthBar").GetComponent<iTween>());
        Assert.NotNull(Obj("LadderFireman/Fireman").GetComponent<iTween>());
        Assert.True(fireman.Life < 100);

        // Parking here and aiming at the same point puts water on the fireman, so within 30 frames
        // the burning stops and life rises.
        var safe = new Vector3(5.63f, -1.9f);
        MoveLadderTo(safe);
        Aim(safe);
        var life = fireman.Life;
        Play("hold Mouse0", "frames 30");
        Assert.False(fireman.Burning);
        Assert.True(fireman.Life > life);
        Play("release Mouse0");

        // Keeps the fireman on the last fire until the died screen shows; life ends at 0 and the
        // game is frozen with time scale 0.
        for (int i = 0; i < 900 && !Obj("GameOverScreenFiremanDied").activeSelf; i++)
        {
            MoveLadderTo(All<Fire>().Last().transform.position);
            Frames(1);
        }
        Assert.True(Obj("GameOverScreenFiremanDied").activeSelf);
        Assert.Equal(0, fireman.Life);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void EnoughRescuesEndTheLevelAndNextLevelBuildsTheNextOne()
    {
        Load("GameScene");
        Frames(40);
        // Rescues up to 20 times until PeopleSaved reaches PeopleToSave, then parks the ladder out
        // of the way until the finished screen shows.
        for (int i = 0; i < 20 && Level.CurrentData.PeopleSaved < Level.CurrentData.PeopleToSave; i++)
            Rescue(WaitForPerson());
        MoveLadderTo(new Vector3(5.63f, -2.7f));
        for (int i = 0; i < 1200 && !Obj("LevelFinishedScreen").activeSelf; i++)
            Frames(1);
        Assert.True(Obj("LevelFinishedScreen").activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("5", Text("txtPeopleSavedValue"));
        Assert.Equal(Level.CurrentData.PeopleLost.ToString(), Text("txtPeopleLostValue"));
        Assert.Equal(Level.Score.ToString(), Text("txtScoreValue"));
        Assert.Equal(Level.BonusPoints.ToString(), Text("txtBonusValue"));
        // Score plus bonus is what level two must start with, shown as nine zero-padded digits.
        var banked = Level.Score + Level.BonusPoints;

        Play("click btnNextLevel", "frames 60");
        Assert.False(Obj("StartLevelScreen").activeSelf);
        Assert.Equal("02", Text("LevelValue"));
        Assert.Equal(banked.ToString("000000000"), Text("ScoreValue"));
        Assert.Equal("scenery/02/building", Obj("Building").GetComponent<SpriteRenderer>().sprite.name);
        // Level two has 14 windows where level one had 8, and time scale is back to 1.
        Assert.Equal(14, Level.CurrentData.Windows.Length);
        Assert.Equal(1, Time.timeScale);
    }

    /// <summary>
    /// Cases cover each ad result with the ad system ready, plus a finished result with it not
    /// ready.
    /// </summary>
    [Theory]
    [InlineData(ShowResult.Finished, true)]
    [InlineData(ShowResult.Finished, false)]
    [InlineData(ShowResult.Skipped, true)]
    [InlineData(ShowResult.Failed, true)]
    public void GameOverSavesTheScoreAndContinueFollowsTheAd(ShowResult result, bool ready)
    {
        Load("GameScene");
        Rescue(WaitForPerson());
        Frames(70);
        StartWaterEndedGameOver();
        Assert.True(Obj("GameOverScreenWaterEnded").activeSelf);
        Assert.Equal(Loop.Score.ToString(), Text("FinalScoreValue"));
        Assert.Equal(Loop.Score, SaveLoad.LoadHighScore());

        (Advertisement.result, Advertisement.isInitialized) = (result, ready);
        Play("click btnContinueFromGameOver", "frames 2");
        // The game continues when the ad finished or ads were not ready; a skipped ad with ads
        // ready ends with score 0, and a failed one with ads ready shows the game over menu.
        var continued = result == ShowResult.Finished || !ready;
        Assert.Equal(result == ShowResult.Failed && ready, Obj("GameOverMenu").activeSelf);
        Assert.Equal(continued, Level.CurrentData.Windows.All(w => w.Content == Window.WindowContentType.None));
        if (result == ShowResult.Skipped)
            Assert.Equal(0, Loop.Score);
        if (!continued)
            return;
        Assert.Equal(1, Time.timeScale);
        StartWaterEndedGameOver();
        // A second game over disables the continue button, so clicking it opens the menu, and
        // Restart starts over at level 1 with score 0.
        Assert.False(Obj("btnContinueFromGameOver").GetComponent<Button>().interactable);
        Play("click btnContinueFromGameOver", "frames 2");
        Assert.True(Obj("GameOverMenu").activeSelf);
        Play("click btnRestart", "frames 2");
        Assert.False(Obj("GameOverMenu").activeSelf);
        Assert.Equal(0, Loop.Score);
        Assert.Equal(1, Level.CurrentData.LevelNumber);
    }

    [Fact]
    public void ScoreThresholdsEnableRestoresThatRefillAndAnAdPlaysBeforeTheNextLevel()
    {
        Load("GameScene");
        var hose = Get<FiremanHoseController>();
        var fireman = Get<LadderFiremanController>();
        Frames(40);
        // A past score of 600 enables water restore only and moves its next threshold to 1260;
        // 1000 enables health, whose next threshold becomes 2100.
        Loop.pastLevelScore = 600;
        Frames(2);
        Assert.True(Obj("btnRestoreWater").GetComponent<Button>().interactable);
        Assert.Equal(1, Obj("btnRestoreWater/ad-icon").GetComponent<SpriteRenderer>().color.a);
        Assert.False(Obj("btnRestoreHealth").GetComponent<Button>().interactable);
        Assert.Equal(1260, Loop.nextWaterEnablerScore);
        Loop.pastLevelScore = 1000;
        Frames(2);
        Assert.True(Obj("btnRestoreHealth").GetComponent<Button>().interactable);
        Assert.Equal(2100, Loop.nextHealthEnablerScore);

        (hose.WatterSupply, fireman.Life) = (40, 30);
        Play("click btnRestoreWater", "click btnRestoreHealth");
        // Both restores fill to 100; afterwards the water button is disabled and the health ad
        // icon is dimmed to 0.6 alpha.
        Assert.Equal((100f, 100f), (hose.WatterSupply, fireman.Life));
        Assert.False(Obj("btnRestoreWater").GetComponent<Button>().interactable);
        Assert.Equal(0.6f, Obj("btnRestoreHealth/ad-icon").GetComponent<SpriteRenderer>().color.a);

        // The console is captured only around ResumeStartLevelScreen, to catch the rewarded-video
        // log line printed before level two starts.
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        Loop.ResumeStartLevelScreen();
        Console.SetOut(console);
        Assert.Contains("Ad rewardedVideo: Finished", output.ToString());
        Assert.Equal(2, Level.CurrentData.LevelNumber);
    }

    [Fact]
    public void PauseResumesAndTheQuitMenuGoesBackOrToTheTitle()
    {
        Load("GameScene");
        Play("frames 40", "click btnPause");
        Assert.True(Obj("PauseMenu").activeSelf);
        Assert.Equal(0, Time.timeScale);
        Play("click btnResume");
        Assert.Equal(1, Time.timeScale);

        Play("press Escape");
        Assert.True(Obj("QuitMenu").activeSelf);
        Assert.Equal(0, Time.timeScale);
        Play("click btnNo");
        Assert.Equal(1, Time.timeScale);
        // Escape and No from the pause menu leave the game paused at time scale 0.
        Play("click btnPause", "press Escape", "click btnNo");
        Assert.Equal(0, Time.timeScale);

        Play("click btnResume");
        Rescue(WaitForPerson());
        // Quitting from pause saves the score of 10 as the high score, loads the title screen and
        // sets time scale back to 1.
        Play("click btnPause", "click btnQuit", "click btnYes", "frames 1");
        Assert.Equal(10, SaveLoad.LoadHighScore());
        Assert.NotNull(Get<TitleScreen>());
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ChoosingAQualityOptionSetsThatLevel()
    {
        Load("GameScene");
        // The select command picks option 2 of the dropdown, which sets the quality level.
        Play("frames 2", "click btnPause", "select dropDownQuality 2");
        Assert.Equal(2, QualitySettings.GetQualityLevel());
    }

    [Fact]
    public void HighScoreFileIsWrittenOnlyWhenHigherAndReadsDamageAsZero()
    {
        Load("TitleScreen");
        Assert.Equal(0, SaveLoad.LoadHighScore());
        SaveLoad.SaveHighScore(300);
        SaveLoad.SaveHighScore(200);
        Assert.Equal(300, SaveLoad.LoadHighScore());
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "score.dat"), "3x0");
        Assert.Equal(0, SaveLoad.LoadHighScore());
    }

    [Fact]
    public void TutorialStepsThroughPracticeAndReturnsToTheTitle()
    {
        Load("Tutorial");
        Frames(40);
        var tutorial = Get<Tutorial>();
        // The panel moves from y -160 to -260 on the ladder step, and Next is hidden until the
        // practice is done.
        Assert.Equal(new Vector2(290, -160), Obj("panel").GetComponent<RectTransform>().anchoredPosition);
        Assert.Equal("Next", Text("btnNextLabel"));
        Play("press Escape");
        Assert.True(Obj("QuitMenu").activeSelf);
        Play("click btnNo", "click btnNext", "frames 40");
        Assert.Equal(Tutorial.TutorialStep.MovingLadder, tutorial.currentStep);
        Assert.Equal("Practice by saving some people!", Text("panelText"));
        Assert.Equal(new Vector2(290, -260), Obj("panel").GetComponent<RectTransform>().anchoredPosition);
        Assert.False(Obj("btnNext").activeSelf);
        for (int i = 0; i < 3; i++)
            Rescue(All<Person>().Last(p => !p.dead && p.relatedWindow.Content == Window.WindowContentType.Person));
        Frames(70);
        // After three rescues and 70 frames one person remains, and both life and supply are full
        // again before Next returns.
        Assert.Single(All<Person>());
        Assert.Equal((100f, 100f), (tutorial.firemanLadder.Life, tutorial.firemanHose.WatterSupply));
        Assert.True(Obj("btnNext").activeSelf);

        // Two clicks reach the hose step, where the ladder fireman is hidden and two fires are
        // lit; the loop sprays the first fire until Next shows, and two fires still exist
        // afterwards.
        Play("click btnNext", "click btnNext", "frames 2");
        Assert.Equal(Tutorial.TutorialStep.MovingHose, tutorial.currentStep);
        Assert.False(Obj("LadderFireman").activeSelf);
        Assert.Equal(2, All<Fire>().Length);
        for (int i = 0; i < 3000 && !Obj("btnNext").activeSelf; i++)
        {
            Aim(All<Fire>().First().transform.position);
            Play("hold Mouse0", "frames 1");
        }
        Play("release Mouse0", "frames 2");
        Assert.True(Obj("btnNext").activeSelf);
        Assert.Equal(2, All<Fire>().Length);

        // Clicks Next once per step left before End, relying on the enum order of the steps.
        for (var step = tutorial.currentStep; step < Tutorial.TutorialStep.End; step++)
            Play("click btnNext");
        Assert.Equal("That concludes our tutorial!", Text("panelText"));
        Play("click btnNext", "frames 1");
        Assert.NotNull(Get<TitleScreen>());
    }

    [Fact]
    public void KeypadMovesBothDemoBarsOnePerFixedStepWithinRange()
    {
        Load("Demo");
        // After 30 frames held both bars read 75; 60 more stop them at 100, and 150 frames of
        // minus bring them down to 0.
        Play("frames 1", "hold KeypadPlus", "frames 30");
        Assert.Equal((75f, 75f), (Get<Demo>().Pb.BarValue, Get<Demo>().PbC.BarValue));
        Play("frames 60");
        Assert.Equal(100f, Get<Demo>().Pb.BarValue);
        Play("release KeypadPlus", "hold KeypadMinus", "frames 150");
        Assert.Equal(0f, Get<Demo>().PbC.BarValue);
    }
}
