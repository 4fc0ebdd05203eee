/*
 * Runs a number game in which each button press replaces that button's value with its distance
 * from the current number. After each press the next number moves into current and a new next is
 * drawn. The game is won when every button reaches zero and lost when the level's press budget,
 * counted down in remaining, runs out. StartGame must run before any press, because it deals the
 * board, sets the budget and arms isFirstPressed. Mode and highestValue set the random ranges, and
 * shuffle and refresh can each be used once per game unless a rewarded ad clears their flags.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Hard draws the next number from the smallest nonzero button value up to highestValue-1. Easy
    /// draws from 1 up to the largest button value.
    /// </summary>
    public enum State
    {
        Hard,
        Easy,
    }

    public State state = State.Hard;

    /// <summary>
    /// Random.Range(int, int) excludes its top, so values run from 1 to highestValue-1; 20 gives 1
    /// to 19.
    /// </summary>
    public int highestValue = 20;

    public int currentValue;
    public int nextValue;

    public int iteration;

    public int remaining;

    public bool isNewGame;

    public int currentLevel;

    /// <summary>
    /// values[0] is the current number subtracted on a press, and values[1] is the next one, shown
    /// in advance.
    /// </summary>
    public int[] values = new int[2];
    public Button[] buttons = new Button[8];
    /// <summary>
    /// The index matches buttons and InGameUI.buttonsAnim, and a zero marks a cleared button.
    /// </summary>
    public int[] buttonValues = new int[8];

    public bool isGameSoundOn = true;
    public bool isBackgroundSoundOn = true;

    public bool isShuffled;
    public bool isRefreshed;

    /// <summary>
    /// StartGame sets this so the first press has no previous button to re-enable.
    /// </summary>
    bool isFirstPressed;

    public GameObject successCanvas;
    public GameObject failCanvas;
    public GameObject gameplayCanvas;

    public AudioSource sound1;
    public AudioSource sound2;
    public AudioSource sound3;
    public AudioSource sound4;
    public AudioSource sound5;
    public AudioSource sound6;
    public AudioSource backgroundSound;

    void Start()
    {

    }

    void Update()
    {

    }

    public int previousIndex;

    public void PlayClickAudio()
    {
        sound6.Play();
    }

    public void OnButtonClick()
    {
        GameObject selected = EventSystem.current.currentSelectedGameObject;

        sound1.Play();
        // The label must parse as an int or int.Parse throws, and the selected object must be the
        // clicked button.
        int clickedValue = int.Parse(selected.GetComponentInChildren<Text>().text);

        CalculateRemainingNumber(clickedValue);

        Debug.Log("SMALLEST NUMBER is " + FindSmallestNumber());

        FindObjectOfType<InGameUI>().UpdateHighToLowText();

    }

    public void CalculateRemainingNumber(int btnVal)
    {

        int storeIndex = 0;

        GameObject selected = EventSystem.current.currentSelectedGameObject;

        // The budget is counted before the press is applied, so the press that brings remaining to
        // 0 ends the game without changing a button. With 120 presses, the 120th one calls
        // GameOver.
        UpdateRemaining();

        if (remaining == 0)
        {
            // End the game
            GameOver();
            return;

        }

        // Buttons are matched by GameObject name, so names must be unique. With no match the index
        // stays 0 and button 0 is changed.
        for (int i = 0; i < buttons.Length; i++)
        {
            if (buttons[i].name == selected.name)
            {
                storeIndex = i;
            }
        }

        FindObjectOfType<InGameUI>().buttonsAnim[storeIndex].SetTrigger("isPressedTrigger");
        FindObjectOfType<InGameUI>().buttonsAnim[storeIndex].SetTrigger("Empty");

        // The new value is the distance to the current number: a button of 7 with current 3, or 3
        // with current 7, both become 4.
        buttonValues[storeIndex] = Mathf.Abs(buttonValues[storeIndex] - values[0]);

        selected.GetComponentInChildren<Text>().text = "" + buttonValues[storeIndex];

        if (buttonValues[storeIndex] == 0)
        {
            // Child 1 is shown only while the value is zero; StartGame hides it on every button.
            selected.transform.GetChild(1).gameObject.SetActive(true);
        }
        else
        {
            selected.transform.GetChild(1).gameObject.SetActive(false);
        }

        BlockButtonPressedTwice(storeIndex);

        // Check if won the game
        if (CheckIfWinTheGame())
        {
            // Win the game
            GameWins();
            return;
        }

        GenerateNewNumber();            // Change the current value and new value.
    }

    /// <summary>
    /// Stops the same button from being pressed twice in a row: the pressed button is disabled and
    /// the button from the previous press is re-enabled.
    /// </summary>
    public void BlockButtonPressedTwice(int index)
    {
        if (isFirstPressed)
        {
            buttons[index].interactable = false;
            previousIndex = index;
            isFirstPressed = false;


            return;
        }

        buttons[previousIndex].interactable = true;
        previousIndex = index;
        buttons[index].interactable = false;

    }


    public void ResetButtonBlocked()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].interactable = true;
        }
    }

    public bool CheckIfWinTheGame()
    {
        for (int i = 0; i < buttonValues.Length; i++)
        {

            if (buttonValues[i] != 0)
            {
                return false;
            }
        }

        return true;
    }

    private void InitializeNumbers()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            // Dealt values are never 0, so a fresh board is never already won.
            buttonValues[i] = UnityEngine.Random.Range(1, highestValue);
            buttons[i].gameObject.GetComponentInChildren<Text>().text = "" + buttonValues[i];
        }
    }

    public void GenerateNewNumber()
    {
        // On a new game both numbers are drawn fresh and the flag is cleared. Otherwise next
        // shifts into current and only a new next is drawn.
        if (!isNewGame)
        {
            switch (state)
            {
                case State.Hard:

                    values[0] = values[1];
                    // With nonzero buttons 5, 12 and 3 and highestValue 20, the draw covers 3 to
                    // 19.
                    values[1] = UnityEngine.Random.Range(FindSmallestNumber(), highestValue);
                    FindObjectOfType<InGameUI>().SetValues(values);
                    break;
                case State.Easy:

                    values[0] = values[1];
                    // FindLargestNumber returns the largest value plus one, so a largest value of
                    // 9 gives a draw from 1 to 9.
                    values[1] = UnityEngine.Random.Range(1, FindLargestNumber());
                    FindObjectOfType<InGameUI>().SetValues(values);
                    break;
            }

        }
        else
        {
            for (int i = 0; i < values.Length; i++)
            {
                values[i] = UnityEngine.Random.Range(1, highestValue);
            }

            FindObjectOfType<InGameUI>().SetValues(values);
            isNewGame = false;
        }


    }

    public int FindLargestNumber()
    {
        int refVal = buttonValues[0];

        for (int i = 0; i < buttonValues.Length; i++)
        {
            if (buttonValues[i] > refVal)
            {
                refVal = buttonValues[i];
            }
        }
        // The +1 turns the largest value into an exclusive Random.Range top; an all-zero board
        // returns 1.
        return (refVal + 1);
    }

    public int FindSmallestNumber()
    {
        // Zeros are skipped, and a zero at index 0 seeds the search with highestValue, so an
        // all-zero board returns highestValue. For {0, 5, 3, ...} with 20, the seed drops to 5,
        // then to 3.
        int refVal = buttonValues[0];

        if (refVal == 0)
        {
            refVal = highestValue;
        }

        for (int i = 0; i < buttonValues.Length; i++)
        {

            if (buttonValues[i] < refVal && buttonValues[i] != 0)
            {
                refVal = buttonValues[i];
            }

        }

        return refVal;
    }

    public void GameOver()
    {
        sound5.Play();
        Managers.Save.Save();

        failCanvas.SetActive(true);
        Debug.Log("GAME LOSE.");
        ResetButtonBlocked();

        Managers.Ad.ShowInterstitialAd();
    }

    public void RestartTheGame()
    {
        ResetButtonBlocked();
        failCanvas.SetActive(false);

        StartGame();
    }

    public void GameWins()
    {
        sound4.Play();

        // LevelManager stops at its last table row, so a win there replays that level. The new
        // level is stored by the next StartGame, or on pause or quit.
        Managers.Level.UpdateLevel();

        successCanvas.SetActive(true);

        currentLevel = Managers.Level.level;

        Managers.Ad.ShowInterstitialAd();
    }

    public void StartGame()
    {

        Managers.Save.Save();

        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].transform.GetChild(1).gameObject.SetActive(false);
        }

        // Turning the canvas off and on again runs the OnDisable/OnEnable cycle on it and its
        // children.
        gameplayCanvas.SetActive(false);
        gameplayCanvas.SetActive(true);

        currentLevel = Managers.Level.level;

        ResetButtonBlocked();
        // isNewGame must be set before GenerateNewNumber so both numbers are drawn fresh, and
        // currentLevel must be read before SetIterationNumber.
        isNewGame = true;
        isShuffled = false;
        isRefreshed = false;
        GenerateNewNumber();
        InitializeNumbers();
        SetIterationNumber(currentLevel);
        SetRemaining(iteration);

        isFirstPressed = true;

        FindObjectOfType<InGameUI>().UpdateGameUI();
        FindObjectOfType<InGameUI>().UpdateHighToLowText();


    }

    /// <summary>
    /// Leaves the board and remaining as they are and only reloads the budget for the current
    /// level.
    /// </summary>
    public void ResumeGame()
    {
        isNewGame = false;
        SetIterationNumber(currentLevel);
    }

    public void SetIterationNumber(int levelIndex)
    {
        // Reads column 1 of row levelIndex-1, so level 1 gives 120 presses. levelIndex must lie
        // between 1 and the number of rows, or the index is out of range.
        iteration = Managers.Level.levels[levelIndex - 1, 1];
    }

    public void SetRemaining(int remainingNum)
    {
        remaining = remainingNum;
    }

    public void UpdateRemaining()
    {
        remaining -= 1;
    }

    public void ToggleGameMode()
    {
        if (state == State.Easy)
        {
            state = State.Hard;
        }
        else
        {
            state = State.Easy;
        }

        Managers.Save.Save();
    }

    public void ToggleHighestNumber()
    {
        // Cycles from 20 to 15 to 10 and back to 20; any other value stays as it is.
        if (highestValue == 20)
        {
            highestValue = 15;
        }
        else if (highestValue == 15)
        {
            highestValue = 10;
        }
        else if (highestValue == 10)
        {
            highestValue = 20;
        }

        Managers.Save.Save();
    }

    public void RateApp()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
    }

    public void ToggleGameSounds()
    {
        // Only the six effect sources are switched, not backgroundSound, and a MenuUI must exist
        // in the scene for the icon update.
        if (isGameSoundOn)
        {
            sound1.mute = true;
            sound2.mute = true;
            sound3.mute = true;
            sound4.mute = true;
            sound5.mute = true;
            sound6.mute = true;
            isGameSoundOn = false;
            FindObjectOfType<MenuUI>().UpdateSoundImage();
        }
        else if (!isGameSoundOn)
        {
            sound1.mute = false;
            sound2.mute = false;
            sound3.mute = false;
            sound4.mute = false;
            sound5.mute = false;
            sound6.mute = false;
            isGameSoundOn = true;
            FindObjectOfType<MenuUI>().UpdateSoundImage();
        }

        Managers.Save.Save();
    }

    public void ToggleBackgroundSound()
    {
        // Background sound is not part of SaveState, so this toggle is not saved.
        isBackgroundSoundOn = !isBackgroundSoundOn;
        backgroundSound.mute = !isBackgroundSoundOn;
    }

    public void ShuffleTwoNumbers()
    {
        // The first use in a game only advances the number pair. After that, nothing happens until
        // refresh has also been used; then a rewarded ad is offered, and its reward clears both
        // flags.
        if (isShuffled == false)
        {
            isNewGame = false;
            sound2.Play();
            GenerateNewNumber();

            isShuffled = true;
            return;

        }
        else if (isShuffled == true && isRefreshed == true)
        {
            Managers.Ad.ShowRewarded();



        }
    }

    public void RefreshNumbers()
    {
        if (isRefreshed == false)
        {
            sound3.Play();
            // The bounds are taken once before the loop, so values redrawn earlier in the loop
            // don't move them. Cleared buttons stay at zero.
            int smallestNumber = FindSmallestNumber();
            int largestNumber = FindLargestNumber();
            for (int i = 0; i < buttons.Length; i++)
            {
                if (buttonValues[i] != 0)
                {
                    switch (state)
                    {
                        case State.Hard:
                            buttonValues[i] = UnityEngine.Random.Range(smallestNumber, highestValue);
                            buttons[i].gameObject.GetComponentInChildren<Text>().text = "" + buttonValues[i];
                            break;
                        case State.Easy:
                            buttonValues[i] = UnityEngine.Random.Range(1, largestNumber);
                            buttons[i].gameObject.GetComponentInChildren<Text>().text = "" + buttonValues[i];
                            break;
                    }
                }
                

                // Trigger the animation

                FindObjectOfType<InGameUI>().buttonsAnim[i].SetTrigger("isRefreshedTrigger");
                // Every button plays the refresh animation, including cleared ones.
                FindObjectOfType<InGameUI>().buttonsAnim[i].SetTrigger("Empty");

                isRefreshed = true;

            }
        }
        else if (isShuffled == true && isRefreshed == true)
        {
            Managers.Ad.ShowRewarded();

        }

    }

}
