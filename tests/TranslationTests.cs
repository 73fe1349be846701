/*
 * Switches panels into German and back, checks that panels opened later use the chosen language,
 * and downloads a replacement translation workbook. Serve answers one request from a background
 * thread with a fixed status and body and then stops listening, so each download call needs its
 * own Serve. CopyDir gives the download test a private copy of the data folder, so overwriting the
 * workbook leaves the source alone.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Threading;
using Player;
using TMPro;
using UnityEngine;
using Xunit;

public class TranslationTests : Level
{
    static string[] Texts(string root) => Obj(root).GetComponentsInChildren<TextMeshProUGUI>(true).Select(t => t.text).ToArray();

    [Fact]
    public void TranslateAPanelAndBack()
    {
        StartLevel();
        Run("click Settings", "wait 1");
        var english = Texts("Settings(Clone)");
        Run("call Settings(Clone) DE");
        var german = Texts("Settings(Clone)");
        Assert.Contains("Einstellungen", german);
        Assert.Contains("Musik", german);
        Assert.Contains("Neustart", german);
        // Every text is either its dictionary translation or, when the English string has no
        // entry, left as it was.
        Assert.All(english.Zip(german), p => Assert.Equal(Localisation.dict.TryGetValue(p.First, out var t) ? t.langStr : p.First, p.Second));
        Run("call Settings(Clone) resetToEnglish");
        Assert.Equal(english, Texts("Settings(Clone)"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PanelsOpenedAfterwardReadTheLanguage()
    {
        StartLevel();
        Run("click Settings", "wait 1", "call Settings(Clone) DE", "click Backdrop(Clone)", "wait 1");
        Run("click PowerUp1", "wait 10.5", "click PowerUp1", "wait 3");
        Assert.Equal("Keine Schlüssel!", Text("Title"));
        Assert.Equal("Hol dir 5", Obj("Get").transform.Find("Label").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("Schließen", Label("Close"));
        Run("click Close", "wait 3", "call UIManager ShowPlayModePanel", "wait 1");
        Assert.Equal("Im Normalmodus spielen", Label("Play"));
        Assert.Equal(Localisation.translate("2x Points"), Obj("Shadow").transform.Find("Points").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal(Localisation.translate("Choose a mode"), Text("Title"));
    }

    /// <summary>A server on this machine that answers every request with the status and body given.</summary>
    static string Serve(HttpStatusCode status, byte[] body)
    {
        var url = "http://127.0.0.1:" + FreePort() + "/";
        var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        new Thread(() =>
        {
            var ctx = listener.GetContext();
            ctx.Response.StatusCode = (int)status;
            ctx.Response.OutputStream.Write(body);
            ctx.Response.Close();
            listener.Stop();
        }) { IsBackground = true }.Start();
        return url + "trans.xlsx";
    }

    static void CopyDir(string from, string to)
    {
        // Destinations come from replacing the source prefix, so the copy mirrors the source tree.
        foreach (var d in Directory.GetDirectories(from, "*", SearchOption.AllDirectories)) Directory.CreateDirectory(d.Replace(from, to));
        foreach (var f in Directory.GetFiles(from, "*", SearchOption.AllDirectories)) File.Copy(f, f.Replace(from, to));
    }

    [Fact]
    public void DownloadTranslations()
    {
        var src = Path.Combine(data, "src");
        CopyDir(Application.dataPath, src);
        Application.dataPath = src;
        var workbook = Path.Combine(src, "Resources", "Localisation", "trans.xlsx.bytes");
        var served = new MemoryStream();
        served.Write(File.ReadAllBytes(workbook));
        // The served workbook is the local one with Einstellungen changed to Optionen, so a
        // successful download shows in the German dictionary. The leaveOpen flag keeps served
        // usable after the archive is disposed.
        using (var zip = new ZipArchive(served, ZipArchiveMode.Update, true))
        {
            var entry = zip.GetEntry("xl/sharedStrings.xml");
            string xml;
            using (var r = new StreamReader(entry.Open())) xml = r.ReadToEnd();
            entry.Delete();
            using var w = new StreamWriter(zip.CreateEntry("xl/sharedStrings.xml").Open());
            w.Write(xml.Replace("Einstellungen", "Optionen"));
        }
        Boot(0);
        Localisation.WEB_URL = Serve(HttpStatusCode.OK, served.ToArray());
        Run("call GameManager DownloadTranslations", "wait 0.1");
        // A 200 response overwrites the workbook with the served bytes and reloads the German
        // entry for Settings.
        Assert.Equal(served.ToArray(), File.ReadAllBytes(workbook));
        Assert.Contains("File successfully downloaded and saved to " + workbook, Engine.Log);
        Assert.Equal("Optionen", Localisation.availableDictionaries["de"]["Settings"].langStr);

        // A 404 is logged and leaves the workbook unchanged.
        Localisation.WEB_URL = Serve(HttpStatusCode.NotFound, new byte[0]);
        Run("call GameManager DownloadTranslations", "wait 0.1");
        Assert.Contains("Error: HTTP/1.1 404 Not Found", Engine.Log);
        Assert.Equal(served.ToArray(), File.ReadAllBytes(workbook));
    }
}
