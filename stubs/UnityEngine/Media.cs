// Stand-in for the Unity engine (not Unity's code): sprites and sound. Nothing is drawn or heard;
// a clip only has a name and a length.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>
    /// A clip stops playing once its length has passed in frame time; one-shots are listed in
    /// arrOneShot for the host to show.
    /// </summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public List<AudioClip> arrOneShot = new List<AudioClip>();

        private float fTime;
        private bool bPlaying;
        private bool bPaused;

        public bool isPlaying
        {
            get { return bPlaying && !bPaused; }
        }

        /// <summary>
        /// Resumes a paused clip, otherwise plays the clip from its start.
        /// </summary>
        public void Play()
        {
            if (!bPaused)
            {
                fTime = 0;
            }
            bPaused = false;
            bPlaying = clip != null;
        }

        public void Pause()
        {
            bPaused = bPlaying;
        }

        public void PlayOneShot(AudioClip clip)
        {
            arrOneShot.Add(clip);
        }

        internal void Advance(float fDeltaTime)
        {
            if (isPlaying)
            {
                fTime += fDeltaTime;
                bPlaying = fTime < clip.length;
            }
        }
    }
}
