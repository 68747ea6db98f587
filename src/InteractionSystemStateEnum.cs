/// <summary>
/// Six states of the interaction system; Normal is the zero value.
/// </summary>
public enum InteractionSystemStateEnum
{
    Normal,
	Rotating,
	Dragging,
	Inspecting,
	Zoomed,
	InspectingDrag
}
