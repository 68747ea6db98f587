/*
 * Shows the SatisfiedStrings entry at the GoalTracker's rating index, so every possible rating
 * needs a string.
 */
using TMPro;
using UnityEngine;

public class SatisfactionLevel : MonoBehaviour
{
    public string[] SatisfiedStrings;
    public TextMeshProUGUI text;
    private void Start()
    {
        text = GetComponent<TextMeshProUGUI>();
        var goal = FindObjectOfType<GoalTracker>();
        int rating = goal.GetGoalRating();
        print(rating);
        text.text = SatisfiedStrings[rating];
    }
}
