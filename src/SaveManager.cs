/*
 * Saves settings and the level as an XML string under the PlayerPrefs key "save". Helper provides
 * XmlSerializer-based extension methods, and SaveState is the shape that gets serialized. Save
 * copies the managers' current values into state before writing, and Load pushes the stored values
 * back into LevelManager and GameManager. Awake loads at once, so it relies on Managers.Awake
 * having set the static references first.
 */
using UnityEngine;

public static class Helper
{
    public static string Serialize<T>(this T toSerialize)
    {

        System.Xml.Serialization.XmlSerializer xml = new System.Xml.Serialization.XmlSerializer(typeof(T));
        System.IO.StringWriter writer = new System.IO.StringWriter();
        xml.Serialize(writer, toSerialize);
        return writer.ToString();
    }

    public static T Deserialize<T>(this string toDeserialize)
    {
        System.Xml.Serialization.XmlSerializer xml = new System.Xml.Serialization.XmlSerializer(typeof(T));
        System.IO.StringReader reader = new System.IO.StringReader(toDeserialize);
        // A string that isn't valid XML for T makes Deserialize throw, and Load doesn't catch it.
        return (T)xml.Deserialize(reader);
    }
}

/// <summary>
/// XmlSerializer writes the public fields, and the enum is stored by its name.
/// </summary>
public class SaveState
{
    public int highestNumber;

    public int level;

    public bool gameSound;
    public GameManager.State gameMode;
}
public class SaveManager : MonoBehaviour
{

    public SaveState state;
    public static SaveManager Instance { get; set; }


    void Awake()
    {
        Debug.Log("Loading Variables");
        Instance = this;
        Load();
    }

    public void Save()
    {
        state.level = Managers.Level.level;
        state.highestNumber = Managers.Game.highestValue;
        state.gameMode = Managers.Game.state;
        state.gameSound = Managers.Game.isGameSoundOn;

        Debug.Log("SAVE DONE." + state.level + " " + Managers.Game.currentLevel);
        PlayerPrefs.SetString("save", state.Serialize());
    }

    public void Load()
    {

        if (PlayerPrefs.HasKey("save"))
        {
            state = PlayerPrefs.GetString("save").Deserialize<SaveState>();

            // A stored level below 1 is raised to 1 so that SetIterationNumber's levelIndex-1
            // stays in range.
            if (state.level < 1)
            {
                Managers.Level.level = 1;
                Managers.Game.currentLevel = 1;
            }
            else
            {
                Managers.Level.level = state.level;
            }


            Managers.Game.highestValue = state.highestNumber;
            Managers.Game.state = state.gameMode;
            Managers.Game.isGameSoundOn = state.gameSound;
            // The six effect sources are muted to match the saved flag; backgroundSound is left
            // alone.
            Managers.Game.sound1.mute = !state.gameSound;
            Managers.Game.sound2.mute = !state.gameSound;
            Managers.Game.sound3.mute = !state.gameSound;
            Managers.Game.sound4.mute = !state.gameSound;
            Managers.Game.sound5.mute = !state.gameSound;
            Managers.Game.sound6.mute = !state.gameSound;


        }
        else
        {
            // When no save exists yet, Save overwrites this blank state with the managers' current
            // values before writing it.
            state = new SaveState();
            Save();

            Debug.Log("No files found to load");
        }
    }

    private void OnApplicationQuit()
    {
        Save();
    }

    /// <summary>
    /// Saving on pause as well as on quit keeps a level won just before, even if StartGame never
    /// runs again.
    /// </summary>
    private void OnApplicationPause()
    {
        Save();
    }

}
