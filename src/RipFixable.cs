/*
 * When its Interactable raises OnFix and Fixed is still false, detaches the object from its
 * parent, marks it fixed, adds a Rigidbody so physics takes over, and plays popSound.
 */
using UnityEngine;

public class RipFixable : MonoBehaviour
{
    public Interactable interactable;
    public AudioSource popSound;

    private void Start()
    {
        interactable = GetComponent<Interactable>();
        interactable.OnFix.AddListener(Fix);
    }
    private void Fix()
    {
        if (interactable.Fixed == false)
        {
            transform.parent = null;
            interactable.Fixed = true;
            gameObject.AddComponent<Rigidbody>();
            popSound.Play();
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
