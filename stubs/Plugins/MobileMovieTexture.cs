// Stand-in for the MobileMovieTexture plug-in (not the plug-in itself): a movie player that decodes nothing; each loop lasts LoopSeconds of game time in the player loop (Host.OnFrame).
using UnityEngine;

namespace MMT
{
    public delegate void MovieEvent(MobileMovieTexture sender);

    public class MobileMovieTexture : MonoBehaviour
    {
        // How long one loop of any movie lasts.
        public static float LoopSeconds = 1f;

        public Material[] MovieMaterial = new Material[0];
        public string Path = string.Empty;
        public int LoopCount = -1; // -1: endless
        public bool Pause { get; set; }
        public event MovieEvent onStepFinished;
        public event MovieEvent onFinished;

        private bool playing;
        private float time;
        private int loops;

        public void Play()
        {
            playing = true;
            time = 0;
            loops = 0;
            Host.OnFrame -= Tick;
            Host.OnFrame += Tick;
        }

        public void Stop()
        {
            playing = false;
            Host.OnFrame -= Tick;
        }

        private void Tick()
        {
            if (this == null || !playing) { Host.OnFrame -= Tick; return; }
            if (Pause) return;
            time += Time.deltaTime;
            if (time < LoopSeconds) return;
            time -= LoopSeconds;
            loops++;
            if (LoopCount >= 0 && loops >= System.Math.Max(1, LoopCount))
            {
                Stop();
                if (onFinished != null) onFinished(this);
            }
            else if (onStepFinished != null) onStepFinished(this);
        }
    }
}
