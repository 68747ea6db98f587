/*
 * Scores the current level from 0 to 3 by inspecting the scene at the moment GetGoalRating is
 * called. The Level field picks one evaluator. Each evaluator searches the scene for Interactable
 * components, tagged objects or the Bomb, and turns their current joints, flags or positions into
 * a rating. Nothing is cached between calls, so each call reflects the scene as it is at that
 * moment.
 */
using System.Collections.Generic;
using UnityEngine;

public class GoalTracker : MonoBehaviour
{
    public LevelEnum Level;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public int GetGoalRating()
    {
        // Dispatches on Level. Any value without a case rates 0.
        switch (Level)
        {
            case LevelEnum.Cusions:
                return EvalLevelCusions();
            case LevelEnum.ThrowPillows:
                return EvalLevelThrow();
            case LevelEnum.Tears:
                return EvalLevelTears();
            case LevelEnum.Cactus:
                return EvalLevelCactus();
            case LevelEnum.Ham:
                return EvalLevelHam();
            case LevelEnum.Bomb:
                return EvalLevelBomb();
            default:
                return 0;
        }
    }

    /// <summary>
    /// Counts goal-marked interactables that currently hold a joint, then subtracts one and clamps
    /// to 0..3. One connection rates 0, three rate 2, and four or more rate 3.
    /// </summary>
    public int EvalLevelCusions()
    {
        Interactable[] inters = FindObjectsOfType<Interactable>();

        int score = 0;
        for (int i = 0; i < inters.Length; i++)
        {
            if (inters[i].GoalNeedsConnected)
            {
                if (inters[i].ActiveJoint != null)
                {
                    score++;
                }
            }
        }

        return Mathf.Clamp(score - 1, 0, 3);
    }

    public int EvalLevelThrow()
    {
        Interactable[] inters = FindObjectsOfType<Interactable>();

        int score = 0;
        // Sum of each fixed goal object's distance from the world origin, not their distances from
        // each other.
        float distSum = 0;
        for (int i = 0; i < inters.Length; i++)
        {
            if (inters[i].GoalNeedsFixed)
            {
                if (inters[i].Fixed)
                {
                    score++;
                    distSum += inters[i].transform.position.magnitude;
                }
            }
        }

        print(distSum);

        // Two or more fixed goal objects rate 2, or 3 when their summed origin distances exceed 5.
        // For example, two objects 3 units out give 6 and rate 3.
        if (score == 0)
        {
            return 0;
        }
        else if (score == 1)
        {
            return 1;
        }
        else
        {
            if (distSum > 5)
            {
                return 3;
            }
            else
            {
                return 2;
            }
        }
    }

    public int EvalLevelTears()
    {
        Interactable[] inters = FindObjectsOfType<Interactable>();
        
        // find all interactables that need fixed first
        int fixNum = 0;
        int fixDone = 0;
        for (int i = 0; i < inters.Length; i++)
        {
            if (inters[i].GoalNeedsFixed)
            {
                fixNum++;
                if (inters[i].Fixed)
                {
                    fixDone++;
                }
            }
        }

        // Fraction of goal objects that are fixed. For example, 3 of 4 gives 0.75 and rates 2, 1
        // of 4 gives 0.25 and rates 1, and only all fixed rates 3.
        float frac = (float)fixDone / fixNum;

        if (frac == 1f)
        {
            return 3;
        }
        else if (frac >= 0.75f)
        {
            return 2;
        }
        else if (frac >= 0.25f)
        {
            return 1;
        }

        return 0;
    }

    public int EvalLevelCactus()
    {
        // Reads only the first Interactable the search returns. If it was touched the rating is 0,
        // otherwise 3.
        Interactable inter = FindObjectOfType<Interactable>();

        if (inter.Touched)
        {
            return 0;
        }
        else
        {
            return 3;
        }
    }

    /// <summary>
    /// Horizontal radius within which a cushion counts as near a ham. Height difference is ignored
    /// for this test.
    /// </summary>
    public float HorizontalHamCusionDist = 5f;

    /// <summary>
    /// A ham counts as a good pair when one nearby cushion lies above it and another lies below it.
    /// One pair rates 2, two pairs rate 3, and any other count, including zero or three or more,
    /// rates 0.
    /// </summary>
    public int EvalLevelHam()
    {
        GameObject[] hams = GameObject.FindGameObjectsWithTag("Ham");
        GameObject[] cusions = GameObject.FindGameObjectsWithTag("Cusion");

        int goodPairCount = 0;

        for (int i = 0; i < hams.Length; i++) // Look through all hams
        {
            GameObject ham = hams[i];
            Vector3 hamPos = ham.transform.position;
            // Flattening both positions to y = 0 makes the distance purely horizontal.
            hamPos.y = 0;

            // Find all cusions within horizontal distance of ham
            List<GameObject> closeCusions = new List<GameObject>();
            for (int j = 0; j < cusions.Length; j++)
            {
                Vector3 cusionPos = cusions[j].transform.position;
                cusionPos.y = 0;

                float hamCusionDist = Vector3.Distance(hamPos, cusionPos);

                print(hamCusionDist);

                if (hamCusionDist < HorizontalHamCusionDist)
                {
                    closeCusions.Add(cusions[j]);
                    print("closecusion");
                }
            }

            // Determine if any of the horizontal close cusions are above or below the ham

            bool cushionAboveHam = false;
            bool cushionBelowHam = false;

            // Uses the unflattened heights. A cushion at exactly the ham's height counts as
            // neither above nor below.
            for (int j = 0; j < closeCusions.Count; j++)
            {
                if (closeCusions[j].transform.position.y > ham.transform.position.y)
                {
                    cushionAboveHam = true;
                    print(closeCusions[j].name + ": cusionabove");
                }
                else if (closeCusions[j].transform.position.y < ham.transform.position.y)
                {
                    cushionBelowHam = true;
                    print(closeCusions[j].name + ": cusionbelow");
                }
            }

            // Count as a good pair if there is one cushion above and one below
            if (cushionBelowHam && cushionAboveHam)
            {
                goodPairCount++;
            }
        }

        if (goodPairCount == 1)
        {
            return 2;
        }
        else if (goodPairCount == 2)
        {
            return 3;
        }
        else
        {
            return 0;
        }
    }

    public int EvalLevelBomb()
    {
        // Bomb sets Disarmed only on a successful disarm, so a timeout or explosion rates 0.
        Bomb bomb = FindObjectOfType<Bomb>();

        if (bomb.Disarmed)
        {
            return 3;
        }
        else
        {
            return 0;
        }
    }
    
    public int EvalLevel5()
    {
        return 0;
    }
	
	public int EvalLevel6()
    {
        return 0;
    }
	
	public int LevelNum = 0;
}
