using System;
using System.IO;
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds a scene the way examples/Play does and plays it with Play's commands.</summary>
public static class Game
{
    static readonly string[] inputs = { "Up", "Down", "Left", "Right", "Mouse0", "Escape", "KeypadPlus", "KeypadMinus" };

    public static void Load(string scene, int highScore = 0, SystemLanguage language = SystemLanguage.English, RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "fireman-tests", Guid.NewGuid().ToString());
        SaveLoad.SaveHighScore(highScore);
        (Application.systemLanguage, Application.platform, Application.quitRequested) = (language, platform, false);
        (Time.timeScale, StaticData.HardMode, Advertisement.result) = (1, false, ShowResult.Finished);
        foreach (var name in inputs)
            Input.Release(name);
        (Input.touches, Input.mousePosition) = (new Touch[0], Vector3.zero);
        Scenes.Register();
        Engine.Load(scene);
    }

    public static void Play(params string[] commands)
    {
        foreach (var command in commands)
            Program.Run(command);
    }

    public static void Frames(int count) => Play("frames " + count);

    public static T Get<T>() => Engine.Objects.SelectMany(o => o.GetComponents<T>()).FirstOrDefault();

    /// <summary>On active objects only, so not the prefabs.</summary>
    public static T[] All<T>() => Engine.Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<T>()).ToArray();

    /// <summary>An object by path of names, e.g. "btnStart/Title".</summary>
    public static GameObject Obj(string path)
    {
        var names = path.Split('/');
        var transform = Engine.Objects.First(o => o.name == names[0]).transform;
        foreach (var name in names.Skip(1))
            transform = transform.Find(name);
        return transform.gameObject;
    }

    public static string Text(string path) => Obj(path).GetComponent<Text>().text;

    public static bool Alive(Component component) => Engine.Objects.Contains(component.gameObject);

    /// <summary>Holds the direction buttons until the ladder fireman stands at the point, or the frames run out.</summary>
    public static void MoveLadderTo(Vector3 target, Func<bool> until = null)
    {
        var fireman = Obj("LadderFireman").transform;
        for (int frames = 300; frames > 0 && !(until?.Invoke() ?? false); frames--)
        {
            var at = fireman.position;
            bool left = at.x > target.x + 0.2f, right = at.x < target.x - 0.2f, up = at.y < target.y - 0.2f, down = at.y > target.y + 0.2f;
            Play((left ? "hold" : "release") + " Left", (right ? "hold" : "release") + " Right", (up ? "hold" : "release") + " Up", (down ? "hold" : "release") + " Down");
            if (!(left || right || up || down))
                break;
            Frames(1);
        }
    }

    /// <summary>Points the mouse so the hose aims from where it stands at the world point.</summary>
    public static void Aim(Vector3 target)
    {
        var hose = Obj("HoseFireman").transform.position;
        var angle = Math.Atan2(target.y - hose.y, target.x - hose.x);
        Input.mousePosition = new Vector3(hose.x + 500 * (float)Math.Cos(angle), hose.y + 20 + 500 * (float)Math.Sin(angle));
    }
}
