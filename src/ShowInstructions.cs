/*
 * Slides a UI panel between an on-screen and an off-screen anchored position and updates a label
 * to match. Start shows the panel, and ToggleVisible flips Showing through
 * SetInstructionVisibility. That method cancels any running slide before starting a new
 * TweenToTarget coroutine, so only one coroutine moves the panel at a time.
 */
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using TMPro;

public class ShowInstructions : MonoBehaviour
{
    private Coroutine _tweenRoutine;
    public float TweenTime = 0.5f;
    public Vector3 OnScreenPosition;
    public Vector3 OffScreenPosition;
    public bool Showing = true; //initial value
    public AnimationCurve Curve;
    public RectTransform RectPos;
    public TextMeshProUGUI ShowHideText;

    // Start is called before the first frame update
    void Start()
    {
        // This replaces any inspector value with this object's own RectTransform.
        RectPos = GetComponent<RectTransform>();
        SetInstructionVisibility(true);
    }

    public void SetInstructionVisibility(bool visible)
    {
        if(_tweenRoutine != null)
        {
            StopCoroutine(_tweenRoutine);
            _tweenRoutine = null;
        }

        Showing = visible;
        if(Showing)
        {
            _tweenRoutine = StartCoroutine(TweenToTarget(RectPos, OnScreenPosition, TweenTime, Curve));
            ShowHideText.text = "^^ Click to Hide ^^";
        }
        else
        {
            _tweenRoutine = StartCoroutine(TweenToTarget(RectPos, OffScreenPosition, TweenTime, Curve));
            ShowHideText.text = "   Click to Show   ";
            
        }
    }

    public void ToggleVisible()
    {
        SetInstructionVisibility(!Showing);
    }

    public static IEnumerator TweenToTarget(RectTransform objectToMove, Vector3 targetPos, float time, AnimationCurve curve)
    {
        // The start is the current position, so a slide that interrupts another continues from
        // wherever the panel stopped.
        Vector3 startPos = objectToMove.anchoredPosition;
        float t = 0f;
        float curveT = 0f;
        // A time of zero skips the loop and jumps straight to the target.
        while(t < time)
        {
            // With time 0.5 and t at 0.25, the curve is sampled at 0.5.
            curveT = curve.Evaluate(t / time);
            objectToMove.anchoredPosition = Vector3.Lerp(startPos, targetPos, curveT);
            t += Time.deltaTime;
            yield return null;

        }

        // The last frame usually leaves t just short of time, so this snaps exactly onto the
        // target.
        objectToMove.anchoredPosition = targetPos;
    }
}
