/*
 * Keeps items ordered by ascending integer priority in two parallel lists that share indexes, so
 * each insertion or removal must change both at the same position.
 */
using UnityEngine;
using System.Collections.Generic;

public class PriorityList<T> {

    private List<int> priorities = new List<int>();
    private List<T> items = new List<T>();

    public int IndexOf(T item) {
        return items.IndexOf(item);
    }

    public int PriorityOf(T item) {
        // An absent item gives index -1, and the indexer throws.
        return priorities[items.IndexOf(item)];
    }

    public void Add(int priority, T item) {
        int index = 0;

        for (; index < priorities.Count; index++) {
            // The scan stops at the first strictly greater priority, so equal priorities keep
            // insertion order: adding priority 3 to [1, 3, 3, 5] inserts at index 3, giving [1, 3,
            // 3, 3, 5].
            if (priorities[index] > priority) break;
        }

        priorities.Insert(index, priority);
        items.Insert(index, item);
    }

    public void Remove(T item) {
        // Only the first occurrence is removed. An item that is not in the list gives -1, and
        // RemoveAt throws ArgumentOutOfRangeException.
        int index = items.IndexOf(item);

        items.RemoveAt(index);
        priorities.RemoveAt(index);
    }

    public T this[int index] {
        get {
            return items[index];
        }
    }

    public int Count {
        get {
            return items.Count;
        }
    }

    /// <summary>
    /// Returns the internal list itself, so adding or removing through it puts it out of step with
    /// the priorities.
    /// </summary>
    public List<T> getItems() {
        return items;
    }
}
