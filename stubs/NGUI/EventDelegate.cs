// Stand-in for NGUI's EventDelegate: a callback kept in a list (a tween's onFinished, an input's onSubmit) and run with the others in it.
using System.Collections.Generic;

public class EventDelegate {
    public delegate void Callback();

    readonly Callback m_callback;

    public EventDelegate(Callback call) {
        m_callback = call;
    }

    public bool Execute() {
        if (m_callback == null) return false;
        m_callback();
        return true;
    }

    // Runs every delegate of the list in order; the callbacks may change the list meanwhile.
    public static void Execute(List<EventDelegate> list) {
        if (list == null) return;
        foreach (EventDelegate del in list.ToArray()) {
            if (del != null) del.Execute();
        }
    }

    // Afterwards the list holds only this callback.
    public static EventDelegate Set(List<EventDelegate> list, Callback callback) {
        if (list == null) return null;
        list.Clear();
        return Add(list, callback);
    }

    // Adds the callback unless the list has it already.
    public static EventDelegate Add(List<EventDelegate> list, Callback callback) {
        // NGUI's Add also takes a oneShot flag, which this stub lacks.
        if (list == null || callback == null) return null;
        foreach (EventDelegate del in list) {
            if (del != null && Equals(del.m_callback, callback)) return del;
        }
        var added = new EventDelegate(callback);
        list.Add(added);
        return added;
    }
}
