// Stand-in for DarkTonic.MasterAudio.MasterAudio: the audio manager component; it plays nothing but keeps the state the code reads (buses, mute, language, playlists).
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class MasterAudio : MonoBehaviour
    {
        static MasterAudio instance;

        /// <summary>The sound buses (set up on the prefab).</summary>
        public List<GroupBus> groupBuses = new List<GroupBus>();
        /// <summary>The playlists a PlaylistController can start (set up on the prefab).</summary>
        public List<Playlist> musicPlaylists = new List<Playlist>();

        public static MasterAudio Instance => instance;
        public static SystemLanguage DynamicLanguage { get; set; } = SystemLanguage.English;

        public List<string> BusNames => groupBuses.ConvertAll(b => b.busName);

        /// <summary>Number of sounds asked for since this instance woke (nothing is heard).</summary>
        public int SoundsPlayed { get; private set; }

        /// <summary>Plays a sound of the group <paramref name="sType"/> once; false when there is no MasterAudio in the scene.</summary>
        public static bool PlaySoundAndForget(string sType, float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
        {
            if (!instance || string.IsNullOrEmpty(sType)) return false;
            instance.SoundsPlayed++;
            return true;
        }

        public static void MuteBus(string busName) => SetBusMute(busName, true);
        public static void UnmuteBus(string busName, bool stopSoloIfSoloed = true) => SetBusMute(busName, false);

        public static void MuteAllPlaylists() => SetPlaylistsMute(true);
        public static void UnmuteAllPlaylists() => SetPlaylistsMute(false);

        public static GroupBus GrabBusByName(string busName) => instance ? instance.groupBuses.Find(b => b.busName == busName) : null;

        static void SetBusMute(string busName, bool mute)
        {
            var bus = GrabBusByName(busName);
            if (bus == null) { Debug.LogWarning("MasterAudio: no bus named " + busName); return; }
            bus.isMuted = mute;
        }

        static void SetPlaylistsMute(bool mute)
        {
            foreach (var controller in PlaylistController.Instances) controller.isMuted = mute;
        }

        /// <summary>The prefab's setting: the audio manager outlives scene loads.</summary>
        public bool persistBetweenScenes = true;

        void Awake()
        {
            if (!instance) instance = this;
            if (persistBetweenScenes) DontDestroyOnLoad(gameObject);
        }

        void OnDestroy()
        {
            if (instance == this) instance = null;
        }

        [System.Serializable]
        public class Playlist
        {
            public string playlistName;
            /// <summary>The clips (audio assets; the engine stand-in has no AudioClip type yet).</summary>
            public List<UnityEngine.Object> clips = new List<UnityEngine.Object>();
        }
    }

    [System.Serializable]
    public class GroupBus
    {
        public string busName;
        public bool isMuted;
        public float volume = 1f;
    }
}
