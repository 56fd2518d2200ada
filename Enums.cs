/// <summary>
/// The game's enums. AnimalType indexes arrays of 7 and ActionType the action counter's 39 rows,
/// so neither may grow.
/// </summary>

public enum AnimalType
{
  elephant, hippo, lion, rhino, zebra, all, none
}

/// Every counted or tutorial-checked player action (at most 39: ActionCounter's table).
public enum ActionType
{
  none,
  placeDeco, closePopup,
  tapAnimal, tapBabies, strokeAnimal, decoInteraction,
  enterBox, leaveBox,
  giveFood, giveWater, giveLitter, giveSnack, giveMedication, heal,
  sweepBox, cleanBox,
  accommodation, animalAccepted, closeAnimalStats,
  adoption, adoptionDenied, animalAdopted,
  inventoryTabStd, inventoryTabMed, inventoryTabDeco,
  startNewDay, clockoutAllowed, finishedDay,
  level, levelUp, money, collectAchievement, buyStoreWithCoins, tutorialDone
}

public enum ItemType
{
  food, water, litter, snack,
  sponge, injection, ointment, pill, bandage, midwifery,
  deco_food, deco_water, deco_sleep, deco_std
}

/// Item groups as reported to analytics.
public enum ItemFlurryType
{
  undef, food, water, litter, snack, medicine, deco
}

public enum PopupType
{
  none, animalStats, adoption, clockout, levelup, tutor
}

public enum SoundType
{
  btnStd, btnTab, btnClipboard, collectAchievement
}

/// Camera states; park is the overview of all houses.
public enum CamState
{
  park, box, stroke, babies, transporter
}

public enum TutorialTarget
{
  none, box, tabFood, clipboard,
  btnClockout, btnDelivery, btnRequest
}

public enum TutorialAction
{
  none,
  startFirstTransporter, startSecondTransporter,
  forceRequestTutorialAnimal1, forceRequestTutorialAnimal2,
  endTutorial
}

public enum AnimalActionType
{
  idle, ready, sleep, eat, drink, special1, special2, special3
}

public enum AnimalState
{
  undef, idle1, idle2, idle3, ready, move, moveIn,
  eat, drink, sleep, touch, feed, stroke, wrongItem
}

public enum BabiesState
{
  undef, watch
}

public enum BoxEquipmentType
{
  food, water, litter, sleep, deco, trash
}

/// Rising priority: of all focus requests in a frame the highest wins.
public enum FocusPriority
{
  none, active, higher, gui, hud, achievements
}

/// GUI.depth values; lower values are drawn on top.
public enum DrawDepth
{
  def = 0, inventory = -1, hud = -2, popup = -3
}

public enum Season
{
  standard, christmas, easter
}

public enum FontType
{
  undef, Body, bold, counter
}

public enum Direction
{
  none, up, down, left, right
}

public delegate void OnlineStateChangeDelegate(bool _online);
