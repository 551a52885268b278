/*
 * Plays music and sound effects through one scene-wide component. Awake keeps the first instance
 * and destroys any later one. Init indexes the inspector clips by name and adds a pool of
 * AudioSource components to the same game object. Effects go to pooled sources chosen by
 * _PlaySound's buffer search, while music plays on one separate looping source. The static methods
 * forward to the instance and do nothing when there is none. Init must run before any play or stop
 * call, since every path uses the dictionary, music list and sources it creates.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AldeTra
{
    public class AudioManager : MonoBehaviour
    {
        /// <summary>
        /// Volumes are applied only when a clip starts, so changing them does not affect a source
        /// that is already playing.
        /// </summary>
        public float musicVol = 1f;
        public float fxVol = 1f;

        /// <summary>
        /// Clips are keyed by name, and any clip whose name contains "music" is also a candidate
        /// for the music source.
        /// </summary>
        public AudioClip[] soundEffects;
        /// <summary>
        /// Size of the effect pool, so it is how many effects can sound at once; Init reads it
        /// once.
        /// </summary>
        public int nBuffers;

        AudioSource[] _buffers;
        protected AudioSource _musicBuffer;
        /// <summary>
        /// Index of the pool source last chosen by _PlaySound; _StopAll resets it to 0.
        /// </summary>
        int _currentBuff;

        Dictionary<string, AudioClip> _audioClips;
        bool _initiated;

        static AudioManager _instance;

        List<AudioClip> _musics = new List<AudioClip>();

        public void Init()
        {
            _audioClips = new Dictionary<string, AudioClip>();
            for (int i = 0; i < soundEffects.Length; i++)
            {
                // A later clip with the same name replaces the earlier one in the dictionary.
                _audioClips[soundEffects[i].name] = soundEffects[i];
                if (soundEffects[i].name.Contains("music"))
                {
                    // Music clips also stay in the dictionary, so they can be played as effects by
                    // name.
                    _musics.Add(soundEffects[i]);
                }
            }

            _buffers = new AudioSource[nBuffers];
            for (int i = 0; i < nBuffers; i++)
            {
                _buffers[i] = gameObject.AddComponent<AudioSource>();
                _buffers[i].playOnAwake = false;
            }

            _musicBuffer = gameObject.AddComponent<AudioSource>();
            _musicBuffer.playOnAwake = false;
        }

        void Awake()
        {
            if (_instance)
            {
                // Destroys the whole duplicate game object at once, so a second manager and its
                // sources never take part.
                DestroyImmediate(this.gameObject);
                return;
            }
            _instance = this;
            Init();
        }

        [ContextMenu("STOP ALL")]
        protected void _StopAll()
        {
            _currentBuff = 0;
            for (int i = 0; i < _buffers.Length; i++)
            {
                // Only the effect pool is cleared; the music source keeps playing.
                _buffers[i].Stop();
                _buffers[i].clip = null;
            }
        }

        protected void _StopSound(string sound)
        {
            for (int i = 0; i < _buffers.Length; i++)
            {
                // Stops only the first playing source that holds this clip, so other copies of the
                // same sound keep playing.
                if (_buffers[i].isPlaying && _buffers[i].clip.name.Equals(sound))
                {
                    _buffers[i].Stop();
                    _buffers[i].clip = null;
                    break;
                }
            }
        }

        protected void _StopMusic()
        {
            if(_musicBuffer.isPlaying)
                _musicBuffer.Stop();
        }

        protected void _PlayMusic(bool force, string name)
        {
            AudioClip music = null;
            if (string.IsNullOrEmpty(name))
                music = _musics[Random.Range(0, _musics.Count)];
            else
            {
                for (int i = 0; i < _musics.Count; i++)
                {
                    if(_musics[i].name.Equals(name))
                    {
                        music = _musics[i];
                        break;
                    }
                }
            }

            // An unknown name leaves the current music as it is.
            if (music == null)
                return;
            // If music is playing and this call is forced or asks for a different clip, it is
            // stopped and restarted. If the same clip is playing and the call is not forced, the
            // method returns and the clip plays on without a restart. If nothing is playing, the
            // code falls through and starts the clip.
            if (_musicBuffer.isPlaying && (force || _musicBuffer.clip != music))
            {
                _musicBuffer.Stop();
            }
            else if (!force && _musicBuffer.isPlaying)
                return;

            _musicBuffer.clip = music;
            _musicBuffer.loop = true;
            _musicBuffer.Play();
            _musicBuffer.volume = musicVol;
        }

        protected void _PlaySound(string sound, bool loop = false, float delay = 0)
        {
            Log.doLog("play sound : " + sound);
            if (!_audioClips.ContainsKey(sound))
            {
                Log.doLog("No sound found : " + sound);
                return;
            }

            // Search empty buffer ( not has clip in it. )
            _currentBuff = -1;
            for (int i = 0; i < _buffers.Length; i++)
            {
                // A source that holds a clip but has finished or was stopped counts as free and is
                // reused.
                if (_buffers[i].clip == null || !_buffers[i].isPlaying)
                {
                    _currentBuff = i;
                    break;
                }
            }

            // Not exists empty buffer.
            // Search non-looping buffer and override it.
            if(_currentBuff < 0)
            {
                for (int i = 0; i < _buffers.Length; i++)
                {
                    // Example: three sources are all playing, source 0 loops and source 1 does
                    // not. Source 1 is chosen and its effect is cut off.
                    if(!_buffers[i].loop)
                    {
                        _currentBuff = i;
                        break;
                    }
                }
            }

            // Not exists non-looping buffer (Loop FXs plays from start to end)
            // An then just override the first buffer
            _currentBuff = Mathf.Max(_currentBuff, 0);

            _buffers[_currentBuff].clip = _audioClips[sound];
            _buffers[_currentBuff].loop = loop;
            if(delay > 0)
            {
                _buffers[_currentBuff].PlayDelayed(delay);
            }
            else
            {
                _buffers[_currentBuff].Play();
            }
            _buffers[_currentBuff].volume = fxVol;
        }

        public static void PlaySound(string sound, bool loop = false, float delay = 0)
        {
            if (_instance)
                _instance._PlaySound(sound, loop, delay);
        }

        public static void PlayMusic(bool force, string name)
        {
            if (_instance)
                _instance._PlayMusic(force, name);
        }

        public static void StopMusic()
        {
            if (_instance)
                _instance._StopMusic();
        }

        public static void StopSound(string sound)
        {
            if (_instance)
                _instance._StopSound(sound);
        }

        public static void StopAll()
        {
            if (_instance)
                _instance._StopAll();
        }

        public static float MusicVolume
        {
            // Without an instance the getters report 0 and the setters do nothing.
            get { return _instance ? _instance.musicVol : 0; }
            set { if (_instance) _instance.musicVol = value; }
        }

        public static float FXVolume
        {
            get { return _instance ? _instance.fxVol : 0; }
            set { if (_instance) _instance.fxVol = value; }
        }
    }
}
