/*
 * Formats a dictionary as key=value pairs in braces for debug output.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq; //Use for Dictionary extensiosn

public static class DictionaryExtensions
{
    public static string ToDebugString<TKey, TValue>(this IDictionary<TKey, TValue> dictionary)
    {
        // Pairs follow the dictionary's enumeration order, so {a: 1, b: 2} becomes "{a=1,b=2}".
        return "{" + string.Join(",", dictionary.Select(kv => kv.Key + "=" + kv.Value).ToArray()) + "}";
    }
    static string KeyValueToString<TKey, TValue> (KeyValuePair<TKey, TValue> kv)
	{
		return kv.Key.ToString() + "=" + kv.Value.ToString();
	}
}
