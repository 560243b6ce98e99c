/*
 * Adds null-guarded wrappers around List<T> lookups. Each finder checks the predicate first, then
 * the list. On either null it logs an error and returns a fallback instead of throwing; otherwise
 * it defers to the matching List method.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System;
using UnityEngine;

public static class UtilsGettetReadOnlyList
{
    public static ReadOnlyCollection<T> GetList<T>(List<T> list)
    {
        // AsReadOnly gives a read-only view over the same list, so later changes to the list show
        // through it.
        return list.AsReadOnly();
    }

    public static T FindElement<T>(this List<T> list, Predicate<T> predicat)
    {
        if (predicat == null)
        {
            Debug.LogError("Predicate is null. Return default");
            return default(T);
        }

        if (list == null)
        {
            Debug.LogError("List is null. Return default");
            return default(T);
        }

        return list.Find(predicat);
    }

    public static List<T> FindAllElement<T>(this List<T> list, Predicate<T> predicat)
    {
        if (predicat == null)
        {
            Debug.LogError("Predicate is null. Return default");
            // This null differs from the empty list that FindAll returns when nothing matches.
            return null;
        }

        if (list == null)
        {
            Debug.LogError("List is null. Return default");
            return null;
        }

        return list.FindAll(predicat);
    }

    public static bool ExistsElement<T>(this List<T> list, Predicate<T> predicat)
    {
        if (predicat == null)
        {
            Debug.LogError("Predicate is null. Return default");
            return false;
        }

        if (list == null)
        {
            Debug.LogError("List is null. Return default");
            return false;
        }

        return list.Exists(predicat);
    }
}
