using System;
using UnityEngine;

/// XP granted for an action.
[Serializable]
public class ActionInfo
{
  public ActionType type;
  public int xp;
}

/// An achievement counts one action for one animal type (or all) in several steps.
[Serializable]
public class AchievementInfo
{
  public string loca;
  public ActionType action;
  public AnimalType animal;
  public AchievementCount[] counts;
  [HideInInspector]
  public string title;
}

/// One step of an achievement: the count to reach and the coins it pays.
[Serializable]
public class AchievementCount
{
  public int count;
  public int reward;
  [HideInInspector]
  public string text;
  [HideInInspector]
  public bool done;
  [HideInInspector]
  public bool collected;
}

/// Coins paid for adopting an animal of a type.
[Serializable]
public class AdoptionGold
{
  public AnimalType animal;
  public int gold;
}

/// An entry of the sorted achievement list: achievement a, step i.
public class SortedEntry
{
  public int a;
  public int i;

  public SortedEntry(int _a, int _i)
  {
    a = _a;
    i = _i;
  }
}
