using UnityEngine;
// An extension to the default "PlayerPrefs" class to provide proper color saving/loading
public class PlayerPrefsExtension
{
    public PlayerPrefsExtension()
    {
    }

    public static Color GetColor(string key, Color defaultValue = default(Color))
    {
        // Alpha marks presence: -1 means the colour was never saved, so defaultValue is returned,
        // and it defaults to all channels zero.
        float alpha = PlayerPrefs.GetFloat(key + "_alpha", -1f);
        if (alpha == -1f)
        {
            return defaultValue;
        }
        float red = PlayerPrefs.GetFloat(key + "_red", 0f);
        float green = PlayerPrefs.GetFloat(key + "_green", 0f);
        float blue = PlayerPrefs.GetFloat(key + "_blue", 0f);
        return new Color(red, green, blue, alpha);
    }
    // "PlayerPrefsExtension.SetColor("VariableName", new Color(1f, 1f, 1f, 1f));" to save current player settings
    public static void SetColor(string key, Color value)
    {
        // Saves four float keys: "Hat" becomes "Hat_red", "Hat_green", "Hat_blue" and "Hat_alpha".
        PlayerPrefs.SetFloat(key + "_red", value.r);
        PlayerPrefs.SetFloat(key + "_green", value.g);
        PlayerPrefs.SetFloat(key + "_blue", value.b);
        PlayerPrefs.SetFloat(key + "_alpha", value.a);
    }
}
