/*
 * Forwards analytics to the FlurryAndroid session and event-log calls, and ends the session when
 * the app quits or pauses; callers start the session through the static StartSession.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlurryHandler : MonoBehaviour
{
    void OnApplicationQuit()
    {
        FlurryAndroid.onEndSession();
    }
    
    /// <summary>
    /// Ends the session each time this callback runs; nothing here starts a new one afterwards.
    /// </summary>
    void OnApplicationPause ()
    {
        FlurryAndroid.onEndSession();
    }
    
    public static void StartSession()
    {
        FlurryAndroid.onStartSession("YOUR_FLURRY_API_KEY", false, false);
    }
    
    public static void TrackEvent(string eventName, Dictionary<string, object> parameters, bool isTimed)
    {
        Dictionary<string, string> tempDictionary = new Dictionary<string, string>();
        // Values are converted with ToString, so an int 3 is logged as "3"; a null value throws
        // before anything is logged.
        foreach(KeyValuePair<string, object> kvp in parameters)
        {
            tempDictionary.Add(kvp.Key, kvp.Value.ToString());
        }
        FlurryAndroid.logEvent(eventName, tempDictionary, isTimed);
    }
    
    public static void TrackEvent(string eventName, Dictionary<string, string> parameters, bool isTimed)
    {
        FlurryAndroid.logEvent(eventName, parameters, isTimed);
    }
    
    public static void TrackEvent(string eventName)
    {
        FlurryAndroid.logEvent(eventName);
    }

    public static void TrackEvent(string eventName, string argName, string argValue, bool isTimed)
    {
        Dictionary<string, string> tempDictionary = new Dictionary<string, string>();
        // A single argument pair is sent as a one-entry dictionary.
        tempDictionary.Add(argName, argValue);
        FlurryAndroid.logEvent(eventName, tempDictionary, isTimed);
    }
}
