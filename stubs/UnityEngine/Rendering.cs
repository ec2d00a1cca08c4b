// Stand-in for the Unity engine's drawing and sound components, written from the callers in src/ and
// Unity's public API docs. Nothing is drawn and nothing is heard: they hold their values and no more.
using System;

namespace UnityEngine
{
    /// <summary>A blank placeholder image.</summary>
    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TrailRenderer : Renderer
    {
        public void Clear() { }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;

        public void PlayOneShot(AudioClip clip) { }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public class ParticleSystem : Component
    {
        [SerializeField] private float m_Duration = 1f;
        [SerializeField] private float m_StartLifetime = 1f;
        [SerializeField] private Gradient m_ColorOverLifetime;

        public MainModule main => new MainModule(this);

        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);

        public void Play() { }

        public void Clear() { }

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public float duration
            {
                get { return system.m_Duration; }
                set { system.m_Duration = value; }
            }

            public MinMaxCurve startLifetime
            {
                get { return system.m_StartLifetime; }
                // Only the constant is kept; Unity's MinMaxCurve also carries curves and a
                // two-constant range, which are dropped here.
                set { system.m_StartLifetime = value.constant; }
            }
        }

        public struct ColorOverLifetimeModule
        {
            readonly ParticleSystem system;

            internal ColorOverLifetimeModule(ParticleSystem system) { this.system = system; }

            public MinMaxGradient color
            {
                get { return system.m_ColorOverLifetime; }
                set { system.m_ColorOverLifetime = value.gradient; }
            }
        }

        public struct MinMaxCurve
        {
            public float constant;

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve { constant = constant };
        }

        public struct MinMaxGradient
        {
            public Gradient gradient;

            public static implicit operator MinMaxGradient(Gradient gradient) => new MinMaxGradient { gradient = gradient };
        }
    }
}
