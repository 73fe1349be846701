/*
 * Loads translations from an xlsx workbook in Resources, with one worksheet per language named by
 * its code, into per-language dictionaries that map English text to Trans entries. SetLang picks
 * the active dictionary, and translate looks strings up in it while passing English through.
 * LoadFromGoogleDocs downloads a fresh workbook over the Resources copy and reloads it.
 */
using FlexFramework.Excel;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class Localisation
{
    public static string lang = EN;
    public static string WEB_URL = "https://docs.google.com/spreadsheets/d/e/YOUR_SPREADSHEET_ID/pub?output=xlsx";

    public const string EN = "en";
    public const string DE = "de";
    public const string ES = "es";
    public const string SK = "sk";
    public const string FR = "fr";
    public const string IT = "it";

    public static int numLanguages;
    public static List<string> availableLanguages;
    public static Dictionary<string, Dictionary<string, Trans>> availableDictionaries;
    public static Dictionary<string, Trans> dict;

    public static void init()
    {
        // The download saves trans.xlsx.bytes; Resources.Load drops the final extension, so this
        // path loads that file as a TextAsset.
        TextAsset myFile = Resources.Load<TextAsset>("Localisation/trans.xlsx");
        if ( !myFile ) {
            Debug.Log("Translation file could not be loaded");
            return;
        }

        WorkBook workbook = new WorkBook(myFile.bytes);
        numLanguages = workbook.Count;
        availableLanguages = new List<string>();
        // English is listed first because it needs no sheet; each sheet name is appended after it.
        availableLanguages.Add(EN);

        availableDictionaries = new Dictionary<string, Dictionary<string, Trans>>();

        for (int i = 0; i < numLanguages; i++)
        {
            WorkSheet worksheet1 = workbook[i];
            string newlang = worksheet1.Name;

            availableLanguages.Add(newlang);

            int numRows = worksheet1.Count;

            Dictionary<string, Trans> newDict = new Dictionary<string, Trans>();

            // Row 0 is skipped as a header row; column 0 holds the English key and column 1 the
            // translation. Dictionary.Add throws if a sheet repeats a key.
            for (int j = 1; j < numRows; j++)
            {
                Row row1 = worksheet1[j];
                Cell cell1 = row1[0];
                Cell cell2 = row1[1];

                Trans t = new Trans((string)cell1, (string)cell2);
                newDict.Add((string)cell1, t);
            }

            availableDictionaries.Add(newlang, newDict);
        }
    }

    /// <summary>
    /// newLang must be a loaded sheet name, because the dictionary indexer throws
    /// KeyNotFoundException for any other key.
    /// </summary>
    public static void SetLang(string newLang)
    {
        lang = newLang;

        dict = availableDictionaries[lang];
    }

    public static string translate(string enStr)
    {
        if (lang == EN) return enStr;

        // A key with no entry returns an empty string, not the English text.
        return dict.ContainsKey(enStr) ? dict[enStr].langStr : "";
    }

    public static IEnumerator LoadFromGoogleDocs()
    {
        UnityWebRequest uwr = new UnityWebRequest(WEB_URL, UnityWebRequest.kHttpVerbGET);
        string path = System.IO.Path.Combine(Application.dataPath, "Resources", "Localisation", "trans.xlsx.bytes");
        uwr.downloadHandler = new DownloadHandlerFile(path);
        yield return uwr.SendWebRequest();

        if (uwr.isNetworkError || uwr.isHttpError)
        {
            Debug.LogError(uwr.error);
        }
        else
        {
            Debug.Log("File successfully downloaded and saved to " + path);
            init();
        }
        uwr.Dispose();
    }

}

public class Trans
{
    public string enStr;
    public string langStr;

    public Trans(string enStr, string langStr)
    {
        this.enStr = enStr;
        this.langStr = langStr;
    }
}
