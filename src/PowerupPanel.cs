/*
 * Fills three power-up buttons from configuration. Awake maps six power-up types to their sprites,
 * and Start reads the three power-up names from the config and hands each button its type and
 * sprite. A name must first match one of six lowercase strings exactly, and only then is parsed
 * into the enum; any other name is logged and that button is not set up.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PowerupPanel : MonoBehaviour
{
    [SerializeField] private PowerUpButton pwr_1;
    [SerializeField] private PowerUpButton pwr_2;
    [SerializeField] private PowerUpButton pwr_3;

    [SerializeField] private Sprite time;
    [SerializeField] private Sprite keys;
    [SerializeField] private Sprite xray;
    [SerializeField] private Sprite flashlight;
    [SerializeField] private Sprite scanner;
    [SerializeField] private Sprite pinball;


    /// <summary>
    /// Filled in Awake, so it is ready before Start looks sprites up in it.
    /// </summary>
    private Dictionary<PowerUpType, Sprite> sprites_dic;

    private TimeDisplay timeDisplay;

    private void Awake()
    {
        sprites_dic = new Dictionary<PowerUpType, Sprite>();
        sprites_dic[PowerUpType.KEYS] = keys;
        sprites_dic[PowerUpType.TIME] = time;
        sprites_dic[PowerUpType.XRAY] = xray;
        sprites_dic[PowerUpType.FLASHLIGHT] = flashlight;
        sprites_dic[PowerUpType.SCANNER] = scanner;
        sprites_dic[PowerUpType.PINBALL] = pinball;        
    }

    private void Start()
    {
        Conf conf = Conf.Instance;
        vo.ConfigVO config = conf.config;
        Debug.Log("POWERUP PANEL | conf " + conf);
        Debug.Log("POWERUP PANEL | config " + config);
        assignPowerUp( pwr_1, config.powerUp1);
        assignPowerUp( pwr_2, config.powerUp2);
        assignPowerUp( pwr_3, config.powerUp3);
    }

    private void assignPowerUp(PowerUpButton pwrUp, string pwrTypeStr)
    {
        if (validPowerUpStr(pwrTypeStr) )
        {
            PowerUpType parsedPwrType;
            if (Enum.TryParse(pwrTypeStr, true, out parsedPwrType))
            {
                // The indexer throws if the parsed type has no sprite; the whitelist only admits
                // the six types mapped in Awake.
                pwrUp.setUp(parsedPwrType, sprites_dic[parsedPwrType]);
            }else
            {
                Debug.Log("COULD NOT PARSE THE TYPE");
            }
        }else
        {
            Debug.Log("NOT A VALID POWER UP TYPE: " + pwrTypeStr);
        }
    }

    /// <summary>
    /// Compares case-sensitively, so "Time" is rejected even though the parse ignores case; null
    /// returns false.
    /// </summary>
    private bool validPowerUpStr(string pwrType)
    {
        return pwrType == "time" ||
               pwrType == "keys" ||
               pwrType == "xray" ||
               pwrType == "flashlight" ||
               pwrType == "scanner" ||
               pwrType == "pinball";
    }

}
