/*
 * Effects play on a pool of AudioSources that grows on demand: PlaySound reuses the first source
 * that is not playing and otherwise adds a new one to the shared root. EnsureRoot creates the
 * root, its music source and the pool lazily on the first play call. StopBgSound and SoundVolume
 * touch the music source only once that root exists. The music volume is kept in a field, so a
 * value set before the root exists is applied when music starts.
 */
using System.Collections.Generic;
using BlackHole;
using UnityEngine;

namespace SoulEngine
{
    /// <summary>
    /// 音效与背景音乐。声源挂在一个跨场景保留的对象上，音频从 Resources/Sound 读取。
    /// 设置里 Sound 为 0 时不播音效（PlaySound 返回 null），Music 为 0 时不放背景音乐。
    /// </summary>
    public static class SoundManager
    {
        private const string SoundPath = "Sound/";
        private const string BgMusic = "bg_music";

        private static GameObject _root;
        private static AudioSource _bgSource;
        private static List<AudioSource> _sources = new List<AudioSource>();
        private static float _bgVolume = 1f;

        public static AudioSource PlaySound(string name)
        {
            // The setting is read at each call, so turning Sound off blocks new effects but does
            // not stop ones already playing.
            if (HoleDataMgr.UserData.setting.Sound == 0)
            {
                return null;
            }
            EnsureRoot();
            AudioSource source = null;
            foreach (var item in _sources)
            {
                if (!item.isPlaying)
                {
                    source = item;
                    break;
                }
            }
            if (source == null)
            {
                source = _root.AddComponent<AudioSource>();
                _sources.Add(source);
            }
            source.clip = Resources.Load<AudioClip>(SoundPath + name);
            source.loop = false;
            source.Play();
            return source;
        }

        public static void PlayBgSound()
        {
            if (HoleDataMgr.UserData.setting.Music == 0)
            {
                return;
            }
            EnsureRoot();
            // A track that is already playing is left alone, so repeated calls do not restart it
            // from the beginning.
            if (_bgSource.isPlaying)
            {
                return;
            }
            _bgSource.clip = Resources.Load<AudioClip>(SoundPath + BgMusic);
            _bgSource.loop = true;
            _bgSource.volume = _bgVolume;
            _bgSource.Play();
        }

        public static void StopBgSound()
        {
            if (_root != null)
            {
                _bgSource.Stop();
            }
        }

        /// <summary>
        /// 背景音乐音量（游戏中略低，回到菜单恢复）。
        /// </summary>
        public static void SoundVolume(float volume)
        {
            _bgVolume = volume;
            if (_root != null)
            {
                _bgSource.volume = volume;
            }
        }

        private static void EnsureRoot()
        {
            if (_root != null)
            {
                return;
            }
            _root = new GameObject("SoundManager");
            Object.DontDestroyOnLoad(_root);
            _bgSource = _root.AddComponent<AudioSource>();
            // If the root object was destroyed, Unity's null check makes it look null above, and
            // the pooled sources went with it. The pool is therefore emptied before the new root
            // is used.
            _sources.Clear();
        }
    }
}
