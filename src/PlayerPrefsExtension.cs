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
        float @float = PlayerPrefs.GetFloat(key + "_alpha", -1f);
        if (@float == -1f)
        {
            return defaultValue;
        }
        float float2 = PlayerPrefs.GetFloat(key + "_red", 0f);
        float float3 = PlayerPrefs.GetFloat(key + "_green", 0f);
        float float4 = PlayerPrefs.GetFloat(key + "_blue", 0f);
        return new Color(float2, float3, float4, @float);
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
