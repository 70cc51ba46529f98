// Stand-in for the obfuscator's runtime types that ServerView's StringLookup names (its key guard and its work-item
// cursor). They decode nothing: the key is zero and the cursor yields no values. The strings stay hidden.

/// <summary>How StringLookup found its caller; only combined and tested as bits.</summary>
[System.Flags]
public enum LookupFlags { DirectCaller = 1, ReflectionCaller = 2, UnknownCaller = 4 }

/// <summary>The obfuscator's key guard: this stand-in gives no key.</summary>
public static class ProtectionGuard
{
    public static long ComputeKey() { return 0; }
}

/// <summary>A cursor over an item's values.</summary>
public interface IItemSlot<T>
{
    bool MoveNext();
    T GetCurrent();
    void Release();
}

/// <summary>An item whose values a cursor walks; this stand-in has none.</summary>
public abstract class ItemBase<T>
{
    public IItemSlot<T> CreateCursor() { return new EmptySlot(); }

    private class EmptySlot : IItemSlot<T>
    {
        public bool MoveNext() { return false; }
        public T GetCurrent() { return default(T); }
        public void Release() { }
    }
}

public static class WorkQueue
{
    public class WorkItem : ItemBase<int>
    {
        public int index;

        public WorkItem(int kind) { }
    }
}
