/*
 * Serializable wrapper around a list of event delegates; the constructor creates the list if it is
 * missing.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EventDelegateList {
    public List<EventDelegate> events = new List<EventDelegate>();
    public EventDelegateList()
    {
        if (events == null)
            events = new List<EventDelegate>();
    }
}
