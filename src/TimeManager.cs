using System;
using SkyVu.Common.Enums;
using UnityEngine;

/// <summary>
/// So that we don't have to keep remaking our own time function
/// manager.Instance.CurrentTime()
/// </summary>
public class TimeManager {
    public TimeManager() {}

    #region singleton
/// <summary>
/// the instance of the manager itself
/// </summary>
private static TimeManager _instance = null;
/// <summary>
/// accessor to reference the instance which can't actually be accessed
/// </summary>
public static TimeManager Instance {
    get {
        if(_instance == null) {
            // create the instance
            _instance = new TimeManager();
        }
            
        return _instance;
    }
}
    #endregion singleton

    // the realtime retrieved from the last call to SkyVu Network
    private DateTime _realtime;
    // whether the realtime field has actually been set
    private bool _realtimeWasSet = false;
    // the Unity realtime at startup that we're going to use to calculate the current time
    private float _timeSinceStartupThatRealtimeWasSet;

    public void UpdateRealtimeFromSN() {
        // The result arrives through callbacks. Until a success parses, CurrentTime keeps
        // returning the device clock, and a failure keeps any earlier server time.
        SkyVuNetworkProxy.Instance.CallService(Services.TimeStamp,
            (successString) => {
                DateTime realtime;
                if(DateTime.TryParse(successString, out realtime)) {
                    _realtime = realtime;
                    // Recorded with the parsed time so elapsed time is measured from the response.
                    // Example: server 12:00:00 stored at startup 30.0 s gives 12:01:05.5 when
                    // called at 95.5 s.
                    _timeSinceStartupThatRealtimeWasSet = Time.realtimeSinceStartup;
                    _realtimeWasSet = true;
                } else {
                    Debug.LogError("Time format from SkyVu Network could not be parsed");
                }
            },
            (failureString) => {
                Debug.LogError("Time stamp failure: "+failureString);
            }
        );
    }

    /// <summary>
    /// Device local time until a server time has been set.
    /// </summary>
    public DateTime CurrentTime() {
        if(_realtimeWasSet) {
            // calculate this call's time since the realtime was retrieved from SN
            float timeSinceRealTime = Time.realtimeSinceStartup - _timeSinceStartupThatRealtimeWasSet;
            
            // add the time since the time that was retrieved to the realtime that was retrieved to get the current realtime
            return _realtime.AddSeconds(timeSinceRealTime);
        }
        // return the current time default
        return DateTime.Now;
    }
}
