using UnityEngine;

using SkyVu.Common.Enums;

namespace SkyVuEngine.Core
{
    /// <summary>
    /// Base of the game's manager: the one instance, and what identifies the device and the game
    /// to the service.
    /// </summary>
    public class GameManager : MonoBehaviour
    {
        protected static GameManager _instance;

        public string DeviceSerial { get; set; }

        public Games Game { get; set; }

        public string GameVersion { get; set; }
    }
}
