/*
 * Static helpers for arrays, enumerables of GameObjects and components, and the PowerUpType enum.
 * They cover a random array pick drawn from one shared generator, loops that activate, enable or
 * destroy many items at once, and a lowercase string for each power-up type.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;
using ICSharpCode.SharpZipLib.Zip;
using Sirenix.OdinInspector;
using Newtonsoft.Json;
using DanielLochner.Assets.SimpleZoom;
using ArabicSupport;
using UnityEngine.Networking;

/// <summary>
/// Extension
/// </summary>
public static class Extensions
{
    /// <summary>
    /// A single generator, created once and shared by every RandomElement call.
    /// </summary>
    private static System.Random Rand = new System.Random();

    /// <summary>
    /// Get a random element from an array
    /// </summary>
    public static T RandomElement<T>(this T[] items)
    {
        // Next's upper bound is exclusive, so a 3-element array gives index 0, 1 or 2. An empty
        // array gives index 0, and the access throws IndexOutOfRangeException.
        return items[Rand.Next(0, items.Length)];
    }

    /// <summary>
    /// Active/deactive a list of gameobjects
    /// </summary>
    public static void AllSetActive(this IEnumerable<GameObject> array, bool active)
    {
        foreach (var item in array)
            item.SetActive(active);
    }

    /// <summary>
    /// Active/deactive a list of components
    /// </summary>
    public static void AllSetActive<T>(this IEnumerable<T> array, bool active) where T : Behaviour
    {
        // Toggles each component's whole GameObject, not just the component; AllSetEnabled below
        // changes only the component.
        foreach (var item in array)
            item.gameObject.SetActive(active);
    }

    /// <summary>
    /// Enable/disable a list of behaviours
    /// </summary>
    public static void AllSetEnabled<T>(this IEnumerable<T> array, bool active) where T : Behaviour
    {
        foreach (var item in array)
            item.enabled = active;
    }

    /// <summary>
    /// Destroy a list of unity.object
    /// </summary>
    public static void AllDestroy<T>(this IEnumerable<T> array) where T : UnityEngine.Object
    {
        // Object.Destroy takes effect at the end of the frame, so the items still exist right
        // after this loop.
        foreach (var item in array)
            UnityEngine.Object.Destroy(item);
    }

    /// <summary>
    /// Any value not listed falls to the default and yields "ERROR".
    /// </summary>
    public static string ToLowerName(this PowerUpType type){
		switch(type){
			case PowerUpType.HINT:
				return "hint";
			case PowerUpType.TIME:
				return "time";
			case PowerUpType.KEYS:
				return "keys";
			case PowerUpType.XRAY:
				return "xray";
			case PowerUpType.FLASHLIGHT:
				return "flashlight";
			case PowerUpType.SCANNER:
				return "scanner";
			case PowerUpType.PINBALL:
				return "pinball";
			default:
				return "ERROR";
		}
	}
}
