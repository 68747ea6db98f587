/*
 * Checks, level by level, the rating that GoalTracker.GetGoalRating returns for a scene built in
 * code. Each test first calls Tracker, which runs Host.Reset, builds the tracker and sets its
 * level. The test then places Interactable parts with Part, gives them goal flags, joints, tags or
 * positions, and asserts the expected rating.
 */
using UnityEngine;
using Xunit;

// The rating rule of each level, on objects placed through the stand-in
public class GoalTests
{
    [Theory]
    [InlineData(1, 0)]
    [InlineData(3, 2)]
    [InlineData(5, 3)]
    public void CusionsCountsConnectedCushionsLessOne(int connected, int rating)
    {
        GoalTracker goal = Tracker(LevelEnum.Cusions);
        for (int i = 0; i < connected; i++)
        {
            Interactable cushion = Part(Vector3.zero);
            cushion.GoalNeedsConnected = true;
            cushion.ActiveJoint = cushion.gameObject.AddComponent<FixedJoint>();
        }
        // Every case also adds one cushion that needs connecting but has no joint, and one jointed
        // part that does not need connecting. The expected values 1→0, 3→2 and 5→3 show that
        // neither raises the rating, which stops at 3 here.
        Part(Vector3.zero).GoalNeedsConnected = true;
        Interactable other = Part(Vector3.zero);
        other.ActiveJoint = other.gameObject.AddComponent<FixedJoint>();
        Assert.Equal(rating, goal.GetGoalRating());
    }

    [Theory]
    [InlineData(0, 1f, 0)]
    [InlineData(1, 1f, 1)]
    [InlineData(2, 1f, 2)]
    [InlineData(2, 4f, 3)]
    public void ThrowPillowsCountsFixedPillowsAndTheirSpread(int fixedCount, float distance, int rating)
    {
        GoalTracker goal = Tracker(LevelEnum.ThrowPillows);
        for (int i = 0; i < fixedCount; i++)
        {
            Interactable pillow = Part(new Vector3(distance, 0f, 0f));
            pillow.GoalNeedsFixed = true;
            pillow.Fixed = true;
        }
        // Each case adds one unfixed pillow at x = 9. All fixed pillows share one x, so the last
        // two cases differ only in that x, which moves two pillows from rating 2 to 3.
        Part(new Vector3(9f, 0f, 0f)).GoalNeedsFixed = true;
        Assert.Equal(rating, goal.GetGoalRating());
    }

    [Theory]
    [InlineData(4, 3)]
    [InlineData(3, 2)]
    [InlineData(1, 1)]
    [InlineData(0, 0)]
    public void TearsRatesTheShareFixed(int fixedCount, int rating)
    {
        GoalTracker goal = Tracker(LevelEnum.Tears);
        for (int i = 0; i < 4; i++)
        {
            Interactable tear = Part(Vector3.zero);
            tear.GoalNeedsFixed = true;
            // Only the first fixedCount of the four tears are fixed: 4 fixed gives 3, 3 gives 2, 1
            // gives 1 and 0 gives 0.
            tear.Fixed = i < fixedCount;
        }
        Assert.Equal(rating, goal.GetGoalRating());
    }

    [Theory]
    [InlineData(true, 0)]
    [InlineData(false, 3)]
    public void CactusRatesOnlyWhetherTheFirstPartWasTouched(bool touched, int rating)
    {
        GoalTracker goal = Tracker(LevelEnum.Cactus);
        Part(Vector3.zero).Touched = touched;
        // The second part always holds the opposite flag, so the rating follows the first part
        // alone: touched gives 0, untouched gives 3.
        Part(Vector3.zero).Touched = !touched;
        Assert.Equal(rating, goal.GetGoalRating());
    }

    // Cushions are given as x, y pairs; hams stand at height 0
    [Theory]
    [InlineData(new[] { 0f }, new[] { 0f, 1f, 0f, -1f }, 2)]
    [InlineData(new[] { 0f, 10f }, new[] { 0f, 1f, 0f, -1f, 10f, 1f, 10f, -1f }, 3)]
    [InlineData(new[] { 0f }, new[] { 0f, 1f, 0f, 2f, 0f, 0f }, 0)]
    [InlineData(new[] { 0f }, new[] { 0f, 1f, 6f, -1f }, 0)]
    public void HamNeedsACushionAboveAndBelowEachHam(float[] hams, float[] cushions, int rating)
    {
        GoalTracker goal = Tracker(LevelEnum.Ham);
        foreach (float x in hams)
        {
            Part(new Vector3(x, 0f, 0f)).tag = "Ham";
        }
        // In the third case the cushions at y 1, 2 and 0 leave none below the ham. In the fourth
        // the lower cushion sits at x 6, away from the ham at x 0. Both cases rate 0.
        for (int i = 0; i < cushions.Length; i += 2)
        {
            Part(new Vector3(cushions[i], cushions[i + 1], 0f)).tag = "Cusion";
        }
        Assert.Equal(rating, goal.GetGoalRating());
    }

    [Theory]
    [InlineData(true, 3)]
    [InlineData(false, 0)]
    public void BombRatesWhetherItWasDisarmed(bool disarmed, int rating)
    {
        GoalTracker goal = Tracker(LevelEnum.Bomb);
        // A disarmed bomb gives 3 and an armed one gives 0.
        new GameObject("Bomb").AddComponent<Bomb>().Disarmed = disarmed;
        Assert.Equal(rating, goal.GetGoalRating());
    }

    private static GoalTracker Tracker(LevelEnum level)
    {
        // Host.Reset runs before the tracker and every part of the case are created.
        Host.Reset();
        GoalTracker goal = new GameObject("GoalTracker").AddComponent<GoalTracker>();
        goal.Level = level;
        return goal;
    }

    private static Interactable Part(Vector3 position)
    {
        var part = new GameObject("Part");
        part.transform.position = position;
        // Each call makes a new GameObject at the given position, and callers set flags on the
        // returned component.
        return part.AddComponent<Interactable>();
    }
}
