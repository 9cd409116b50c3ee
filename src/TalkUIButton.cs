/// <summary>
/// Dialogue button (ok, cancel, choices): a close button's pressed, normal and disabled sprites
/// and its click.
/// </summary>
public class TalkUIButton : CloseButton
{
}
