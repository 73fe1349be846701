/*
 * Serializable set of gameplay and power-up tuning values, all public fields with default values,
 * so Unity's serializer can save or load them. It has no logic.
 */
using UnityEngine;

namespace vo{
[System.Serializable]
    public class ConfigVO
    {
        //Gameplay
        public float percOfItemsPerGame = 0.21f;
        public int numOfIMGGameItems =  8;
        public int numOfTextItems = 6; 
        public int numShadowItems = 6;
        public int normalScoreIncrement = 100;
        public int shadowScoreIncrement = 200;
        public int textScoreIncrement = 150;
        public int minutesPerLevel = 2;
        public int timePenaltyValue = 5;
        public int timePenaltyClickTreshold = 2;
        public int multiplierBonusDuration = 5;
        public int gameOverTimeOutSecondsBonus = 30;
        public int costOfTimeExtension = 5;
        public int timeBonusMultiplier = 8;
        public int comboBonusMultiplier = 150;
        public int points2coinsDivideBy = 1000;
        public int pointsToReachNextLevel = 10000;

        //Power Up

        public string powerUp1 = "keys";
        public string powerUp2 = "flashlight";
        public string powerUp3 = "scanner";

        public int numHints = 5;
        public int hintDiabledDuration = 10;

        public int timePowerUpAdSeconds = 30;

        public int pinballPowerUpDuration = 4;  
        public int numOfPinbals = 3;

        public int numOfKeysItems = 3;
        public int numOfKeys = 1;
        /// <summary>
        /// keysInterval and percOfItemsPerGame are the only float settings; the rest are ints,
        /// strings or one bool.
        /// </summary>
        public float keysInterval = 1.8f;

        public int speedOfScannerPowerUp = 11;
        public int numOfScannerPowerUps = 3;

        public int flashlightPowerUpDuration = 8;
        public int numOfFlashLights = 2;
        public bool enableClickingDuringFlashlight = true;

        public int xRayPowerUpDuration = 7;
        public int numOfXrays = 1;

        public int priceForPowerup = 10;
        public int nuOfPowerupsAvailableToBuy = 5;
    }
}
