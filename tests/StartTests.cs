/*
 * Boots the start scene with a local config database or none and checks which config variant is
 * used and whether it is saved. Database writes the variants as a JSON tree, serves it on a free
 * port and points Scenes.configDbUrl at it, and Dispose stops that server. A saved mode picks its
 * variant, no mode picks A, and RANDOM picks any. A mode the database lacks, or no database at
 * all, falls back to config.json and then to the default of 2 minutes.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Player;
using UnityEngine;
using Xunit;

public class StartTests : Play
{
    ConfigDb.Server db;

    /// <summary>A config database on this machine holding the given variants.</summary>
    void Database(object tree)
    {
        var file = Path.Combine(data, "tree.json");
        File.WriteAllText(file, JsonConvert.SerializeObject(tree));
        db = new ConfigDb.Server(file, FreePort());
        db.Start();
        Scenes.configDbUrl = db.Url;
    }

    public override void Dispose()
    {
        db?.Stop();
        base.Dispose();
    }

    /// <summary>
    /// Variants differ only in minutesPerLevel, which is the value the tests read back.
    /// </summary>
    static object Variant(int minutes) => new { minutesPerLevel = minutes, powerUp1 = "time" };

    string SavedConfig => Path.Combine(data, "config.json");

    void Start(string mode = null)
    {
        // The first boot only exists so PlayerPrefs can be written. The second boot is the one
        // under test.
        if (mode != null)
        {
            Boot(0);
            PlayerPrefs.SetString("configMode", mode);
        }
        Boot(0);
        Run("wait 0.5");
    }

    [Fact]
    public void LaunchWithoutTheDatabase_UsesTheDefaults()
    {
        // Without a database the loading view shows first and the buttons replace it within half a
        // second. The defaults are 2 minutes per level, level 0, music 0.3 and effects 0.8.
        Boot(0);
        Run("wait 0.02");
        Assert.True(Obj("Loading").activeInHierarchy);
        Assert.False(GameObject.Find("Buttons"));
        Run("wait 0.5");
        Assert.True(Obj("Buttons").activeInHierarchy);
        Assert.False(GameObject.Find("Loading"));
        Assert.True(Conf.Instance.configLoaded);
        Assert.Equal(2, Conf.Instance.config.minutesPerLevel);
        Assert.Equal(0, PlayerPrefs.GetInt("currentLevel", 9));
        var am = AudioManager.Instance;
        Assert.Equal(0.3f, am.musicVolume);
        Assert.Equal(0.8f, am.sfxVolume);
        Assert.Contains("celte_cue_looped", Playing());
        Assert.Contains("de", Localisation.availableLanguages);
        // Entering a game keeps the same GameManager and Conf, one of each, and the coins set
        // before.
        var manager = GameManager.Instance;
        Scenes.gameSo.GameCoins = 7;
        Run("click Normal", "wait 1");
        Assert.Same(manager, GameManager.Instance);
        Assert.Single(Object.FindObjectsOfType<GameManager>());
        Assert.Single(Object.FindObjectsOfType<Conf>());
        Assert.Equal(7, Scenes.gameSo.GameCoins);
        Assert.Empty(Engine.Exceptions);
    }

    static string[] Playing() => AudioManager.Instance.GetComponents<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).ToArray();

    [Fact]
    public void SavedModeTakesItsVariantAndKeepsIt()
    {
        Database(new { A = Variant(2), B = Variant(4) });
        // Saved mode B uses B and writes it to config.json.
        Start("B");
        Assert.Equal(4, Conf.Instance.config.minutesPerLevel);
        Assert.Equal(4, JObject.Parse(File.ReadAllText(SavedConfig))["minutesPerLevel"]);
        Assert.True(Obj("Buttons").activeInHierarchy);
    }

    [Fact]
    public void VariantAIsNotSavedToTheDevice()
    {
        Database(new { A = Variant(3), B = Variant(4) });
        Start();
        Assert.Equal(3, Conf.Instance.config.minutesPerLevel);
        // Without a saved mode A is used and nothing is written.
        Assert.False(File.Exists(SavedConfig));
    }

    [Fact]
    public void OnlyOneVariantStillShowsTheButtons()
    {
        Database(new { A = Variant(3) });
        Start();
        Assert.True(Conf.Instance.configLoaded);
        Assert.Equal(3, Conf.Instance.config.minutesPerLevel);
        Assert.True(Obj("Buttons").activeInHierarchy);
    }

    [Fact]
    public void RandomPicksOneOfTheVariants()
    {
        Database(new { A = Variant(3), B = Variant(4), C = Variant(5) });
        Start("RANDOM");
        Assert.Contains(Conf.Instance.config.minutesPerLevel, new[] { 3, 4, 5 });
        Assert.Contains("response from Firerbase selMode", string.Join("\n", Engine.Log));
    }

    [Fact]
    public void ModeTheDatabaseLacksFallsBackToTheDeviceCopyOrTheDefaults()
    {
        Database(new { A = Variant(3), B = Variant(4) });
        Start("C");
        Assert.Equal(2, Conf.Instance.config.minutesPerLevel);
        File.WriteAllText(SavedConfig, JsonConvert.SerializeObject(Variant(6)));
        Start();
        Assert.Equal(6, Conf.Instance.config.minutesPerLevel);
        Assert.True(Obj("Buttons").activeInHierarchy);
    }

    [Fact]
    public void UnreachableDatabaseUsesTheDeviceCopy()
    {
        File.WriteAllText(SavedConfig, JsonConvert.SerializeObject(Variant(6)));
        Start();
        Assert.Equal(6, Conf.Instance.config.minutesPerLevel);
    }

    [Fact]
    public void OfflineThePingDecides()
    {
        Database(new { A = Variant(3), B = Variant(4) });
        // With reachability reported as none, the log still shows availability True and A is
        // loaded.
        Application.internetReachability = NetworkReachability.NotReachable;
        Start();
        Assert.Contains("|HOG| 2  OnInternetAvailability availeble: True", Engine.Log);
        Assert.Equal(3, Conf.Instance.config.minutesPerLevel);
    }

    [Theory]
    [InlineData("Normal", PlayMode.NORMAL)]
    [InlineData("Silhouette", PlayMode.SHADOW)]
    [InlineData("Text", PlayMode.TEXT)]
    public void PickAModeAndPlay(string button, PlayMode mode)
    {
        Start();
        Run("click " + button);
        Assert.Equal(mode, Scenes.gameSo.playMode);
        Assert.DoesNotContain("celte_cue_looped", Playing());
        Run("wait 0.5");
        Assert.NotNull(Object.FindObjectOfType<HOGGame>());
        Assert.Equal(mode == PlayMode.NORMAL ? 8 : 6, Object.FindObjectOfType<GuessItemsPanel>().currentGuessItems.Count);
    }

    [Fact]
    public void SaveTheDefaultConfigToTheDatabase()
    {
        Database(new { });
        Start();
        // Into an empty tree, saving with 3 writes variants A, B and C, with keys as B's first
        // power-up. Saving with 9 then leaves seven entries.
        Run("call Conf saveDefaultConfigToFirebase 3", "wait 0.2");
        var tree = JObject.Parse(File.ReadAllText(db.TreeFile));
        Assert.Equal(new[] { "A", "B", "C" }, tree.Properties().Select(p => p.Name).OrderBy(n => n));
        Assert.Equal("keys", (string)tree["B"]["powerUp1"]);
        Assert.Contains("Status: 200", Engine.Log);
        Run("call Conf saveDefaultConfigToFirebase 9", "wait 0.2");
        Assert.Equal(7, JObject.Parse(File.ReadAllText(db.TreeFile)).Count);
    }
}
