using Slash.Unity.DataBind.Core.Data;

/// <summary>
/// Helpers for bound collections.
/// </summary>
public static class CollectionExtensions
{
    /// <summary>
    /// Puts <paramref name="item"/> in place of the entry at <paramref name="index"/> (the bound view
    /// swaps that entry's object); an index at the end appends it.
    /// </summary>
    public static void Change<T>(this Collection<T> collection, T item, int index)
    {
        if (index >= collection.Count)
        {
            collection.Add(item);
            return;
        }

        collection[index] = item;
    }
}
