/*
 * Gives static access to the four manager components that share this GameObject.
 */
using UnityEngine;

/// <summary>
/// RequireComponent makes Unity add any missing manager, so every GetComponent call in Awake finds
/// one.
/// </summary>
[RequireComponent(typeof(GameManager))]
[RequireComponent(typeof(SaveManager))]
[RequireComponent(typeof(LevelManager))]
[RequireComponent(typeof(AdManager))]
[DefaultExecutionOrder(-1)]
public class Managers : MonoBehaviour
{
    private static SaveManager _saveManager;
    private static LevelManager _levelManager;
    private static AdManager _adManager;
    private static GameManager _gameManager;

    /// <summary>
    /// These return null until Awake has run.
    /// </summary>
    public static SaveManager Save { get { return _saveManager; } }
    public static LevelManager Level { get { return _levelManager; } }
    public static AdManager Ad { get { return _adManager; } }
    public static GameManager Game { get { return _gameManager; } }

    /// <summary>
    /// The static references are set in Awake, which runs before the other scripts' Awake.
    /// </summary>
    private void Awake()
    {
        _adManager = GetComponent<AdManager>();
        _saveManager = GetComponent<SaveManager>();
        _gameManager = GetComponent<GameManager>();
        _levelManager = GetComponent<LevelManager>();
    }

}
