// Test helpers: each test boots fresh through the player, with its own persistentDataPath.
using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using vo;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base for the player tests. The constructor repoints Unity's static Application paths, the config
/// URL, the language and Engine output before each test, and Dispose removes the per-test
/// directory. These are shared statics, so the assembly-wide DisableTestParallelization keeps one
/// test from overwriting another's setup.
/// </summary>
public abstract class Play : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets a fresh temp directory as
    /// persistentDataPath. Dispose deletes it recursively.
    /// </summary>
    protected readonly string data = Directory.CreateTempSubdirectory("hog-test").FullName;
    /// <summary>
    /// Collects everything the engine writes. FindAll appends it to its "stuck" exception so a hang
    /// shows the run's output.
    /// </summary>
    protected readonly StringWriter output = new StringWriter();

    protected Play()
    {
        Application.dataPath = Program.FindSource();
        Application.persistentDataPath = data;
        // Start-up sees the network as available unless a test overrides this, as the offline test
        // does by setting NotReachable.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        // Points the config database URL at the loopback interface, so boots never reach a remote
        // server.
        Scenes.configDbUrl = "http://127.0.0.1:9/";
        // Reset for each test because SetLang changes it statically, and the text assertions
        // expect English.
        Localisation.lang = Localisation.EN;
        Engine.Output = output;
    }

    public virtual void Dispose() => Directory.Delete(data, true);

    protected void Boot(int scene) => Program.Boot(scene);

    protected void Run(params string[] commands)
    {
        foreach (var c in commands) Commands.Run(c);
    }

    /// <summary>
    /// Inactive objects are skipped, and among several active objects with the same name the last
    /// one in Engine.AllObjects wins. No match throws with the name instead of returning null.
    /// </summary>
    protected static GameObject Obj(string name) =>
        Engine.AllObjects.LastOrDefault(g => g.name == name && g.activeInHierarchy) ?? throw new Exception("no " + name);

    protected static T Get<T>(string name) => Obj(name).GetComponent<T>();

    protected static string Text(string name) => Get<TextMeshProUGUI>(name).text;

    /// <summary>The first text under the object, as a button's label.</summary>
    protected static string Label(string name) => Obj(name).GetComponentInChildren<TextMeshProUGUI>().text;

    /// <summary>A port on this machine that nothing listens on.</summary>
    protected static int FreePort()
    {
        // Port 0 lets the OS pick an unused loopback port. The listener is stopped at once, so the
        // port is free again when returned.
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    protected static T Field<T>(object target, string field)
    {
        // Walks up the base types because DeclaredOnly makes GetField see only fields declared on
        // t itself, which is how private fields of base classes are reached. The most derived
        // declaration wins, and a wrong T throws InvalidCastException.
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null) return (T)f.GetValue(target);
        }
        throw new Exception("no field " + field);
    }
}

/// <summary>Helpers for the game scene.</summary>
public abstract class Level : Play
{
    /// <summary>Starts from the start screen in a mode, on a saved config variant when given.</summary>
    protected void StartLevel(PlayMode mode = PlayMode.NORMAL, object variant = null)
    {
        // The file is written before Boot so the boot finds this saved config variant in
        // persistentDataPath.
        if (variant != null) File.WriteAllText(Path.Combine(data, "config.json"), JsonConvert.SerializeObject(variant));
        Boot(0);
        // NORMAL and SHADOW map to their buttons, and any other mode clicks "Text".
        Run("wait 0.5", "click " + (mode == PlayMode.NORMAL ? "Normal" : mode == PlayMode.SHADOW ? "Silhouette" : "Text"), "wait 2");
    }

    protected static GameSO So => Scenes.gameSo;
    protected static GuessItemsPanel Panel => Object.FindObjectOfType<GuessItemsPanel>();
    protected static UIManager UI => Object.FindObjectOfType<UIManager>();
    protected static GuessPanelItemVO Target(int slot = 0) => (GuessPanelItemVO)Panel.currentGuessItems[slot];
    protected static int Seconds => Object.FindObjectOfType<TimeDisplay>().getSecondsRemaining();
    protected static string[] Playing() => AudioManager.Instance.GetComponents<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).ToArray();

    protected void Click(Graphic g)
    {
        var rt = g.rectTransform;
        // Takes the rect's local centre, converts it to world space, and sends that x/y to the
        // click command.
        Vector2 p = rt.TransformPoint(rt.rect.center);
        Run($"click {p.x} {p.y}");
    }

    protected void Miss() => Run("click 540 1600");

    /// <summary>Finds every target, slot by slot, waiting for refills.</summary>
    protected void FindAll(float pause = 0)
    {
        // Loops until no items are left to guess. The guard throws after 301 passes with the
        // remaining count and the log.
        for (int guard = 0; Panel.itemsLeft2Guess > 0; guard++)
        {
            if (guard > 300) throw new System.Exception("stuck: " + Panel.itemsLeft2Guess + "\n" + output);
            // Targets still transitioning are skipped. If every slot is refilling, it waits half a
            // second and checks again.
            var next = Panel.currentGuessItems.Values.Cast<GuessPanelItemVO>().FirstOrDefault(t => !t.transitioning);
            if (next == null) Run("wait 0.5");
            else
            {
                Click(next.sceneItemImg);
                if (pause > 0) Run("wait " + pause);
            }
        }
    }

    protected void CompleteLevel(float pause = 0)
    {
        FindAll(pause);
        // A long wait after the last find lets the end-of-level sequence finish before the test
        // asserts.
        Run("wait 20");
    }

}
