using UnityEngine;

/// <summary>
/// Root script of the zoo scene: starts the game in its first Update, once every Awake and Start
/// has run (so every ISavedata is registered), and offers sounds, coins, fonts, particles and
/// screen positions to the other scripts.
/// </summary>
public class Game : MonoBehaviour
{
  public enum GameState
  {
    loading,
    ingame
  }

  public static GameState state;

  public AudioClip[] sounds;                ///< indexed by (int)SoundType
  public GameObject[] particleEffects;      ///< prefabs found by name
  public FlyingMoney flyingMoney;
  public CrossPromoWrapper crossPromo;
  public string debugBox;                   ///< name of the box whose animal logs debug lines

  static Game instance;
  AudioSource audioSource;

  void Awake()
  {
    instance = this;
    state = GameState.loading;
    audioSource = GetComponent<AudioSource>();
  }

  void Start()
  {
    SeasonManager.UpdateDate();
  }

  void Update()
  {
    if (state != GameState.loading)
    {
      return;
    }

    // ingame first: the tutorial applies its step only in ingame
    state = GameState.ingame;
    Savegame.StartGame();
    DecoShop.UpdateNew();       // decos of the loaded level
    crossPromo.Init();
  }

  /// The app going to the background is when the game keeps its state; not while the clock-out
  /// popup is up, as FinishDay saved the day before its night.
  void OnApplicationPause(bool _pause)
  {
    if (_pause && !HUD.IsPopupActive(PopupType.clockout))
    {
      Savegame.Save();
    }
  }

  public static void PlaySound(SoundType _type)
  {
    if ((int)_type < instance.sounds.Length)
    {
      PlaySound(instance.sounds[(int)_type]);
    }
  }

  public static void PlaySound(AudioClip _clip)
  {
    if (_clip != null)
    {
      instance.audioSource.PlayOneShot(_clip);
    }
  }

  public static void AddCoins(int _value)
  {
    Store.IngameStore.AddCoins(_value);
    ActionCounter.OnMoney(_value);
    if (_value > 0)
    {
      instance.flyingMoney.Show(_value);
    }
  }

  /// The active font set's font of the same role as _font (bold, counter or standard).
  public static Font GetFont(Font _font)
  {
    if (_font != null)
    {
      foreach (FontSet set in FindObjectOfType<FontManager>().fontsets)
      {
        if (set.fontBold == _font)
        {
          return FontManager.fontBold;
        }
        if (set.fontCounter == _font)
        {
          return FontManager.fontCounter;
        }
      }
    }
    return FontManager.fontStd;
  }

  /// Instantiates the particle prefab of that name at its own position.
  public static void InstantiateParticleEffect(string _name)
  {
    foreach (GameObject prefab in instance.particleEffects)
    {
      if (prefab.name == _name)
      {
        Instantiate(prefab, prefab.transform.position, prefab.transform.rotation);
        return;
      }
    }
  }

  public static void EnableParticleEmission(ParticleSystem _system, bool _enable)
  {
    if (_system != null)
    {
      ParticleSystem.EmissionModule emission = _system.emission;
      emission.enabled = _enable;
    }
  }

  public static void SetParticleEmissionRate(ParticleSystem _system, float _rate)
  {
    if (_system != null)
    {
      ParticleSystem.EmissionModule emission = _system.emission;
      emission.rateOverTime = _rate;
    }
  }

  public static bool IsDebugBox(AnimalBox _box)
  {
    return _box != null && _box.name == instance.debugBox;
  }

  /// GUI pixels, y down.
  public static Vector2 WorldToScreenPoint(Vector3 _pos)
  {
    Vector3 pos = Camera.main.WorldToScreenPoint(_pos);
    return new Vector2(pos.x, Screen.height - pos.y);
  }

  public static Vector2 WorldToScaledScreenPoint(Vector3 _pos)
  {
    return WorldToScreenPoint(_pos) / GuiScaling.factor;
  }
}
