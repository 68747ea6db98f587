/*
 * Tweens a RectTransform's anchoredPosition to targetPos over time along curve, one step per
 * frame. The curve is read before t advances, so the last loop frame stays below 1, and the final
 * line sets the target exactly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RectTransformTweenHelper : MonoBehaviour
{
    public static IEnumerator TweenToTarget(RectTransform objectToMove, Vector3 targetPos, float time, AnimationCurve curve)
    {
        Vector3 startPos = objectToMove.anchoredPosition;
        float t = 0f;
        float curveT = 0f;

        while (t < time)
        {
            curveT = curve.Evaluate(t / time);
            objectToMove.anchoredPosition = Vector3.Lerp(startPos, targetPos, curveT);
            t += Time.deltaTime;
            yield return null;
        }
        objectToMove.anchoredPosition = targetPos;
    }
}
