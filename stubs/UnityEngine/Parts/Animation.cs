// Stand-in for Unity's Animator and ParticleSystem: they keep the values and states they are given; nothing is animated or emitted.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1f;
        // The parameters set true; a list, so that a clone gets its own copy.
        readonly List<string> trueBools = new List<string>();

        // No state machine runs, so there is nothing to switch.
        public void Play(string stateName) { }

        public void SetBool(string name, bool value)
        {
            trueBools.Remove(name);
            if (value)
                trueBools.Add(name);
        }

    }

    // Play, Pause and Stop set the state that isPlaying and isStopped report.
    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public float emissionRate = 10f;
        public Color startColor = Color.white;
        public float startSize = 1f;
        public float startSpeed = 5f;
        public float startRotation;
        public float duration = 5f;
        public bool loop = true;
        public float playbackSpeed = 1f;
        public float time;
        bool playing;
        bool paused;

        public bool isPlaying { get { return playing; } }
        public bool isStopped { get { return !playing && !paused; } }

        // Play, Stop and Pause reach the systems on the descendants too, as Unity's do by default.
        public void Play() { Play(true); }

        void Play(bool withChildren)
        {
            playing = true;
            paused = false;
            if (withChildren)
                foreach (ParticleSystem child in Children())
                    child.Play(false);
        }

        public void Stop() { Stop(true); }

        void Stop(bool withChildren)
        {
            playing = false;
            paused = false;
            if (withChildren)
                foreach (ParticleSystem child in Children())
                    child.Stop(false);
        }

        public void Pause() { Pause(true); }

        void Pause(bool withChildren)
        {
            if (playing)
                paused = true;
            playing = false;
            if (withChildren)
                foreach (ParticleSystem child in Children())
                    child.Pause(false);
        }

        // Moves the system's clock to t (from 0 if restart); it is left paused, as Unity leaves it.
        public void Simulate(float t, bool withChildren, bool restart)
        {
            time = restart ? t : time + t;
            playing = false;
            paused = true;
            if (withChildren)
                foreach (ParticleSystem child in Children())
                    child.Simulate(t, false, restart);
        }

        // The particle systems on this object's descendants.
        List<ParticleSystem> Children()
        {
            List<ParticleSystem> result = new List<ParticleSystem>();
            foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
                if (system != this)
                    result.Add(system);
            return result;
        }
    }
}
