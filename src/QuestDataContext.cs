using System.Collections.Generic;

/// <summary>
/// The quests' variables, e.g. "turn"; an unset one reads 0.
/// </summary>
public class QuestDataContext
{
    private readonly Dictionary<string, int> _values = new Dictionary<string, int>();

    public int GetValue(string key)
    {
        int value;
        return _values.TryGetValue(key, out value) ? value : 0;
    }

    public void SetValue(string key, int value)
    {
        _values[key] = value;
    }
}
