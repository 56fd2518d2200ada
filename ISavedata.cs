using UnityEngine;

/// <summary>
/// A component whose state goes into the savegame under its saveId (see Savegame.AddClass).
/// </summary>
public abstract class ISavedata : MonoBehaviour
{
  public int saveId;

  public abstract string GetSaveData();

  /// An empty _in means there is no stored data.
  public abstract void SetSaveData(int _version, string _in);
}
