// Test helpers: each test boots fresh through the player, with its own persistentDataPath.
using System;
using System.IO;
using System.Linq;
using Player;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Play : IDisposable
{
    protected readonly string data = Directory.CreateTempSubdirectory("hog-test").FullName;
    protected readonly StringWriter output = new StringWriter();

    protected Play()
    {
        Application.dataPath = Program.FindSource();
        Application.persistentDataPath = data;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Scenes.configDbUrl = "http://127.0.0.1:9/";
        Localisation.lang = Localisation.EN;
        Engine.Output = output;
    }

    public virtual void Dispose() => Directory.Delete(data, true);

    protected void Boot(int scene) => Program.Boot(scene);

    protected void Run(params string[] commands)
    {
        foreach (var c in commands) Commands.Run(c);
    }

    protected static GameObject Obj(string name) =>
        Engine.AllObjects.LastOrDefault(g => g.name == name && g.activeInHierarchy) ?? throw new Exception("no " + name);

    protected static T Get<T>(string name) => Obj(name).GetComponent<T>();

    protected static string Text(string name) => Get<TextMeshProUGUI>(name).text;

    protected static T Field<T>(object target, string field)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null) return (T)f.GetValue(target);
        }
        throw new Exception("no field " + field);
    }
}
