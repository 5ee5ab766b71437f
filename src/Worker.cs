/// <summary>
/// One worker of a station. The first workers run the station's buildings, the rest are free.
/// </summary>
public class Worker
{
}
