// Stand-in for Dark Tonic's Master Audio: keeps the mute flags, the current playlist and the sounds playing; no audio is heard.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class PlaySoundResult
    {
        public bool SoundPlayed { get; internal set; }
    }

    public static class MasterAudio
    {
        // A sound started with a handle (the non-"AndForget" calls); it plays until stopped, as no clip ends it.
        private class PlayingSound
        {
            public string Group;
            public string Variation;
            public float Volume;
            public float? Pitch;
            public Transform Follow;
        }

        private static readonly List<PlayingSound> _playing = new List<PlayingSound>();
        private static string _currentPlaylist;

        public static bool PlaylistsMuted { get; set; }

        public static bool MixerMuted { get; set; }

        public static void StartPlaylist(string playlistName)
        {
            if (string.IsNullOrEmpty(playlistName)) return;
            _currentPlaylist = playlistName;
        }

        public static void StopPlaylist() { _currentPlaylist = null; }

        public static void StopEverything()
        {
            _currentPlaylist = null;
            _playing.Clear();
        }

        public static void StopAllOfSound(string sType)
        {
            _playing.RemoveAll(s => s.Group == sType);
        }

        // A one-shot: with no clip it is over as soon as it starts.
        public static bool PlaySoundAndForget(string sType, float volumePercentage = 1f, float? pitch = null,
            float delaySoundTime = 0f, string variationName = null)
        {
            // Any non-empty name counts as played here, even one with no sound group; Master Audio
            // returns false when the group is missing or nothing plays.
            return !string.IsNullOrEmpty(sType);
        }

        public static bool PlaySound3DAtVector3AndForget(string sType, Vector3 sourcePosition)
        {
            return !string.IsNullOrEmpty(sType);
        }

        public static bool PlaySound3DAtTransformAndForget(string sType, Transform sourceTrans)
        {
            return !string.IsNullOrEmpty(sType);
        }

        public static PlaySoundResult PlaySound3DAtTransform(string sType, Transform sourceTrans)
        {
            return Start(sType, sourceTrans, 1f, null, null);
        }

        public static PlaySoundResult PlaySound3DFollowTransform(string sType, Transform sourceTrans,
            float volumePercentage = 1f, float? pitch = null, float delaySoundTime = 0f, string variationName = null)
        {
            return Start(sType, sourceTrans, volumePercentage, pitch, variationName);
        }

        public static void ChangeVariationPitch(string sType, bool changeAllVariations, string variationName, float pitch)
        {
            foreach (PlayingSound s in _playing)
                if (s.Group == sType && (changeAllVariations || s.Variation == variationName))
                    s.Pitch = pitch;
        }

        private static PlaySoundResult Start(string sType, Transform sourceTrans, float volume, float? pitch, string variationName)
        {
            if (string.IsNullOrEmpty(sType)) return new PlaySoundResult { SoundPlayed = false };
            _playing.Add(new PlayingSound { Group = sType, Variation = variationName, Volume = volume, Pitch = pitch, Follow = sourceTrans });
            return new PlaySoundResult { SoundPlayed = true };
        }
    }
}
