using UnityEngine;

/// <summary>
/// An obstacle that counts as several elements for the combo.
/// </summary>
public interface IMultipleElement
{
    int ElementCount { get; }

    GameObject GameObject { get; }
}
