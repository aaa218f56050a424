// Stand-in for the Unity engine's animation, sound and texture assets, which cannot be had here:
// clips are names, and a sound played is a name heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animation : Behaviour
    {
        readonly Queue<string> queued = new Queue<string>();
        float playedFor;

        /// <summary>
        /// How long every clip lasts.
        /// </summary>
        public float clipLength = 1f;

        /// <summary>
        /// The clip playing now.
        /// </summary>
        public string playing { get; private set; }

        public void CrossFade(string animation)
        {
            queued.Clear();
            playing = animation;
            playedFor = 0;
        }

        /// <summary>
        /// Plays the clip after those before it.
        /// </summary>
        public void CrossFadeQueued(string animation)
        {
            if (playing == null)
            {
                CrossFade(animation);
            }
            else
            {
                queued.Enqueue(animation);
            }
        }

        void Update()
        {
            playedFor += Time.deltaTime;
            if (playedFor >= clipLength && queued.Count > 0)
            {
                playing = queued.Dequeue();
                playedFor = 0;
            }
        }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// The names of the clips heard, in order.
        /// </summary>
        public static readonly List<string> heard = new List<string>();

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            heard.Add(clip.name);
        }
    }

    public class AudioClip : Object
    {
    }

    public class Texture2D : Object
    {
    }
}
