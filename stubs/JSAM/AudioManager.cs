// Stand-in for JSAM's AudioManager (package not served): plays nothing, but keeps which music is
// playing, which sounds were played and the master volume.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JSAM
{
    /// <summary>
    /// Music and sounds are named by the enum members of the game's generated audio library (or by a
    /// <see cref="MusicFileObject"/>'s name, which is the same name). Playing main music replaces the
    /// main music that was playing.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        private static readonly List<string> _playingMusic = new();
        private static readonly List<string> _playedSounds = new();
        private static string _mainMusic;
        private static float _masterVolume = 1f;

        static AudioManager() => Engine.Resetting += Reset;

        /// <summary>Master volume, 0..1.</summary>
        public static float MasterVolume
        {
            get => _masterVolume;
            set => _masterVolume = Mathf.Clamp01(value);
        }

        /// <summary>Stand-in only: the main music playing now, or null.</summary>
        public static string MainMusic => _mainMusic;

        /// <summary>Stand-in only: every sound played since the start (or the last Engine.Reset), in order.</summary>
        public static IReadOnlyList<string> PlayedSounds => _playedSounds;

        public static void PlayMusic<T>(T music, bool isMainMusic = true) where T : Enum => PlayMusic(music.ToString(), isMainMusic);

        public static void PlayMusic(MusicFileObject music, bool isMainMusic = true) => PlayMusic(music.name, isMainMusic);

        public static bool IsMusicPlaying<T>(T music) where T : Enum => _playingMusic.Contains(music.ToString());

        public static bool IsMusicPlaying(MusicFileObject music) => _playingMusic.Contains(music.name);

        public static void StopMusic<T>(T music) where T : Enum => StopMusic(music.ToString());

        public static void StopMusic(MusicFileObject music) => StopMusic(music.name);

        public static void StopMusicIfPlaying<T>(T music) where T : Enum
        {
            if (IsMusicPlaying(music))
                StopMusic(music);
        }

        public static void PlaySound<T>(T sound, Transform transform = null) where T : Enum => _playedSounds.Add(sound.ToString());

        private static void PlayMusic(string music, bool isMainMusic)
        {
            if (isMainMusic)
            {
                if (_mainMusic != null)
                    _playingMusic.Remove(_mainMusic);
                _mainMusic = music;
            }
            _playingMusic.Remove(music);
            _playingMusic.Add(music);
        }

        private static void StopMusic(string music)
        {
            _playingMusic.Remove(music);
            if (_mainMusic == music)
                _mainMusic = null;
        }

        private static void Reset()
        {
            _playingMusic.Clear();
            _playedSounds.Clear();
            _mainMusic = null;
            _masterVolume = 1f;
        }
    }

    /// <summary>A music asset; its name is the library name of the music.</summary>
    [CreateAssetMenu(menuName = "JSAM/Music File Object")]
    public class MusicFileObject : ScriptableObject
    {
    }

    /// <summary>Plays its music as main music when it starts.</summary>
    public class MusicPlayer : MonoBehaviour
    {
        [SerializeField] private MusicFileObject music;
        [SerializeField] private bool playOnStart = true;
        [SerializeField] private bool stopOnDestroy;

        protected virtual void Start()
        {
            if (playOnStart)
                Play();
        }

        public void Play()
        {
            if (music != null)
                AudioManager.PlayMusic(music);
        }

        public void Stop()
        {
            if (music != null)
                AudioManager.StopMusic(music);
        }

        protected virtual void OnDestroy()
        {
            if (stopOnDestroy)
                Stop();
        }
    }
}
