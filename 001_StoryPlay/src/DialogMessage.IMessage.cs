public partial class DialogMessage
{
    /// <summary>
    /// What the story dialogs send to their handler's OnReceiveMessage. The handler tells the
    /// messages apart by their class.
    /// </summary>
    public interface IMessage
    {
    }
}
