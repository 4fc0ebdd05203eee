/*
 * Fills the menu labels and the sound icon from GameManager and LevelManager state. Start reloads
 * the save before filling them.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuUI : MonoBehaviour
{
    public Text levelText;
    public Text gameModeText;
    public Text highestNumberText;

    public Image soundImage;

    void Start()
    {
        // Reloading here applies the stored settings to the managers before the labels read them.
        Managers.Save.Load();

        UpdateLevelText();
        UpdateGameModeText();
        UpdateHighestText();
        UpdateSoundImage();
    }

    void Update()
    {
        // The level label is refreshed every frame, so a level change shows without an explicit
        // call.
        UpdateLevelText();
    }

    public void UpdateGameModeText()
    {
        if (Managers.Game.state == GameManager.State.Easy)
        {
            gameModeText.text = "Easy Mode";
        }else if (Managers.Game.state == GameManager.State.Hard)
        {
            // Hard mode is labelled Normal Mode.
            gameModeText.text = "Normal Mode";
        }
    }

    public void UpdateSoundImage()
    {
        if (Managers.Game.isGameSoundOn == true)
        {
            // The image is shown when game sounds are off and hidden when they are on.
            soundImage.gameObject.SetActive(false);
        }else if(Managers.Game.isGameSoundOn == false)
        {
            soundImage.gameObject.SetActive(true);
        }
    }

    public void UpdateLevelText()
    {
        levelText.text = ""+Managers.Level.level;
    }

    public void UpdateHighestText()
    {
        // Only 20, 15 and 10 update the label; any other value leaves the previous text.
        if (Managers.Game.highestValue == 20)
        {
            highestNumberText.text = "" + Managers.Game.highestValue;
        }
        else if (Managers.Game.highestValue == 15)
        {
            highestNumberText.text = "" + Managers.Game.highestValue;
        }
        else if (Managers.Game.highestValue == 10)
        {
            highestNumberText.text ="" + Managers.Game.highestValue;
        }
    }
}
