// Stand-in for NGUI's EventDelegate: a callback kept in a list; Execute runs a list's delegates in order and drops the
// one-shot ones after they run. Two delegates are equal when their callbacks are.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback mCallback;

    public bool oneShot;

    public EventDelegate(Callback call) { mCallback = call; }

    public bool Execute()
    {
        if (mCallback == null) return false;
        mCallback();
        return true;
    }

    public override bool Equals(object obj) =>
        obj is EventDelegate d ? Equals(d.mCallback, mCallback) : obj is Callback c && c.Equals(mCallback);

    public override int GetHashCode() => mCallback != null ? mCallback.GetHashCode() : 0;

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        // A delegate that an earlier one took out of the list does not run.
        foreach (EventDelegate d in list.ToArray())
        {
            if (d == null || !list.Exists(x => ReferenceEquals(x, d))) continue;
            d.Execute();
            if (d.oneShot) list.RemoveAll(x => ReferenceEquals(x, d));
        }
    }

    public static void Set(List<EventDelegate> list, EventDelegate del) { list.Clear(); list.Add(del); }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        var d = new EventDelegate(callback);
        Set(list, d);
        return d;
    }

    // Adds unless an equal delegate is in the list already.
    public static void Add(List<EventDelegate> list, EventDelegate del)
    {
        if (del != null && !list.Contains(del)) list.Add(del);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot = false)
    {
        foreach (EventDelegate d in list) if (d != null && d.Equals(callback)) return d;
        var added = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(added);
        return added;
    }

    public static bool Remove(List<EventDelegate> list, EventDelegate del) => list != null && list.Remove(del);
}
