// Stand-ins for outside pieces that no registry serves: Unity UI's Button and Image, TextMeshPro's
// text, NaughtyAttributes' inspector button and the Outline component. Only what src/ calls; not
// those packages.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Image : MonoBehaviour
    {
        public Color color = new Color(1f, 1f, 1f);
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";
    }
}

namespace NaughtyAttributes
{
    // Shows a method as a button in the inspector, under Text
    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        public string Text { get; }

        public ButtonAttribute(string text = null)
        {
            Text = text;
        }
    }
}

// Draws an outline round its object while enabled
public class Outline : MonoBehaviour
{
    public Color OutlineColor = new Color(1f, 1f, 1f);
}
