/*
 * Checks that two lists have the same length and that each element of the first has an Equals
 * match somewhere in the second.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public static class ListExtensions
{
    /// <summary>
    /// Multiplicity is not compared: [1, 1, 2] and [1, 2, 2] both hold three elements, and each
    /// element of the first appears in the second, so the result is true. Either list being null
    /// gives false.
    /// </summary>
    public static bool IsElementsEqual<T>(this List<T> first, List<T> second)
    {
        if (first == null || second == null)
            return false;
        if (first.Count != second.Count)
            return false;

        bool allMatch = true;

        foreach (T i in first)
        {
            bool matched = false;
            foreach (T j in second)
            {
                if (i.Equals(j))
                    matched = true;
            }

            if (matched == false)
                allMatch = false;

            if (allMatch == false)
                return false;
        }
        if (allMatch == true)
            return true;

        return false;
    }
}
