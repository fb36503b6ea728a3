/*
 * Stores player options in one file: the chosen language text, sound and music volumes, and flags
 * for battery saving, notifications and shadows. Each property reads or writes its stored value
 * directly, with no default, range check or change event, so callers decide what an unset or
 * out-of-range value means.
 */
using UnityEngine;

public class GameOptionsData
{
    private const string fileName = "GameOptionsData.bytes";

    private StringPersistentData chosenLanguage = new StringPersistentData(fileName, "Language");
    private FloatPersistentData sfxVolume = new FloatPersistentData(fileName, "SfxVolume");
    private FloatPersistentData musicVolume = new FloatPersistentData(fileName, "MusicVolume");
    private BoolPersistentData canSaveBattery = new BoolPersistentData(fileName, "Battery");
    private BoolPersistentData canNotify = new BoolPersistentData(fileName, "Notification");
    private BoolPersistentData canShowShadows = new BoolPersistentData(fileName, "canShowShadows");

    public GameOptionsData()
    {

    }

    public string ChosenLanguage
    {
        get { return chosenLanguage.PersistentData; }
        set { chosenLanguage.PersistentData = value; }
    }

    /// <summary>
    /// Volumes are stored as given; nothing here limits them to a range such as 0 to 1.
    /// </summary>
    public float SfxVolume
    {
        get { return sfxVolume.PersistentData;}
        set { sfxVolume.PersistentData = value; }
    }
    
    public float MusicVolume
    {
        get { return musicVolume.PersistentData; }
        set { musicVolume.PersistentData = value; }
    }

    public bool CanSaveBattery
    {
        get { return canSaveBattery.PersistentData; }
        set { canSaveBattery.PersistentData = value; }
    }
    public bool CanNotify
    {
        get { return canNotify.PersistentData; }
        set { canNotify.PersistentData = value; }
    }
    public bool CanShowShadows
    {
        get { return canShowShadows.PersistentData; }
        set { canShowShadows.PersistentData = value; }
    }
}
