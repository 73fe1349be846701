/*
 * Loads the game's tuning config once at startup and keeps it in a singleton that survives scene
 * loads. initSettings picks the config mode from PlayerPrefs, then an internet check decides the
 * path: online, it fetches every variant from the remote database, chooses the one for the mode
 * and caches it to a JSON file; offline or on a failed request, it reads that file or falls back
 * to a default ConfigVO. Both paths set configLoaded and fire onConfigLoaded once a config is in
 * place, and saveDefaultConfigToFirebase seeds the database with default variants.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Proyecto26;
using System.IO; // STREAM WRITER AND READER
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DG.Tweening;

public class Conf : MonoBehaviour
{
    public static Conf Instance { get; private set; }
    [SerializeField] private string DB_URL = "https://config-db.example/";
    public vo.ConfigVO config;
    private int numVariants;
    private string selectedConfigMode;
    Dictionary<string, vo.ConfigVO> configs;

    public bool viaStartScene = false;
    public bool configLoaded;
    public System.Action onConfigLoaded;
    string configFile; // json file where the local config is saved
    void Awake()
    {
        // The first Conf to wake becomes Instance and starts with a default config; any later copy
        // destroys itself.
        if (Instance == null)
        {
            Instance = this;
            config = new vo.ConfigVO();
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    public void initSettings()
    {
        Debug.Log("|HOG| INIT SETTINGS CALLED");
        configLoaded = false;
        // configFile must be set here before either load path runs, since both read or write it.
        configFile = Application.persistentDataPath + Path.DirectorySeparatorChar + Consts.CONFIG_FILE_NAME;
        Debug.Log("|HOG|0 configFile " + configFile);
        if (PlayerPrefs.HasKey(Consts.CONFIG_MODE))
        {
            string savedConfigMode = PlayerPrefs.GetString(Consts.CONFIG_MODE);
            selectedConfigMode = savedConfigMode;
            Debug.Log("|HOG| 1a  savedConfigMode " + savedConfigMode);
        }
        else
        {
            selectedConfigMode = Consts.CONFIG_MODE_DEFAULT;
            Debug.Log("|HOG| 1b  setting default config mode");
        }
        new InternetCheck(OnInternetAvailabilityCheck);
    }

    private void OnInternetAvailabilityCheck(bool available)
    {
        Debug.Log("|HOG| 2  OnInternetAvailability availeble: " + available);
        if (available)
        {
            LoadConfigFromFirebase();
        }
        else
        {
            loadLocalConfig();
        }
    }

    private void loadLocalConfig()
    {
        if (File.Exists(configFile))
        {
            Debug.Log("|HOG| 3  loadLocalConfig loading from device: ");
            loadConfigFromDevice();
        }
        else
        {
            config = new vo.ConfigVO();
            Debug.Log("|HOG| 3  init default config");
        }
        configLoaded = true;
        if (onConfigLoaded != null) onConfigLoaded();
    }
    public void loadDefaultConfig()
    {
        // Keeps an existing config; only a null one is replaced by defaults.
        if (this.config != null) return;
        this.config = new vo.ConfigVO();
    }
    private void LoadConfigFromFirebase()
    {
        Debug.Log("|HOG| 4  LoadConfigFromFirebase");
        RestClient.Get(DB_URL + ".json").Then(res =>
        {
            string txt = res.Text;
            JObject jobject = JObject.Parse(txt);
            // gets length
            this.numVariants = jobject.Count;
            // With no variants, neither configLoaded nor onConfigLoaded is set on this path.
            if (this.numVariants > 0)
            {
                this.configs = new Dictionary<string, vo.ConfigVO>();
                string[] variantKeys = new string[numVariants];
                int i = 0;
                // Each top-level JSON key is one variant name mapped to its full config.
                foreach (KeyValuePair<string, JToken> entry in jobject)
                {
                    string key = entry.Key;
                    vo.ConfigVO config = entry.Value.ToObject<vo.ConfigVO>();
                    configs.Add(key, config);
                    variantKeys[i] = key;
                    i++;
                }
                if (this.selectedConfigMode == Consts.CONFIG_MODE_RANDOM)
                {
                    // Random.Range with int bounds excludes the upper one, so with 4 variants it
                    // picks index 0 to 3.
                    this.selectedConfigMode = variantKeys[UnityEngine.Random.Range(0, variantKeys.Length)];
                }
                // The lookup requires selectedConfigMode to match one of the fetched keys.
                this.config = configs[selectedConfigMode]; // set level from firebase
                // Only variants other than A are written to the device file, so offline starts
                // reuse the last non-A config saved.
                if (this.selectedConfigMode != Consts.CONFIG_MODE_A)
                {
                    JObject c = JObject.FromObject(this.config);
                    saveConfigToDevice(c.ToString());
                }
                configLoaded = true;
                if (onConfigLoaded != null) onConfigLoaded();
            }
            Debug.Log("|HOG| 4  response from Firerbase selMode " + selectedConfigMode);
        }).Catch(err =>
        {
            Debug.Log("|HOG| 4  response ERROR from Firerbase");
            // A failed request falls back to the device file or defaults, which still signals load
            // completion.
            loadLocalConfig();
        });
    }

    //save to device
    private void saveConfigToDevice(string txt)
    {
        Debug.Log("|HOG| 5  saveConfigToDevice");
        File.WriteAllText(configFile, txt);
    }


    private void loadConfigFromDevice()
    {
        Debug.Log("|HOG| 6  loadConfigFromDevice");
        string txt = File.ReadAllText(configFile);
        this.config = JObject.Parse(txt).ToObject<vo.ConfigVO>();
    }
    //save default parameters to Firebase
    public void saveDefaultConfigToFirebase(int numConfigsToCreate = 1)
    {
        // Every variant is written with the same default ConfigVO.
        vo.ConfigVO baseConf = new vo.ConfigVO();

        string[] variants = new string[]{Consts.CONFIG_MODE_A,Consts.CONFIG_MODE_B,Consts.CONFIG_MODE_C,Consts.CONFIG_MODE_D,Consts.CONFIG_MODE_E,Consts.CONFIG_MODE_F,Consts.CONFIG_MODE_G};
     
        RestClient.Put(DB_URL + "A.json", baseConf).Then(res => {
            Debug.Log("Status: " + res.StatusCode);
        }).Catch(err => {
            Debug.Log("COULD NOT CREATE CONFIGS: "+ err.Message);
        });

        // Example: numConfigsToCreate 3 writes A above, then B and C here; 0 or 1 writes only A,
        // and anything above 7 is capped at all seven.
        if(numConfigsToCreate > variants.Length ) numConfigsToCreate = variants.Length;

        for(int i = 1; i < numConfigsToCreate; i++){
            string key = variants[i] ;
            RestClient.Put(DB_URL + key + ".json", baseConf);// saving B etc.
        }
    }
}
