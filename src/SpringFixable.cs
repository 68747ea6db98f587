/*
 * Fixes a spring by holding the mouse. OnFix starts a coroutine that squashes the object's y scale
 * toward zero over HoldTime, and only a full hold sets Fixed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SpringFixable : MonoBehaviour
{
    public Interactable interactable;
    public float HoldTime = 1f;
    Coroutine _holdCoroutine;
    private Vector3 _startScale;

    private void Start()
    {
        interactable = GetComponent<Interactable>();
        interactable.OnFix.AddListener(Fix);
        _startScale = transform.localScale;
    }
    private void Fix()
    {        
        if (interactable.Fixed == false)
        {
            print("fixspring");
            _holdCoroutine = StartCoroutine(ShoveSpringDown());
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void CancelHold()
    {
        StopCoroutine(_holdCoroutine);
        transform.localScale = _startScale;
        _holdCoroutine = null;
        print("canceled");
    }

    public IEnumerator ShoveSpringDown()
    {
        Vector3 startScale = transform.localScale;
        Vector3 targetScale = startScale;
        targetScale.y = 0f;
        bool completed = true;
        float t = 0f;
        while (t < HoldTime)
        {
            t += Time.deltaTime;
            // Scale follows t / HoldTime linearly: with HoldTime 1, half a second in, the y scale
            // is half its start.
            transform.localScale = Vector3.Lerp(startScale, targetScale, t / HoldTime);
            if (Input.GetMouseButtonUp(0))
            {
                // Releasing early restores the scale saved in Start, and completed false keeps
                // Fixed unset.
                CancelHold();
                completed = false;
                break;
            }
            yield return null;
        }
        if (completed)
        {
            interactable.Fixed = true;
        }
    }
}
