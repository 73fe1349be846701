/*
 * Reports connectivity through a callback. If the platform's reachability check says the network
 * is reachable, it answers true at once. Otherwise it sends a ping and polls it every quarter
 * second until a reply, a failure or a two-second timeout decides the result.
 */
using UnityEngine;
using DG.Tweening;

public class InternetCheck
{

    public System.Action<bool> onConnectionCheck;

    private const string pingAddress = "8.8.8.8"; // Google Public DNS server 
    private const float waitingTime = 2.0f;

    private Ping ping;
    private float pingStartTime;

    public InternetCheck(System.Action<bool> onCheck){
        if (Application.internetReachability != NetworkReachability.NotReachable) {
            onCheck(true);
        } else {
    	    onConnectionCheck= onCheck;
	        ping = new Ping(pingAddress);
	        pingStartTime = Time.realtimeSinceStartup;
	        checkConnection();
	    }
    }

    private void checkConnection()
    {
        if (ping != null)
        {
            bool stopCheck = true;
            if (ping.isDone)
            {
                // A finished ping with a negative time means no reply, which counts as offline.
                if (ping.time >= 0)
                {
                    onConnectionCheck(true);
                }
                else
                {
                    onConnectionCheck(false);
                }
            }
            else
            {
                if (Time.realtimeSinceStartup - pingStartTime < waitingTime)
                {
                    stopCheck = false;
                }
                else
                {
                    onConnectionCheck(false);
                }
            }

            // A reported result releases the ping, so the next poll finds none and stops.
            if (stopCheck)
            {
                ping.DestroyPing();
                ping = null;
            }
            // The DOTween delayed call has ignoreTimeScale set to true, so polling keeps running
            // while the game's time scale is zero.
            DOVirtual.DelayedCall(0.25f, checkConnection, true);
        }
    }
}
