using UnityEngine;

public class ThrowPillowDetector : MonoBehaviour
{
    public Interactable interactable;
    // Start is called before the first frame update
    void Start()
    {
        interactable = GetComponent<Interactable>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Sets Fixed on any contact with a "Floor"-tagged trigger, so the cushion counts as fixed only
    /// while it rests on the floor.
    /// </summary>
    public void OnTriggerEnter(Collider other) 
    {
        if(other.tag == "Floor")
        {
            interactable.Fixed = true;
        }
    }

    /// <summary>
    /// Leaving any floor collider clears Fixed, even if the cushion still touches another floor
    /// collider.
    /// </summary>
    public void OnTriggerExit(Collider other) 
    {
        if(other.tag == "Floor")
        {
            interactable.Fixed = false;
        }
    }
}
