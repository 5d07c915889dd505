using System;
using UnityEngine;

/// <summary>
/// The scene the game's managers expect, built as the engine's scene file would hold it.
/// </summary>
public static partial class GameScene
{
    /// <summary>
    /// An object built inactive, its component's fields set, then activated, as a scene load does.
    /// </summary>
    public static T Make<T>(string name, Action<T> setFields = null, Transform parent = null) where T : Component
    {
        var gameObject = new GameObject(name);
        gameObject.SetActive(false);
        if (parent != null)
        {
            gameObject.transform.SetParent(parent, false);
        }
        T component = gameObject.AddComponent<T>();
        setFields?.Invoke(component);
        gameObject.SetActive(true);
        return component;
    }
}
