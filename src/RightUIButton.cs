/// <summary>
/// Right-hand panel button (back, act, end month): a close button's pressed, normal and disabled
/// sprites and its click.
/// </summary>
public class RightUIButton : CloseButton
{
}
