using UnityEngine;

public class LevelManager : MonoBehaviour
{
    public int level;

    public int numberOfLevels = 15;
    /// <summary>
    /// Each row holds a level number and its move count; higher levels give fewer moves.
    /// </summary>
    public int[,] levels = new int[,] { 
        { 1, 120 },
        { 2, 100 },
        { 3, 80 },
        { 4, 60 },
        { 5, 50 },
        { 6, 40 },
        { 7, 35 },
        { 8, 25 },
        { 9, 20 },
        { 10, 10 }
    };

    void Awake()
    {

    }



    void Update()
    {

    }

    /// <summary>
    /// Goes up only while a row of the table follows, so the last level is played again.
    /// </summary>
    public void UpdateLevel()
    {
        if (level < levels.GetLength(0))
        {
            level += 1;
        }
    }


    public void ResetLevel()
    {
        level = 1;
    }


}
