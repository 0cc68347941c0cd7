/*
 * Builds each of the game's scenes in code when Engine loads it by name. Register maps the four
 * names to builder methods. Each builder makes GameObjects through small helpers, fills the fields
 * the game's scripts read, and puts button and dropdown actions into Wiring components, which
 * Program's click and select commands call. GameScene and Tutorial share World, which makes the
 * level, camera, ladder, both firemen and the input. Prefab models sit under an inactive Prefabs
 * object, so Engine neither starts nor updates them. Menus and screens that scripts show later are
 * built and then switched off.
 */
using System;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Level;
using UnityEngine;
using UnityEngine.UI;

/// <summary>A button's On Click, or a dropdown's On Value Changed, as the scene wires it.</summary>
public class Wiring : MonoBehaviour
{
    /// <summary>
    /// Filled by the scene builders. Program calls it on click, or on select after the dropdown's
    /// value is set.
    /// </summary>
    public Action call;
}

/// <summary>
/// Builds the game's four scenes in code, as the editor's scene files would: the objects with the
/// names the scripts look up, the inspector values, prefabs under an inactive root, and the wiring.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The keys are the names that SceneManager.LoadScene and Program's first argument use.
    /// Assigning by index lets a second Register replace builders instead of throwing.
    /// </summary>
    public static void Register()
    {
        Engine.Scenes["TitleScreen"] = TitleScreen;
        Engine.Scenes["GameScene"] = GameScene;
        Engine.Scenes["Tutorial"] = Tutorial;
        Engine.Scenes["Demo"] = Demo;
    }

    /// <summary>
    /// The types go to the GameObject constructor, where a Transform subclass among them becomes
    /// the transform. Because SetParent keeps no world position, x and y are local to the parent,
    /// and a null parent makes a root at (x, y).
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, params Type[] components)
    {
        var obj = new GameObject(name, components);
        obj.transform.SetParent(parent?.transform, false);
        obj.transform.localPosition = new Vector3(x, y);
        return obj;
    }

    /// <summary>
    /// Makes a new child object named name and returns only the component, so callers that need the
    /// object use .gameObject.
    /// </summary>
    static T Add<T>(GameObject parent, string name, float x = 0, float y = 0) where T : Component => Obj(name, parent, x, y).AddComponent<T>();

    /// <summary>
    /// Returns the same object so that it can wrap a building expression in place.
    /// </summary>
    static GameObject Inactive(GameObject obj)
    {
        obj.SetActive(false);
        return obj;
    }

    static Text Label(GameObject parent, string name) => Add<Text>(parent, name);

    /// <summary>
    /// Returns the object rather than the Button, because scripts' fields and Label's parent need
    /// the object.
    /// </summary>
    static GameObject Btn(GameObject parent, string name, Action onClick, bool interactable = true)
    {
        var button = Add<Button>(parent, name);
        button.interactable = interactable;
        button.gameObject.AddComponent<Wiring>().call = onClick;
        return button.gameObject;
    }

    static GameObject Sprite(GameObject parent, string name, float x = 0, float y = 0) => Add<SpriteRenderer>(parent, name, x, y).gameObject;

    /// <summary>
    /// In the stub a Collider2D is a circle. Trigger circles produce trigger messages on overlap,
    /// and only solid ones can be hit by the water spray.
    /// </summary>
    static Collider2D Circle(GameObject obj, float radius, bool isTrigger)
    {
        var circle = obj.AddComponent<Collider2D>();
        circle.radius = radius;
        circle.isTrigger = isTrigger;
        return circle;
    }

    /// <summary>Inactive, with Text, btnYes{Text} and btnNo{Text}.</summary>
    static GameObject QuitMenu(GameObject parent, Action yes, Action no)
    {
        // The child names Text, btnYes/Text and btnNo/Text are the paths GameScene follows with
        // transform.Find for Localization.
        var menu = Obj("QuitMenu", parent);
        Label(menu, "Text");
        Label(Btn(menu, "btnYes", yes), "Text");
        Label(Btn(menu, "btnNo", no), "Text");
        return Inactive(menu);
    }

    static void TitleScreen()
    {
        // The buttons are bound to this TitleScreen instance's methods, and the quit menu is its
        // child.
        var root = Obj("TitleScreen");
        var title = root.AddComponent<TitleScreen>();
        title.btnStart = Btn(root, "btnStart", title.StartGame);
        Label(title.btnStart, "Title");
        title.btnStartHard = Btn(root, "btnStartHard", title.StartGameHard);
        Label(title.btnStartHard, "Title");
        Label(title.btnStartHard, "Subtitle");
        title.btnTutorial = Btn(root, "btnTutorial", title.Tutorial);
        Label(title.btnTutorial, "Title");
        title.QuitMenu = QuitMenu(root, title.QuitGame, title.HideQuitScreen);
    }

    /// <summary>
    /// The level with its layers and prefabs, the camera, scenery, ladder, both firemen and the input,
    /// placed so the ladder reaches and the hose aims at every window of the five layouts.
    /// </summary>
    static (Level, LadderFiremanController, FiremanHoseController, GameInput) World()
    {
        // Level, its data and its sprite layers share one object. The world backgrounds, building
        // and foreground sit 3.5 units to the right.
        var levelObject = Obj("Level");
        var level = levelObject.AddComponent<Level>();
        // The level data lives on the same object as Level, starting at level number 1.
        level.CurrentData = levelObject.AddComponent<LevelData>();
        level.CurrentData.LevelNumber = 1;
        level.layerWorldBackground = Sprite(levelObject, "WorldBackground", 3.5f);
        level.layerLevelBackground = Sprite(levelObject, "LevelBackground", 3.5f);
        level.layerWindowBackground = Sprite(levelObject, "WindowBackground");
        level.layerBuilding = Sprite(levelObject, "Building", 3.5f);
        level.layerLevelForeground = Sprite(levelObject, "Foreground", 3.5f);
        level.SmokeSpriteObject = Sprite(levelObject, "SmokeSpriteObject");
        var icons = Obj("PeopleIconList", levelObject, -6, 3.2f);
        level.peopleIconList = icons.AddComponent<PeopleIconList>();
        level.peopleIconList.IconPersonSaveable = Add<Image>(icons, "IconPersonSaveable").gameObject;
        level.peopleIconList.IconPersonLoseable = Add<Image>(icons, "IconPersonLoseable").gameObject;

        // Every model below is a child of this inactive object, so none is started, updated, or
        // part of contacts or spraying. Instantiate copies them without a parent, and the copies
        // keep the models' own active flag, so they run.
        var prefabs = Inactive(Obj("Prefabs", levelObject));
        // The fire model gets two circles: a solid 0.4 one that the spray can hit and a trigger 1
        // that reports overlaps with the firemen and people.
        level.FireModel = Obj("Fire", prefabs, 0, 0, typeof(Fire), typeof(Animator), typeof(AudioSource));
        level.FireModel.tag = "fire";
        Circle(level.FireModel, 0.4f, false);
        Circle(level.FireModel, 1f, true);
        // Makes four person models, Person01 to Person04, with genders F, M, F, M by even and odd
        // index, each with a trigger circle of 0.35.
        var people = new GameObject[4];
        for (int i = 0; i < people.Length; i++)
        {
            people[i] = Obj("Person0" + (i + 1), prefabs, 0, 0, typeof(SpriteRenderer), typeof(AudioSource));
            people[i].AddComponent<Person>().Gender = i % 2 == 0 ? "F" : "M";
            Circle(people[i], 0.35f, true);
        }
        (level.Person01Model, level.Person02Model, level.Person03Model, level.Person04Model) = (people[0], people[1], people[2], people[3]);
        // The billboard holds a Rise animator with Score and Shadow labels.
        level.scoreBillboardCanvas = Obj("ScoreBillboard", prefabs);
        var rise = Add<Animator>(level.scoreBillboardCanvas, "Rise").gameObject;
        Label(rise, "Score");
        Label(rise, "Shadow");
        // The smoke model is given to Water, which is the only script that receives it.
        var smoke = Obj("Smoke", prefabs);
        Add<Animator>(smoke, "Puff");

        // A root at z -10 with orthographicSize 3.6 shows 7.2 units of height. The MainCamera tag
        // is what lets Camera.main find it.
        var camera = Add<Camera>(null, "Main Camera");
        camera.transform.position = new Vector3(0, 0, -10);
        camera.orthographicSize = 3.6f;
        camera.gameObject.tag = "MainCamera";
        var front = Sprite(null, "FrontScenery");
        var back = Sprite(null, "BackScenery");
        // The ladder stands at x 5.63, the same x as the ladder fireman's start.
        var ladder = Sprite(null, "Ladder", 5.63f, 1);

        // A solid circle of 0.35, so trigger circles of fires and people report contacts to it,
        // and the spray can hit it.
        var ladderFireman = Obj("LadderFireman", null, 5.63f, -2.7f, typeof(AudioSource));
        ladderFireman.tag = "ladder_fireman";
        Circle(ladderFireman, 0.35f, false);
        Add<Animator>(ladderFireman, "Fireman");
        var ladderController = ladderFireman.AddComponent<LadderFiremanController>();
        // The fire sprite starts hidden, 0.8 above the fireman.
        ladderController.FireSprite = Inactive(Sprite(ladderFireman, "FireSprite", 0, 0.8f));

        // Two AudioSources on one object, so the hose script can play two sounds.
        var hoseFireman = Obj("HoseFireman", null, -6, -3.2f, typeof(AudioSource), typeof(AudioSource));
        var hose = hoseFireman.AddComponent<FiremanHoseController>();
        hose.head = Sprite(hoseFireman, "head", 0, 0.5f);
        // The water is a child of the hose fireman, and Spray skips colliders on the sprayer and
        // its parents.
        hose.water = Obj("water", hoseFireman, 0, 0, typeof(ParticleSystem));
        hose.water.tag = "water";
        hose.water.AddComponent<Water>().smokeModel = smoke;

        var input = Add<GameInput>(null, "GameInput");
        input.RightPlayerTransform = ladderFireman.transform;
        (ladderController.ladder, ladderController.mainCamera, ladderController.frontScenery, ladderController.backScenery) = (ladder.transform, camera, front, back);
        // Both controllers share the one GameInput, whose RightPlayerTransform is the ladder
        // fireman.
        ladderController.gameInput = hose.gameInput = input;
        return (level, ladderController, hose, input);
    }

    /// <summary>
    /// Looks up the first object with that name, whether active or not, and throws if there is
    /// none. It can only be used after the object has been made.
    /// </summary>
    static Text Find(string name) => Engine.Objects.First(o => o.name == name).GetComponent<Text>();

    static void GameScene()
    {
        var (level, ladder, hose, input) = World();
        // The lambdas below capture this variable, not its value. It is set before any click can
        // run, since Program sends commands only after the builder returns.
        GameLoop loop = null;
        var inGame = Obj("InGameUI");
        foreach (var name in new[] { "txtLevel", "LevelValue", "txtScore", "ScoreValue", "txtHighScore", "HighScoreValue", "Version" })
            Label(inGame, name);
        var waterBar = Add<ProgressBar>(inGame, "WaterBar");
        var healthBar = Add<ProgressBar>(inGame, "HealthBar");
        Btn(inGame, "btnPause", () => loop.ShowPauseScreen());
        // The restore buttons start non-interactable, each with an ad icon at alpha 0.6, which
        // Program's show prints.
        var restoreWater = Btn(inGame, "btnRestoreWater", () => loop.RestoreWater(), false);
        var restoreHealth = Btn(inGame, "btnRestoreHealth", () => loop.RestoreHealth(), false);
        foreach (var restore in new[] { restoreWater, restoreHealth })
            Add<SpriteRenderer>(restore, "ad-icon").color = new Color(1, 1, 1, 0.6f);

        var pause = Obj("PauseMenu");
        Label(pause, "txtPaused");
        Label(pause, "labelQuality");
        var quality = Add<Dropdown>(pause, "dropDownQuality");
        quality.gameObject.AddComponent<Wiring>().call = () => loop.SetQualityOption();
        Label(Btn(pause, "btnResume", () => loop.ResumePauseScreen()), "txtResume");
        Btn(pause, "btnQuit", () => loop.ShowQuitScreen());
        // Unlike the title screen's, this quit menu is a root of its own.
        var quit = QuitMenu(null, () => loop.QuitGame(), () => loop.HideQuitScreen());

        var startLevel = Obj("StartLevelScreen");
        var labels = Obj("Labels", startLevel);
        foreach (var name in new[] { "txtPeopleSaved", "txtPeopleSavedValue", "txtPeopleLost", "txtPeopleLostValue", "txtPanelScore", "txtScoreValue", "txtBonusPoints", "txtBonusValue" })
            Label(labels, name);
        Label(Btn(startLevel, "btnNextLevel", () => loop.ResumeStartLevelScreen()), "txtNextLevel");
        var levelFinished = Obj("LevelFinishedScreen");
        Label(levelFinished, "txtLevelFinished");
        Label(levelFinished, "txtLevelFinishedShadow");
        var gameOver = Obj("GameOverMenu");
        foreach (var name in new[] { "txtGameOver", "txtFinalScore", "FinalScoreValue" })
            Label(gameOver, name);
        var continueButton = Btn(gameOver, "btnContinueFromGameOver", () => loop.ContinueFromGameOverScreen());
        Label(continueButton, "txtContinue");
        Label(Btn(gameOver, "btnRestart", () => loop.StartNewGame()), "txtRestart");
        var failed = Obj("GameOverScreenLevelFailed");
        var died = Obj("GameOverScreenFiremanDied");
        var waterEnded = Obj("GameOverScreenWaterEnded");
        // Each screen is switched off after its children exist. As roots, their whole subtrees
        // then count as inactive until GameLoop shows them.
        foreach (var screen in new[] { pause, quit, startLevel, levelFinished, gameOver, failed, died, waterEnded })
            screen.SetActive(false);

        // Engine starts behaviours in the order objects were made. Level, the firemen and
        // GameInput therefore get Start before GameLoop, GameUI and Localization in the first
        // frame.
        loop = new GameObject("GameLoop").AddComponent<GameLoop>();
        (loop.LevelManager, loop.LadderFireman, loop.HoseFireman, loop.inputController) = (level, ladder, hose, input);
        (loop.GameOverScreenLevelFailed, loop.GameOverScreenFiremanDied, loop.GameOverScreenWaterEnded) = (failed, died, waterEnded);
        (loop.LevelFinishedScreen, loop.InGameUI, loop.PauseMenu, loop.QuitMenu) = (levelFinished, inGame, pause, quit);
        (loop.GameOverMenu, loop.StartLevelScreen, loop.btnContinueFromGameOver) = (gameOver, startLevel, continueButton);
        (loop.btnRestoreWater, loop.btnRestoreHealth, loop.dropDownQuality) = (restoreWater, restoreHealth, quality);

        var ui = new GameObject("GameUI").AddComponent<GameUI>();
        (ui.firemanHose, ui.firemanLadder, ui.mainLoop, ui.progressBarWater, ui.progressBarHealth) = (hose, ladder, loop, waterBar, healthBar);
        (ui.uiTextLevel, ui.uiTextScore, ui.uiTextHighScore, ui.uiTextVersion) = (Find("LevelValue"), Find("ScoreValue"), Find("HighScoreValue"), Find("Version"));

        var localization = new GameObject("Localization").AddComponent<Localization>();
        (localization.txtLevel, localization.txtScore, localization.txtHighScore) = (Find("txtLevel"), Find("txtScore"), Find("txtHighScore"));
        (localization.txtPaused, localization.labelQuality, localization.txtResume) = (Find("txtPaused"), Find("labelQuality"), Find("txtResume"));
        (localization.txtLevelFinished, localization.txtLevelFinishedShadow) = (Find("txtLevelFinished"), Find("txtLevelFinishedShadow"));
        (localization.txtPeopleSaved, localization.txtPeopleLost) = (Find("txtPeopleSaved"), Find("txtPeopleLost"));
        (localization.txtBonusPoints, localization.txtPanelScore, localization.txtNextLevel) = (Find("txtBonusPoints"), Find("txtPanelScore"), Find("txtNextLevel"));
        (localization.txtGameOver, localization.txtFinalScore) = (Find("txtGameOver"), Find("txtFinalScore"));
        (localization.txtRestart, localization.txtContinue) = (Find("txtRestart"), Find("txtContinue"));
        // Follows the quit menu's fixed child paths. The field name txtQuitNemuBtnYes is the one
        // the script declares.
        localization.txtQuitMenuTitle = quit.transform.Find("Text").GetComponent<Text>();
        localization.txtQuitNemuBtnYes = quit.transform.Find("btnYes").Find("Text").GetComponent<Text>();
        localization.txtQuitMenuBtnNo = quit.transform.Find("btnNo").Find("Text").GetComponent<Text>();
    }

    static void Tutorial()
    {
        // The input from World is not used here, but its GameInput object is still in the scene.
        var (level, ladder, hose, _) = World();
        var tutorial = new GameObject("Tutorial").AddComponent<Tutorial>();
        (tutorial.LevelManager, tutorial.firemanLadder, tutorial.firemanHose) = (level, ladder, hose);
        // The panel's transform is a RectTransform, so Program shows its anchored position.
        tutorial.panel = Obj("panel", tutorial.gameObject, 0, 0, typeof(RectTransform));
        tutorial.panelText = Label(tutorial.panel, "panelText");
        var next = Btn(tutorial.panel, "btnNext", tutorial.NextStep);
        tutorial.btnNext = next.GetComponent<Button>();
        tutorial.btnNextLabel = Label(next, "btnNextLabel");
        tutorial.TutorialScreen = Inactive(Obj("TutorialScreen", tutorial.gameObject));
        tutorial.txtButtonExit = Label(Btn(tutorial.gameObject, "btnExit", tutorial.ReturnToTitle), "txtButtonExit");
        tutorial.QuitMenu = QuitMenu(tutorial.gameObject, tutorial.QuitGame, tutorial.HideQuitScreen);
    }

    /// <summary>
    /// Two bars as children of the Demo object, with the stub's values held within 0-100.
    /// </summary>
    static void Demo()
    {
        var demo = new GameObject("Demo").AddComponent<Demo>();
        demo.Pb = Add<ProgressBar>(demo.gameObject, "ProgressBar");
        demo.PbC = Add<ProgressBarCircle>(demo.gameObject, "ProgressBarCircle");
    }
}
