// Stand-in for DarkTonic.MasterAudio.PlaylistController: a music player component; it keeps which playlist and clip are on, its volume, fades and mute.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class PlaylistController : MonoBehaviour
    {
        static readonly List<PlaylistController> instances = new List<PlaylistController>();

        public string startPlaylistName;
        public float _playlistVolume = 1f;
        public bool isMuted;

        float fadeFrom, fadeTo, fadeTime, fadeElapsed;
        bool fading;
        Action fadeDone;

        /// <summary>The controllers alive in the scenes.</summary>
        public static List<PlaylistController> Instances
        {
            get { instances.RemoveAll(c => !c); return instances; }
        }

        public string ControllerName => name;

        public float PlaylistVolume
        {
            get => _playlistVolume;
            set { _playlistVolume = Mathf.Clamp01(value); fading = false; }
        }

        public MasterAudio.Playlist CurrentPlaylist { get; private set; }

        /// <summary>The clip on now; null when no playlist is playing.</summary>
        public UnityEngine.Object CurrentPlaylistClip { get; private set; }

        /// <summary>Starts the named playlist of MasterAudio from its first clip.</summary>
        public void StartPlaylist(string playlistName)
        {
            var list = MasterAudio.Instance ? MasterAudio.Instance.musicPlaylists.Find(p => p.playlistName == playlistName) : null;
            if (list == null) { Debug.LogError("PlaylistController: no playlist named " + playlistName); return; }
            CurrentPlaylist = list;
            CurrentPlaylistClip = list.clips.Count > 0 ? list.clips[0] : null;
        }

        public void StopPlaylist(bool stopImmediate = false)
        {
            CurrentPlaylist = null;
            CurrentPlaylistClip = null;
            fading = false;
        }

        /// <summary>Moves the volume to <paramref name="targetVolume"/> over <paramref name="fadeTime"/> seconds, then calls <paramref name="callback"/>.</summary>
        public void FadeToVolume(float targetVolume, float fadeTime, Action callback = null)
        {
            fadeFrom = _playlistVolume;
            fadeTo = Mathf.Clamp01(targetVolume);
            this.fadeTime = fadeTime;
            fadeElapsed = 0f;
            fadeDone = callback;
            fading = true;
            if (fadeTime <= 0f) Fade(0f);
        }

        void Update()
        {
            if (fading) Fade(Time.deltaTime);
        }

        void Fade(float dt)
        {
            fadeElapsed += dt;
            float t = fadeTime > 0f ? Mathf.Clamp01(fadeElapsed / fadeTime) : 1f;
            _playlistVolume = fadeFrom + (fadeTo - fadeFrom) * t;
            if (t < 1f) return;
            fading = false;
            var done = fadeDone;
            fadeDone = null;
            done?.Invoke();
        }

        void Awake()
        {
            if (!instances.Contains(this)) instances.Add(this);
        }

        void OnDestroy() => instances.Remove(this);
    }
}
