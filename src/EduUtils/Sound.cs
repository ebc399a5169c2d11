/*
 * SoundManager is made on first getInstance as a hidden object and keeps a growing pool of
 * AudioSources on it. Play takes the first source that is not playing, or adds one, starts the
 * clip and records the returned AudibleSound as that source's current playing. AudibleSound.Stop
 * asks the manager through isCurrent whether its source still belongs to it, so a handle from an
 * earlier playing cannot cut off a later sound that reuses the source. reset stops everything and
 * drops the instance, so the next getInstance builds a new object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EduUtils.Sound
{
    /// <summary>A clip registered with the SoundManager.</summary>
    public class SoundClip
    {
        public readonly AudioClip clip;

        public SoundClip(AudioClip clip)
        {
            this.clip = clip;
        }
    }

    /// <summary>One playing of a SoundClip; Stop ends it if its source still plays it.</summary>
    public class AudibleSound
    {
        private readonly SoundManager manager;
        /// <summary>
        /// Null when Play had no clip to play; Stop then does nothing.
        /// </summary>
        private readonly AudioSource source;

        internal readonly SoundClip sound;

        internal AudibleSound(SoundManager manager, AudioSource source, SoundClip sound)
        {
            this.manager = manager;
            this.source = source;
            this.sound = sound;
        }

        public void Stop()
        {
            // Example: sound A plays on source S and ends, then sound B reuses S; the entry for S
            // now holds B's handle, so A.Stop() leaves B playing.
            if (manager != null && source != null && manager.isCurrent(source, this) && source.isPlaying)
            {
                source.Stop();
            }
        }
    }

    /// <summary>
    /// Plays sounds through AudioSources on a hidden object, reusing sources that are not playing.
    /// </summary>
    public class SoundManager : MonoBehaviour
    {
        private static SoundManager instance;

        private readonly List<AudioSource> sources = new List<AudioSource>();
        private readonly Dictionary<AudioSource, AudibleSound> playing = new Dictionary<AudioSource, AudibleSound>();

        /// <summary>Stops and forgets the manager, so the next getInstance starts empty.</summary>
        public static void reset()
        {
            if (instance != null)
            {
                instance.StopAll();
                Destroy(instance.gameObject);
            }
            // Cleared even though Destroy takes effect later, so getInstance right after reset
            // makes a new manager instead of returning the one being destroyed.
            instance = null;
        }

        public static SoundManager getInstance()
        {
            if (instance == null)
            {
                GameObject go = new GameObject("[SoundManager]");
                go.hideFlags = HideFlags.HideInHierarchy;
                instance = go.AddComponent<SoundManager>();
            }
            return instance;
        }

        /// <summary>The channel is not kept: every clip plays alike.</summary>
        public SoundClip addSound(AudioClip clip, string channel)
        {
            return new SoundClip(clip);
        }

        /// <summary>Plays the sound; a missing clip plays nothing.</summary>
        public AudibleSound Play(SoundClip sound)
        {
            if (sound == null || sound.clip == null)
            {
                // This handle is not recorded in playing, and IsPlaying never reports it.
                return new AudibleSound(this, null, sound);
            }
            AudioSource source = freeSource();
            source.clip = sound.clip;
            source.Play();
            AudibleSound audible = new AudibleSound(this, source, sound);
            // Replaces the entry of an earlier playing on this reused source, which is what makes
            // that older handle stale.
            playing[source] = audible;
            return audible;
        }

        public void StopAll()
        {
            // Entries in playing are kept, but the checks that read them also require isPlaying,
            // so the stopped sounds count as over.
            foreach (AudioSource source in sources)
            {
                if (source != null && source.isPlaying)
                {
                    source.Stop();
                }
            }
        }

        public bool IsPlaying(SoundClip sound)
        {
            foreach (KeyValuePair<AudioSource, AudibleSound> entry in playing)
            {
                // Clips are matched by reference, so two SoundClips made from the same AudioClip
                // are told apart.
                if (entry.Value.sound == sound && entry.Key != null && entry.Key.isPlaying)
                {
                    return true;
                }
            }
            return false;
        }

        internal bool isCurrent(AudioSource source, AudibleSound audible)
        {
            AudibleSound current;
            return playing.TryGetValue(source, out current) && current == audible;
        }

        /// <summary>
        /// Example: three sounds that overlap leave three sources; a fourth playing after they end
        /// reuses the first one in the list.
        /// </summary>
        private AudioSource freeSource()
        {
            foreach (AudioSource source in sources)
            {
                if (source != null && !source.isPlaying)
                {
                    return source;
                }
            }
            AudioSource added = gameObject.AddComponent<AudioSource>();
            sources.Add(added);
            return added;
        }
    }
}
