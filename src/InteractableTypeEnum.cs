/// <summary>
/// Lists three kinds of interactable; Default is the zero value.
/// </summary>
public enum InteractableTypeEnum
{
    Default,
    CameraZoomToAble,
    Fixable
}
