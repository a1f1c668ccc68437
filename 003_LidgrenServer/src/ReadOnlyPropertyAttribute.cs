/*
 * Abstract inspector attribute that carries a display name set at construction.
 */
using UnityEngine;

public abstract class ReadOnlyPropertyAttribute : PropertyAttribute
{
    public ReadOnlyPropertyAttribute(string displayName)
    {
        Displayname = displayName;
    }

    public string Displayname { get; private set; }
}
