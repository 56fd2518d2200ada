// Stand-in for the engine's audio, particle and rendering assets (AudioSource, AudioClip, ParticleSystem, Renderer,
// MeshRenderer, Material, Texture, Texture2D, Sprite, Font, Projector): nothing is played or
// drawn; plain objects keep the state the scripts set and read. A particle system plays on awake (from its first
// use in the active scene), emits rate x lifetime particles while playing with emission on, stops after its
// duration unless it loops, and its last particles live one lifetime after it stopped emitting.
using System.Collections.Generic;

namespace UnityEngine
{
  public class AudioClip : Object
  {
    public AudioClip(string name)
    {
      this.name = name;
    }
  }

  public class AudioSource : Behaviour
  {
    public AudioClip clip;
    public bool loop;
    public float volume = 1f;

    public void Play() { }

    public void Stop() { }
    /// <summary>The clip PlayOneShot played last (what the speaker gave out).</summary>
    public AudioClip lastOneShot;
    public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
    public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }
  }

  public class ParticleSystem : Component, IFrameUpdate
  {
    public struct EmissionModule
    {
      internal ParticleSystem system;
      public bool enabled { get => system.emissionEnabled; set => system.emissionEnabled = value; }
      public float rateOverTime { get => system.emissionRate; set => system.emissionRate = value; }
    }

    public float duration = 1f;
    public bool loop;
    public bool playOnAwake = true;
    public float startLifetime = 1f;
    public bool emissionEnabled = true;
    public float emissionRate = 10f;

    bool begun, playing;
    float time, lastEmit = float.NegativeInfinity;
    int count;

    public EmissionModule emission => new EmissionModule { system = this };
    public bool isPlaying { get { Begin(); return playing; } }
    public int particleCount => count;
    public bool IsAlive() => isPlaying || count > 0;

    /// <summary>Play on awake: the system starts when it is first used while active in the scene.</summary>
    void Begin()
    {
      if (begun || !on) return;
      begun = true;
      playing = playOnAwake;
    }

    public void Play()
    {
      begun = true;
      playing = true;
      time = 0f;
    }

    public void Stop()
    {
      begun = true;
      playing = false;
    }

    public void FrameUpdate()
    {
      Begin();
      if (playing)
      {
        time += Time.deltaTime;
        if (!loop && time >= duration) playing = false;
      }
      if (playing && emissionEnabled && emissionRate > 0f)
      {
        count = Mathf.Max(1, (int)(emissionRate * startLifetime));
        lastEmit = Time.time;
      }
      else if (Time.time - lastEmit >= startLifetime) count = 0;
    }
  }

  public class Renderer : Component
  {
    public bool enabled = true;
    public Material sharedMaterial;
    public Material material { get => sharedMaterial; set => sharedMaterial = value; }
  }

  public class MeshRenderer : Renderer { }

  public class Material : Object
  {
    public Color color = Color.white;

    public Material(string name) { this.name = name; }
  }

  public class Texture : Object
  {
    public int width, height;
  }

  public class Texture2D : Texture
  {
    public Texture2D(int width, int height)
    {
      this.width = width;
      this.height = height;
    }
  }

  public class Sprite : Object
  {
    public Texture2D texture;

    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
      new Sprite { texture = texture, name = texture != null ? texture.name : null };
  }

  public class Font : Object
  {
    /// <summary>Every character requested so far, each once, in request order.</summary>
    public string requestedCharacters = "";

    public Font(string name) { this.name = name; }

    public void RequestCharactersInTexture(string characters, int size = 0)
    {
      foreach (char c in characters)
        if (requestedCharacters.IndexOf(c) < 0) requestedCharacters += c;
    }
  }

  public class Projector : Behaviour
  {
    public int ignoreLayers;
  }
}
