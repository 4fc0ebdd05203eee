/*
 * Shows the in-game numbers and counters and holds the button Animators that GameManager triggers.
 * Start requests the banner and fills buttonsAnim in the order of GameManager.buttons, so index i
 * refers to the same button in both. Presses index into this list, so this Start must run before
 * them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InGameUI : MonoBehaviour
{
    public Text currentValueText;
    public Text nextValueText;
    public Text levelText;
    public Text iterationText;
    public Text remainingText;
    public Text highestNumberText;
    public Text lowestNumberText;


    public List<Animator> buttonsAnim;

    void Start()
    {
        Managers.Ad.RequestBanner();

        levelText.text = "" + Managers.Level.level;
        iterationText.text = "" + Managers.Game.iteration;

        buttonsAnim = new List<Animator>();

        for (int i = 0; i < Managers.Game.buttons.Length; i++)
        {
            buttonsAnim.Add(Managers.Game.buttons[i].GetComponent<Animator>());
        }
    }

    void Update()
    {
        // Redrawn every frame, so remaining needs no explicit refresh after a press.
        remainingText.text = "" + Managers.Game.remaining;
    }

    public void SetValues(int[] val)
    {
        // Needs at least two elements, with current first and next second.
        currentValueText.text = "" + val[0];
        nextValueText.text = "" + val[1];
    }

    public void UpdateGameUI()
    {
        levelText.text = "" + Managers.Game.currentLevel;
        iterationText.text = "" + Managers.Game.iteration;
    }

    public void UpdateHighToLowText()
    {
        switch (Managers.Game.state)
        {
            case GameManager.State.Hard:
                // Shows the top of the drawable range: one below highestValue because Random.Range
                // excludes its top, so 19 for 20.
                highestNumberText.text = "" + (Managers.Game.highestValue-1);
                lowestNumberText.text = "" + Managers.Game.FindSmallestNumber();
                break;
            case GameManager.State.Easy:
                lowestNumberText.text = "" + 1;
                // FindLargestNumber adds one, so subtracting it shows the actual largest value.
                highestNumberText.text = "" + (Managers.Game.FindLargestNumber() - 1);
                break;
        }
    }
}
