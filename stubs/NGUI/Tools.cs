// Stand-in for NGUI's static helpers: NGUITools, NGUIMath and Localization (a key table read from a CSV).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = parent != null ? UnityEngine.Object.Instantiate(prefab, parent.transform) : UnityEngine.Object.Instantiate(prefab);
        Transform t = go.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        return go;
    }

    // Detaches first, so the parent's child count drops at once although Destroy waits for the frame end.
    public static void Destroy(UnityEngine.Object obj)
    {
        GameObject go = obj as GameObject;
        if (go != null)
        {
            go.transform.parent = null;
        }
        UnityEngine.Object.Destroy(obj);
    }
}

public static class NGUIMath
{
    // The box around every widget under trans, each centred on its position with its width and height.
    public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
    {
        UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>();
        Vector3 min = trans.position;
        Vector3 max = trans.position;
        for (int i = 0; i < widgets.Length; i++)
        {
            Vector3 p = widgets[i].transform.position;
            Vector3 half = new Vector3(widgets[i].width * 0.5f, widgets[i].height * 0.5f, 0f);
            Vector3 lo = p - half;
            Vector3 hi = p + half;
            if (i == 0)
            {
                min = lo;
                max = hi;
            }
            min = new Vector3(Math.Min(min.x, lo.x), Math.Min(min.y, lo.y), Math.Min(min.z, lo.z));
            max = new Vector3(Math.Max(max.x, hi.x), Math.Max(max.y, hi.y), Math.Max(max.z, hi.z));
        }
        Bounds b = new Bounds();
        b.min = min;
        b.max = max;
        b.center = (min + max) * 0.5f;
        return b;
    }
}

// NGUI loads its table from the text asset 'Localization'; here it is Localization.csv in csvFolder
// (the program's folder unless the host sets another). First row: KEY, then one column per language.
public static class Localization
{
    static string mFolder = AppDomain.CurrentDomain.BaseDirectory;
    static Dictionary<string, string[]> mDictionary;
    static string[] mLanguages;

    public static string csvFolder
    {
        get { return mFolder; }
        set
        {
            mFolder = value;
            mDictionary = null;
        }
    }

    public static Dictionary<string, string[]> dictionary
    {
        get
        {
            Load();
            return mDictionary;
        }
    }

    public static string[] knownLanguages
    {
        get
        {
            Load();
            return mLanguages;
        }
    }

    // As NGUI does, the chosen language is kept in PlayerPrefs under "Language", so a new start reads it back;
    // none saved, or one the table lacks, gives the table's first language.
    public static string language
    {
        get
        {
            Load();
            return mLanguages.Length > 0 ? mLanguages[Index] : null;
        }
        set
        {
            Load();
            if (Array.IndexOf(mLanguages, value) >= 0)
            {
                PlayerPrefs.SetString("Language", value);
            }
        }
    }

    static int Index => Math.Max(0, Array.IndexOf(mLanguages, PlayerPrefs.GetString("Language")));

    public static string Get(string key)
    {
        return Get(key, true);
    }

    public static string Get(string key, bool warnIfMissing)
    {
        Load();
        string[] vals;
        if (key != null && mDictionary.TryGetValue(key, out vals) && vals.Length > 0)
        {
            string s = Index < vals.Length ? vals[Index] : null;
            return string.IsNullOrEmpty(s) ? vals[0] : s;
        }
        if (warnIfMissing)
        {
            Debug.LogWarning("Localization key not found: '" + key + "'");
        }
        return key;
    }

    static void Load()
    {
        if (mDictionary != null)
        {
            return;
        }
        mDictionary = new Dictionary<string, string[]>();
        mLanguages = new string[0];
        string path = Path.Combine(mFolder ?? "", "Localization.csv");
        if (File.Exists(path))
        {
            List<List<string>> rows = ParseCsv(File.ReadAllText(path));
            for (int r = 0; r < rows.Count; r++)
            {
                List<string> row = rows[r];
                if (r == 0)
                {
                    mLanguages = row.GetRange(1, row.Count - 1).ToArray();
                }
                else if (row.Count > 1 && !string.IsNullOrEmpty(row[0]))
                {
                    mDictionary[row[0]] = row.GetRange(1, row.Count - 1).ToArray();
                }
            }
        }
    }

    // Comma-separated rows; a quoted field may hold commas, line breaks and doubled quotes.
    static List<List<string>> ParseCsv(string text)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder field = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c == '"' && i + 1 < text.Length && text[i + 1] == '"')
                {
                    field.Append('"');
                    i++;
                }
                else if (c == '"')
                {
                    quoted = false;
                }
                else
                {
                    field.Append(c);
                }
            }
            else if (c == '"')
            {
                quoted = true;
            }
            else if (c == ',')
            {
                row.Add(field.ToString());
                field.Clear();
            }
            else if (c == '\n' || c == '\r')
            {
                if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                {
                    i++;
                }
                row.Add(field.ToString());
                field.Clear();
                rows.Add(row);
                row = new List<string>();
            }
            else
            {
                field.Append(c);
            }
        }
        if (field.Length > 0 || row.Count > 0)
        {
            row.Add(field.ToString());
            rows.Add(row);
        }
        return rows;
    }
}
