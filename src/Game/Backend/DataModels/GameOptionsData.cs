using System;

namespace Game.Backend.DataModels
{
    /// <summary>
    /// Options of any User.
    /// </summary>
    [Serializable]
    public class GameOptionsData
    {
        /// <summary> Gets or sets the SFX volume. </summary>
        public float SfxVolume;

        /// <summary> Gets or sets the music volume. </summary>
        public float MusicVolume;

        /// <summary> Returns if battery  saver is on. </summary>
        public bool CanSaveBattery;

        /// <summary> Returns if notify is on. </summary>
        public bool CanNotify;

        /// <summary> Returns if shadows is on. </summary>
        public bool CanShowShadows;

        /// <summary> Returns user language. </summary>
        public string ChosenLanguage = string.Empty;
    }
}
