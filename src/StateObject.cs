using System.Text;

/// <summary>
/// The receive state of one reply: the read buffer, the text so far and its message.
/// </summary>
public class StateObject
{
    public byte[] buffer = new byte[8192];

    public StringBuilder sb = new StringBuilder();

    public ServerMessage workM { get; set; }
}
