/*
 * Counts player actions per action type and animal type, turns those counts into XP and tiered
 * achievements, and draws the achievement list as a scrollable window. Game code reports events
 * through the static OnAction, OnMoney, SetLevel, OnAnimalAccommodation and OnAnimalAdoption
 * methods. Each of these updates the shared count grid and calls CheckAchievements, which marks
 * reached steps done, recounts numNew and rebuilds the display order. Awake must run before any of
 * them, since it sets the instance and allocates the grid. Pressing a done row in Draw requests
 * focus, and OnGetFocus then pays the reward out; collected flags and the grid round-trip through
 * GetSaveData and SetSaveData.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionCounter : IScrollableWindow
{
  public ActionInfo[] actions;
  public AchievementInfo[] achievements;
  public AdoptionGold[] adoptionGold;
  public GUIStyle[] stylesBG;
  public GUIStyle styleMoney;
  public GUIStyle styleTitle;
  public AudioClip soundAchievement;

  /// <summary>
  /// Set in Awake. Every static method reaches the configured arrays and components through it, so
  /// the last ActionCounter to wake is the one they all use.
  /// </summary>
  static ActionCounter instance;

  /// <summary>
  /// Indexed [action][animal type], 39 by 7, and allocated in Awake. Most reports increment the
  /// animal's column plus the AnimalType.all column; money and level live in column 0.
  /// </summary>
  static int[][] count;
  /// <summary>
  /// Number of achievement steps that are done but not yet collected, recounted from scratch by
  /// CheckAchievements.
  /// </summary>
  public static int numNew { get; protected set; }

  /// <summary>
  /// Achievement and step index of the row last pressed in Draw, read by OnGetFocus once focus
  /// arrives.
  /// </summary>
  static int selectedAchievement;
  static int selectedIndex;

  /// <summary>
  /// Per-row layout built by OnShow, parallel to sortedAchievements.
  /// </summary>
  static Rect[] rectsAchievement;
  static Rect[] rectsTitle;
  static Rect[] rectsMoney;

  /// <summary>
  /// Display order as (achievement, step) pairs, rebuilt by CheckAchievements(true).
  /// </summary>
  static List<SortedEntry> sortedAchievements;

  void Start()
  {
    // Provisional group height with one row per achievement; OnShow recomputes it from the sorted
    // row count. Each row takes fixedHeight plus margin.bottom, after a single top margin.
    rectGroup = new Rect(0, 0, GuiScaling.scaledWidth, stylesBG[0].margin.top + (stylesBG[0].fixedHeight + stylesBG[0].margin.bottom) * achievements.Length);
    scrolling = 0;

    // Resolves localized titles and step texts once. Each step text replaces %s with that step's
    // target count, so a step with count 10 shows the _DESC string with 10 in its place.
    for (int i = 0; i < achievements.Length; i++)
    {
      achievements[i].title = LocaManager.GetString(achievements[i].loca);
      for (int c = 0; c < achievements[i].counts.Length; c++)
      {
        achievements[i].counts[c].text = LocaManager.GetString(achievements[i].loca + "_DESC").Replace("%s", achievements[i].counts[c].count.ToString());
      }
    }
    Savegame.AddClass(this);
    // Coin purchases in the store are reported back through OnBuyStoreWithCoins.
    Store.IngameStore.BuyWithCoinsCallback = OnBuyStoreWithCoins;

    for (int i = 0; i < stylesBG.Length; i++)
    {
      stylesBG[i].font = Game.GetFont(stylesBG[i].font);
    }
    styleMoney.font = Game.GetFont(styleMoney.font);
    styleTitle.font = Game.GetFont(styleTitle.font);
  }

  void Awake()
  {
    instance = this;

    count = new int[39][];
    for (int i = 0; i < 39; i++)
    {
      count[i] = new int[7];
    }
  }

  public static void Draw(float _fade)
  {
    // A list rebuilt while shown (a collected reward, an action) gets rows of its own size.
    if (rectsAchievement.Length != sortedAchievements.Count) OnShow(true);
    GUI.color = new Color(1f, 1f, 1f, _fade);

    Rect r = new Rect(instance.rectGroup);
    r.y += instance.scrolling;
    GUI.BeginGroup(r);

    // Each row takes its look from the step state: a collected step is a plain label in the third
    // style, a done step is a button with its reward shown, and any other step is a label in the
    // first style.
    for (int i = 0; i < sortedAchievements.Count; i++)
    {
      AchievementInfo a = instance.achievements[sortedAchievements[i].a];
      AchievementCount c = a.counts[sortedAchievements[i].i];
      if (c.collected)
      {
        GUI.Label(rectsAchievement[i], c.text, instance.stylesBG[2]);
      }
      else if (c.done)
      {
        // A press only records the selection and asks for focus; the reward is paid in OnGetFocus.
        // Presses are ignored while buttonLocked is set.
        if (GUI.Button(rectsAchievement[i], c.text, instance.stylesBG[1]) && !instance.buttonLocked)
        {
          selectedAchievement = sortedAchievements[i].a;
          selectedIndex = sortedAchievements[i].i;
          FocusManager.RequestFocus(instance.gameObject, FocusPriority.achievements);
        }
        GUI.Label(rectsMoney[i], c.reward.ToString(), instance.styleMoney);
      }
      else
      {
        GUI.Label(rectsAchievement[i], c.text, instance.stylesBG[0]);
      }

      GUI.Label(rectsTitle[i], a.title, instance.styleTitle);
    }
    GUI.EndGroup();
    GUI.color = Color.white;
  }

  public void OnGetFocus()
  {
    // Guarded so that focus arriving again for the same step pays nothing twice.
    if (!achievements[selectedAchievement].counts[selectedIndex].collected)
    {
      achievements[selectedAchievement].counts[selectedIndex].collected = true;
      Tutorial.OnAction(ActionType.collectAchievement, AnimalType.none);

      // Kept in step with CheckAchievements, which recounts done-but-uncollected steps from
      // scratch: before AddCoins, whose money count runs it.
      numNew--;

      Game.AddCoins(achievements[selectedAchievement].counts[selectedIndex].reward);

      Game.PlaySound(SoundType.collectAchievement);
    }
    FocusManager.ReleaseFocus(gameObject);
  }

  public static void OnAction(ActionType _action, AnimalType _type, float _factor) // _factor to be able to decrease XP and count of repeated actions
  {
    Debug.Log("Action: " + _action.ToString());

    FlurryHandler.LogEvent(_action.ToString(), "animal", _type.ToString());

    // A report with AnimalType.none counts only in the none column. Any other type also increments
    // the all column, so feeding a zebra adds one to both [giveFood][zebra] and [giveFood][all].
    count[(int)_action][(int)_type]++;
    Tutorial.OnAction(_action, _type);
    if (_type != AnimalType.none) count[(int)_action][(int)AnimalType.all]++;

    // _factor scales only the XP; the count above always grows by one.
    instance.SetXP(_action, _factor);
    CheckAchievements(true);

    // These care actions are also passed on to DayManager.
    switch (_action)
    {
      case ActionType.giveFood:
      case ActionType.giveWater:
      case ActionType.giveLitter:
      case ActionType.giveMedication:
      case ActionType.cleanBox: // special counter for minigame day
        DayManager.OnRelevantAction();
        break;
    }
  }

  public static void SetLevel(int _level)
  {
    Debug.Log("SetLevel: " + _level);
    // The level is stored rather than added, so level achievements compare against the current
    // level.
    count[(int)ActionType.level][0] = _level;
    CheckAchievements(true);
  }

  public static void OnAction(ActionType _action, AnimalType _type)
  {
    OnAction(_action, _type, 1);
  }

  public static void OnAction(ActionType _action)
  {
    OnAction(_action, AnimalType.none, 1);
  }

  void SetXP(ActionType _action, float _factor)
  {
    // Only the first ActionInfo with this type grants XP. With xp 10 and a factor of 0.5 the
    // player gets 5; an action with no entry grants nothing.
    for (int i = 0; i < actions.Length; i++)
    {
      if (actions[i].type == _action)
      {
        Progress.AddXP((int)Mathf.Round(actions[i].xp * _factor));
        break;
      }
    }
  }

  public static void OnMoney(int _value)
  {
    // Negative amounts are ignored, so spending never lowers the total and the count tracks money
    // earned.
    if (_value < 0) return;
    count[(int)ActionType.money][0] += _value;
    CheckAchievements(true);
  }

  public static void OnAnimalAccommodation(AnimalInfo _data, bool _silent)
  {
    // Silent calls still count, but they log nothing, grant no XP and skip the achievement check.
    count[(int)ActionType.accommodation][(int)_data.animalType]++;
    count[(int)ActionType.accommodation][(int)AnimalType.all]++;

    if (!_silent)
    {
      FlurryHandler.LogEvent("AnimalAccommodation", "animal", _data.animalType.ToString());
      instance.SetXP(ActionType.animalAccepted, 1);
      CheckAchievements(true);
    }
  }

  public static void OnAnimalAdoption(Animal _animal)
  {
    FlurryHandler.LogEvent("AnimalAdoption", "animal", _animal.type.ToString());

    count[(int)ActionType.adoption][(int)_animal.type]++;
    count[(int)ActionType.adoption][(int)AnimalType.all]++;

    // Only the first adoptionGold entry that matches the animal pays coins; a type with no entry
    // pays nothing.
    for (int i = 0; i < instance.adoptionGold.Length; i++)
    {
      if (instance.adoptionGold[i].animal == _animal.type)
      {
        Game.AddCoins(instance.adoptionGold[i].gold);
        break;
      }
    }

    Tutorial.OnAction(ActionType.animalAdopted, _animal.type);

    instance.SetXP(ActionType.animalAdopted, 1);
    CheckAchievements(true);
  }

  public override string GetSaveData()
  {
    // Format: one group per achievement holding a '1-' or '0-' per step, with groups joined by
    // '|'. Then comes '&' and the 39 grid rows, each of seven numbers joined by '|', with rows
    // joined by '&'. Two achievements of 2 and 3 steps give '1-0-|0-0-0-&' followed by the grid.
    string result = string.Empty;

    for (int a = 0; a < achievements.Length; a++)
    {
      for (int e = 0; e < achievements[a].counts.Length; e++)
      {
        result += achievements[a].counts[e].collected ? "1-" : "0-";

      }
      if (a + 1 < achievements.Length) result += "|";
    }
    result += "&";

    for (int i = 0; i < 39; i++)
    {
      for (int j = 0; j < 7; j++)
      {
        result += count[i][j];
        if (j + 1 < 7) result += "|";
      }
      if (i + 1 < 39) result += "&";
    }

    return result;
  }

  public override void SetSaveData(int _version, string _in)
  {
    // Version 0 or empty data keeps the defaults but still runs the check, so numNew and the
    // sorted list exist.
    if (_version == 0 || string.IsNullOrEmpty(_in))
    {
      CheckAchievements(true);
      return;
    }

    string[] strings = _in.Split('&');

    if (strings.Length > 0)
    {
      string[] a = strings[0].Split('|');
      for (int i = 0; i < a.Length; i++)
      {
        if (i < achievements.Length && !string.IsNullOrEmpty(a[i]))
        {
          // Each group ends with '-', so its last split element is empty and is skipped. Groups or
          // steps beyond the configured arrays are ignored.
          string[] e = a[i].Split('-');
          for (int f = 0; f < e.Length; f++)
          {
            if (f < achievements[i].counts.Length && !string.IsNullOrEmpty(e[f]))
            {
              achievements[i].counts[f].collected = e[f][0] == '1';
            }
          }
        }
      }

      // Each part after the first fills grid row n from part n+1, in order.
      for (int n = 0; n < strings.Length - 1; n++)
      {
        string[] s = strings[n + 1].Split('|');
        for (int j = 0; j < s.Length; j++)
        {
          count[n][j] = System.Convert.ToInt32(s[j]);
        }
      }
    }

    CheckAchievements(true);
  }

  public static void CheckAchievements(bool _sort)
  {
    // done is never cleared here, so a step stays reached even if its count later drops.
    int oldNumNew = numNew;
    numNew = 0;

    if (_sort)
    {
      sortedAchievements = new List<SortedEntry>();
    }

    for (int a = 0; a < instance.achievements.Length; a++)
    {
      for (int c = 0; c < instance.achievements[a].counts.Length; c++)
      {
        // A step is reached when the count in the achievement's action and animal cell meets the
        // step's count.
        if (!instance.achievements[a].counts[c].done && count[(int)instance.achievements[a].action][(int)instance.achievements[a].animal] >= instance.achievements[a].counts[c].count)
        {
          instance.achievements[a].counts[c].done = true;
        }

        if (instance.achievements[a].counts[c].done && !instance.achievements[a].counts[c].collected)
        {
          numNew++;
        }
      }
    }
    // The sound plays only when the number of uncollected rewards has grown.
    if (numNew > oldNumNew && numNew > 0)
    {
      instance.GetComponent<AudioSource>().PlayOneShot(instance.soundAchievement);
    }

    if (!_sort) return;
    // done and not collected at first
    for (int a = 0; a < instance.achievements.Length; a++)
    {
      for (int c = 0; c < instance.achievements[a].counts.Length; c++)
      {
        if (instance.achievements[a].counts[c].done && !instance.achievements[a].counts[c].collected)
        {
          sortedAchievements.Add(new SortedEntry(a, c));
        }
      }
    }
    //then collected last to first
    for (int a = 0; a < instance.achievements.Length; a++)
    {
      // Only the highest collected step of each achievement is listed.
      for (int c = instance.achievements[a].counts.Length - 1; c >= 0; c--)
      {
        if (instance.achievements[a].counts[c].collected)
        {
          sortedAchievements.Add(new SortedEntry(a, c));
          break;
        }
      }
    }
    //then the not even completed first to last
    for (int a = 0; a < instance.achievements.Length; a++)
    {
      // Only the first step not yet done is listed, so one achievement can add rows to more than
      // one group.
      for (int c = 0; c < instance.achievements[a].counts.Length; c++)
      {
        if (!instance.achievements[a].counts[c].done)
        {
          sortedAchievements.Add(new SortedEntry(a, c));
          break;
        }
      }
    }
  }

  public static void OnShow(bool _show)
  {
    // Scroll state is reset on both show and hide.
    instance.delta = 0f;
    instance.enabled = _show;

    if (_show)
    {
      instance.scrolling = 0f;

      CheckAchievements(true);

      // Rows are stacked downward from margin.top and centered horizontally. With scaledWidth 1000
      // and fixedWidth 800, x is 100.
      float d = instance.stylesBG[0].margin.top;
      float x = (GuiScaling.scaledWidth - instance.stylesBG[0].fixedWidth) * 0.5f;
      instance.rectGroup = new Rect(0, 0, GuiScaling.scaledWidth, instance.stylesBG[0].margin.top + (instance.stylesBG[0].fixedHeight + instance.stylesBG[0].margin.bottom) * sortedAchievements.Count);
      rectsAchievement = new Rect[sortedAchievements.Count];
      rectsMoney = new Rect[sortedAchievements.Count];
      rectsTitle = new Rect[sortedAchievements.Count];

      for (int i = 0; i < sortedAchievements.Count; i++)
      {
        rectsAchievement[i] = new Rect(x, d, instance.stylesBG[0].fixedWidth, instance.stylesBG[0].fixedHeight);
        d += instance.stylesBG[0].fixedHeight + instance.stylesBG[0].margin.bottom;
        // The money and title rectangles sit inside their row, offset by their styles' left and
        // top margins.
        rectsMoney[i] = new Rect(rectsAchievement[i].x + instance.styleMoney.margin.left, rectsAchievement[i].y + instance.styleMoney.margin.top, instance.styleMoney.fixedWidth, instance.styleMoney.fixedHeight);
        rectsTitle[i] = new Rect(rectsAchievement[i].x + instance.styleTitle.margin.left, rectsAchievement[i].y + instance.styleTitle.margin.top, instance.styleTitle.fixedWidth, instance.styleTitle.fixedHeight);
      }
    }
  }

  public static int GetNumAnimalsOverall(AnimalType _type)
  {
    // Total per type from accommodation reports, silent ones included. AnimalType.all gives the
    // sum over all types.
    return count[(int)ActionType.accommodation][(int)_type];
  }

  public void OnBuyStoreWithCoins(string _animal)
  {
    AnimalType[] types = AnimalData.GetIapAnimals(_animal);
    // Each animal type bought counts as one buyStoreWithCoins action. A null result records
    // nothing.
    if (types == null) return;
    for (int i = 0; i < types.Length; i++)
    {
      OnAction(ActionType.buyStoreWithCoins, types[i]);
    }
  }
}
