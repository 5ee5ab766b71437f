using System.Text;

/// <summary>
/// The receive state of one reply: the read buffer, the text so far and its message.
/// </summary>
public class StateObject
{
    public byte[] buffer = new byte[8192];

    public StringBuilder sb = new StringBuilder();

    private readonly Decoder _decoder = Encoding.UTF8.GetDecoder();

    public ServerMessage workM { get; set; }

    /// <summary>
    /// Adds the first bytesRead bytes of the buffer to the text. A character split between two reads
    /// is completed by the next one.
    /// </summary>
    public void Append(int bytesRead)
    {
        var chars = new char[_decoder.GetCharCount(buffer, 0, bytesRead)];
        _decoder.GetChars(buffer, 0, bytesRead, chars, 0);
        sb.Append(chars);
    }
}
