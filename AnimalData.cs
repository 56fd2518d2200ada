using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class AdoptionPic
{
  public string id;
  public Texture2D iconN;
  public Texture2D iconH;
}


[Serializable]
public class IapAnimal
{
  public string id;
  public AnimalType[] animalTypes;
}


[Serializable]
public class AdoptionRequest
{
  public string locaID; //loca id of text
  public AnimalType animalType;
  public bool pregnant;
  public bool male = true; //usable for male animals
  public bool female = true; //usable for female animals
}


[Serializable]
public class AnimalInfo
{
  public AnimalType animalType; //BIG
  public int days; //age of the animal in days
  public int variation; //A,B,C,D,E (value 0,1,2,3,4)
  public string name; //BIG, used id to get name loca id 
  public float weight; //BIG
  public float wellness; //BIG
  public float health; //BIG
  public int affliction; //BIG -1 none
  public GameObject prefab; //optional, BIG, prefab reference for ai starting animals
  public int numSnacks;
  public int numMedication; //number of medication units
  public int deliveryVar; //number of near birth affliction - used by transporter and contact page
  public int sex; //sex of the animal when there should no the random sex be taken (e.g. newly spawned AI animals) 0 = XY -1 = 50/50 1 = XX
  [HideInInspector] public Animal instance; //draft, only visible in animal transport draft
  [HideInInspector] public bool ready;
}


[Serializable]
public class AfflictionInfo
{
  public string locaID;
  public Texture2D icon;
  public AnimalType[] animals = { AnimalType.all }; //specify the animal type this affliction can be used from
  public float healthStartMin; //minimum start health
  public float healthStartMax; //maximum start health
  public ItemType medicationItem; //item that cures that affliction
  public bool male = true; //udable for male animals
  public bool female = true; //usable for female animals

  public float GetRandomHealth()
  {
    return UnityEngine.Random.Range(healthStartMin, healthStartMax);
  }
}


/// <summary>
/// Scene singleton; the static accessors read instance, so they need Awake to have run first.
/// </summary>
public class AnimalData : MonoBehaviour
{
  public AfflictionInfo[] afflictions;
  public Texture2D IconNoAffliction;
  public static int numNamesMale { get; protected set; }
  public static int numNamesFemale { get; protected set; }
  public GameObject[] elephants, hippos, lions, rhinos, zebras;

  public AdoptionRequest[] adoptionTexts;
  public AdoptionPic[] adoptionPics;
  public Texture2D[] transporterPics;
  public AnimalInfo[] specialAnimals;
  public AnimalType[] freeAnimalTypes;
  public IapAnimal[] iapAnimalTypes;
  public static AnimalData instance;


  private void Awake()
  {
    instance = this;
    enabled = false;

    numNamesMale = 0;
    // Counts name keys from 1 up to the first gap, at most 9999: NAME_MALE_1 to _3 present and _4
    // missing gives 3.
    for (int i = 0; i < 9999; i++)
    {
      string loca = "NAME_MALE_" + (i + 1).ToString();
      if (LocaManager.Exists(loca)) { numNamesMale++; }
      else { break; }
    }

    numNamesFemale = 0;
    for (int i = 0; i < 9999; i++)
    {
      string loca = "NAME_FEMALE_" + (i + 1).ToString();
      if (LocaManager.Exists(loca)) { numNamesFemale++; }
      else { break; }
    }
  }


  public static bool IsRightMedication(int _affliction, ItemType _item)
  {
    // Out-of-range indices, negative ones included, never match.
    if (_affliction < instance.afflictions.Length && _affliction >= 0) { return instance.afflictions[_affliction].medicationItem == _item; }
    return false;
  }


  public static GameObject[] GetVariations(AnimalType _animal)
  {
    switch (_animal)
    {
      case AnimalType.elephant: return instance.elephants;
      case AnimalType.hippo: return instance.hippos;
      case AnimalType.lion: return instance.lions;
      case AnimalType.rhino: return instance.rhinos;
      case AnimalType.zebra: return instance.zebras;
      // Types without a prefab array, all included, return null.
      default: return null;
    }
  }


  /// <summary>
  /// _sex 0 keeps male texts, 1 female ones, other values skip the sex filter; at least one text
  /// must match or indexing the empty list throws.
  /// </summary>
  public static int GetAdoptionID(AnimalType _type, int _sex, bool _pregnant)
  {
    List<int> ids = new List<int>();
    for (int i = 0; i < instance.adoptionTexts.Length; i++)
    {
      if (_pregnant != instance.adoptionTexts[i].pregnant) { continue; }
      if (_sex == 0 && !instance.adoptionTexts[i].male) { continue; }
      if (_sex == 1 && !instance.adoptionTexts[i].female) { continue; }
      if (instance.adoptionTexts[i].animalType == AnimalType.all || instance.adoptionTexts[i].animalType == _type) { ids.Add(i); }
    }

    // Integer Range excludes the max, so each match is equally likely: with 3 matches it picks
    // ids[0] to ids[2].
    return ids[UnityEngine.Random.Range(0, ids.Count)];
  }


  public static int GetAffliction(AnimalType _animal, int _sex)
  {
    List<int> ids = new List<int>();
    for (int i = 0; i < instance.afflictions.Length; i++)
    {
      if (_sex == 0 && !instance.afflictions[i].male) { continue; }
      if (_sex == 1 && !instance.afflictions[i].female) { continue; }

      for (int u = 0; u < instance.afflictions[i].animals.Length; u++)
      {
        // A requested type of all accepts every affliction that has any entry.
        if (_animal == AnimalType.all || instance.afflictions[i].animals[u] == _animal || instance.afflictions[i].animals[u] == AnimalType.all)
        {
          ids.Add(i); break;
        }
      }
    }

    return ids[UnityEngine.Random.Range(0, ids.Count)];
  }


  public static string GetAdoptionText(int _index)
  {
    return LocaManager.GetString(instance.adoptionTexts[_index].locaID);
  }


  public static AnimalType[] GetIapAnimals(string _id)
  {
    for (int i = 0; i < instance.iapAnimalTypes.Length; i++)
    {
      if (String.Equals(instance.iapAnimalTypes[i].id, _id)) { return instance.iapAnimalTypes[i].animalTypes; }
    }
    return null;
  }


  public static string GetIapId(AnimalType _animal)
  {
    for (int i = 0; i < instance.iapAnimalTypes.Length; i++)
    {
      for (int u = 0; u < instance.iapAnimalTypes[i].animalTypes.Length; u++)
      {
        if (instance.iapAnimalTypes[i].animalTypes[u] == _animal) { return instance.iapAnimalTypes[i].id; }
      }
    }

    // Empty when no purchase group contains the type.
    return string.Empty;
  }


  public static bool IsAfflictionPregnancy(int _affliction)
  {
    return _affliction == 5 || _affliction == -6;
  }
}
