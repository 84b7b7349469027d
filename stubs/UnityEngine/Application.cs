// Stand-in for the Unity engine's Application, NetworkReachability, SystemInfo and Time.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        /// <summary>
        /// Reachable; only a test sets NotReachable.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return Environment.MachineName; }
        }
    }

    public static class Time
    {
        private static readonly Stopwatch _sinceStartup = Stopwatch.StartNew();

        public static float realtimeSinceStartup
        {
            get { return (float)_sinceStartup.Elapsed.TotalSeconds; }
        }
    }
}
