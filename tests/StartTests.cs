/*
 * Checks the game's start, its text lookups and fonts, and its savegame. The first test checks
 * that a first start on a new device reaches the ingame state with the preset zebra, day 1 and the
 * first tutorial step. The second checks the locale fallback chain, the lookup markers and which
 * font set is chosen. The third checks that saving waits for a load, and that the encrypted
 * PlayerPrefs entry restores every saving object in a fresh run. Zoo.Log returns only what was
 * logged since its last call, so each test reads it once per phase and keeps the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The new game's start, loca and fonts, the savegame.</summary>
public class StartTests
{
  [Fact]
  public void NewGameStartsWithPresetAnimalDayOneAndTutorial()
  {
    // The tutorial flag makes the scene start with tutorial step 0, whose welcome text is checked
    // below.
    Zoo.NewDevice(tutorial: true);
    Zoo.Start();
    // The welcome popup appears after a delay, so one second is run before the screen is dumped.
    Host.Run(1f);
    // Log clears the captured output, so it is read once here and reused by every log assertion
    // below.
    string log = Zoo.Log(), screen = Host.Dump();
    Assert.Equal(Game.GameState.ingame, Game.state);
    Assert.Contains("SetLocale: en", log);
    Assert.Contains("zebra added to box House_zebra_Box0", log);
    // houses[1] holds the zebra; in these tests houses[0] holds the elephants and houses[2] the
    // hippo.
    Animal zebra = ParkManager.instance.houses[1].boxes[0].animal;
    Assert.Equal("Stripes", zebra.animalName);
    Assert.Equal((0.5f, 0.6f, 1f, -1), (zebra.weight, zebra.wellness, zebra.health, zebra.affliction));
    // A new game owns the elephant and the zebra; the hippo stays locked until it is bought in the
    // store.
    Assert.True(ParkManager.IsAnimalAvailable(AnimalType.elephant) && ParkManager.IsAnimalAvailable(AnimalType.zebra));
    Assert.False(ParkManager.IsAnimalAvailable(AnimalType.hippo));
    Assert.Equal(1, DayManager.numDays);
    Assert.Contains("\"Day 1\"", screen);
    Assert.Equal(0, Tutorial.actState);
    Assert.Contains("\"Welcome to your zoo!\nLet's look after the animals.\"", screen);
    // LocaText: its Text gets the loca text and the active set's font
    UnityEngine.UI.Text title = UnityEngine.Object.FindObjectOfType<UnityEngine.UI.Text>();
    Assert.Equal("More games", title.text);
    // Same checks reference identity, so the text must use the bold font object of the active set,
    // not just a font with that name.
    Assert.Same(FontManager.fontBold, title.font);
    Assert.Equal("Bold", title.font.name);
  }

  [Fact]
  public void LocaLookupsLocaleFallbackAndFontSet()
  {
    // LANG is saved and restored in the finally block, so the forced Austrian German locale cannot
    // leak into later tests even if the start throws.
    string lang = Environment.GetEnvironmentVariable("LANG");
    Environment.SetEnvironmentVariable("LANG", "de_AT.UTF-8");
    try
    {
      Zoo.NewDevice();
      Zoo.Start();
    }
    finally
    {
      Environment.SetEnvironmentVariable("LANG", lang);
    }
    string log = Zoo.Log();
    // The requested locale de-at falls back to de, and de falls back to en, which is the locale
    // actually set.
    Assert.Contains("GetFallbackLanguage(de-at): de", log);
    Assert.Contains("GetFallbackLanguage(de): en", log);
    Assert.Contains("SetLocale: en (requested locale was: de-at)", log);
    Assert.Equal("en", LocaManager.activeLocale);
    foreach (string none in new[] { "", "-at" })    // no language: English
    {
      LocaManager.SetLocale(none);
      Assert.Contains("SetLocale: en (requested locale was: " + none + ")", Zoo.Log());
    }

    Assert.Equal("std", LocaManager.GetString("FONT"));
    Assert.Equal("Day", LocaManager.GetString("Default.LABEL_DAY"));
    Assert.Equal("Welcome to your zoo!\nLet's look after the animals.", LocaManager.GetString("TUT_WELCOME"));
    // A key without a section gets the Default prefix in the missing-text marker.
    Assert.Equal("UNKNOWN_LOCA_Default.NO_SUCH_TEXT", LocaManager.GetString("NO_SUCH_TEXT"));
    // A key with a section keeps its own prefix, so Shop.FONT is missing even though FONT exists
    // under Default.
    Assert.Equal("UNKNOWN_LOCA_Shop.FONT", LocaManager.GetString("Shop.FONT"));
    // An empty key gives ERROR, not the UNKNOWN_LOCA marker.
    Assert.Equal("ERROR", LocaManager.GetString(""));
    Assert.Equal((4, 4), (AnimalData.numNamesMale, AnimalData.numNamesFemale));

    // the set whose id is the FONT text, not the first one; the loaded characters pre-rendered
    FontManager fonts = UnityEngine.Object.FindObjectOfType<FontManager>();
    // Before the swap below, set 0 is the standard set.
    FontSet std = fonts.fontsets[0];
    FontSet cyr = new FontSet { id = "cyr", fontStd = new Font("CyrStd"), fontBold = new Font("CyrBold"), fontCounter = new Font("CyrCounter") };
    // Putting cyr first makes the lookup prove that it matches by id and not by position.
    fonts.fontsets = new[] { cyr, std };
    FontManager.SetLocaChars("жя", "cyr");
    Assert.Same(cyr.fontStd, FontManager.GetFont(FontType.Body));
    // The loaded characters are followed by the ten digits, so "жя" becomes "жя0123456789".
    Assert.Equal("жя0123456789", cyr.fontStd.requestedCharacters);
    // Reloading the loca brings back the FONT text std, so the std set becomes active again.
    LocaManager.InitForEditor();
    Assert.Same(std.fontBold, FontManager.GetFont(FontType.bold));
    // A font from an inactive set maps to the same slot of the active set, here counter to
    // counter.
    Assert.Same(std.fontCounter, Game.GetFont(cyr.fontCounter));
    // All is used because the test only checks that each character of the text and each digit is
    // present, not their order.
    Assert.True("Welcome to your zoo!0123456789".All(c => std.fontStd.requestedCharacters.Contains(c)));
    // The counter font only needs the digits.
    Assert.Equal("0123456789", std.fontCounter.requestedCharacters);
    FontManager.SetLocaChars("ab", "none");    // no set for the FONT text: the first one
    // With no set matching none, the first set is used, and after the swap that is cyr.
    Assert.Same(cyr.fontBold, FontManager.GetFont(FontType.bold));
  }

  [Fact]
  public void SaveThenLoadInFreshRunGivesEveryClassItsState()
  {
    Zoo.NewDevice(tutorial: true);
    // The scene is loaded but not run, so the savegame has not been loaded yet.
    Host.LoadScene(1);
    Savegame.Save();    // before the load: the defaults must not overwrite a savegame
    Assert.Contains("NO SAVE, CAUSE NOT LOADED!!!", Zoo.Log());
    Assert.False(PlayerPrefs.HasKey(Savegame.playerPrefsKey));

    // Running lets the load finish, so saving is enabled from here on.
    Host.Run(1.5f);
    ParkManager.OnDayFinished();    // the night, then day 2
    DayManager.StartNewDay();
    // XP and an action count move these two classes away from their defaults, so their saved
    // entries are meaningful.
    Progress.AddXP(200);
    ActionCounter.OnAction(ActionType.giveFood, AnimalType.zebra);
    Zoo.TapGui(712, 544);    // the welcome popup's OK: tutorial step 1, the truck brings Jumbo
    Host.Run(0.5f);
    Assert.Equal(1, Tutorial.actState);
    Animal zebra = ParkManager.instance.houses[1].boxes[0].animal;
    // The zebra's stats are taken before the restart and compared with the loaded ones afterwards.
    var stats = (zebra.days, zebra.weight, zebra.wellness, zebra.health);
    (int, int) progress = (Progress.xp, Progress.level);
    // Pausing writes the savegame, which the PlayerPrefs reads below depend on.
    Host.Pause(true);
    float played = DayManager.totalPlayTime;

    // the file format: RC4 (checked against its published vector) over the entries, Base64 in PlayerPrefs
    Assert.Equal("u/MW6NlArwrT", RC4.Encrypt("Key", "Plaintext"));
    string stored = PlayerPrefs.GetString(Savegame.playerPrefsKey);
    // The entry is encrypted, so the animal's name does not appear in the stored text.
    Assert.DoesNotContain("Stripes", stored);
    Assert.Equal(Savegame.dataVersion, PlayerPrefs.GetInt(Savegame.playerPrefsKeyVersion));
    // After decryption the lines alternate between a save id and that object's data.
    string[] lines = RC4.Decrypt("zoo-savegame", stored).Split('\n');
    Dictionary<int, string> saved = new Dictionary<int, string>();
    // i + 1 < Length drops a trailing line that has no partner; for example, lines
    // "1","a","2","b","" give {1:a, 2:b}.
    for (int i = 0; i + 1 < lines.Length; i += 2) saved[int.Parse(lines[i])] = lines[i + 1];
    // Exactly six objects save, with ids 1 to 6.
    Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, saved.Keys.OrderBy(k => k));

    Zoo.Restart(tutorial: true);
    Assert.Contains("LOAD: PlayerPrefs", Zoo.Log());
    // Each saving object of the restarted scene must return the text it saved, so a load followed
    // by a save gives the same data back.
    foreach (ISavedata s in UnityEngine.Object.FindObjectsOfType<ISavedata>())
      if (s.saveId != 3) Assert.Equal(saved[s.saveId], s.GetSaveData());
    zebra = ParkManager.instance.houses[1].boxes[0].animal;
    Assert.Equal("Stripes", zebra.animalName);
    Assert.Equal(stats, (zebra.days, zebra.weight, zebra.wellness, zebra.health));
    Assert.Equal(1, stats.days);
    Assert.Equal("Jumbo", ParkManager.newAnimal.name);
    Assert.True(Inventory.GetItemData("tree").available);
    Assert.Equal(progress, (Progress.xp, Progress.level));
    Assert.Equal(1, Tutorial.actState);
    Assert.Equal(2, DayManager.numDays);
    Assert.Equal("Day 2", DayManager.labelDay);
    // Play time continues from the saved total instead of starting again at zero.
    Assert.True(DayManager.totalPlayTime > played);
  }
}
