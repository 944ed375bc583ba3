/*
 * Interns strings into dense indexes: the first time a text is seen it gets the next position in
 * Values, and later lookups return that same index. Reading the string indexer adds unseen text,
 * so lookups can grow the table.
 */
using System.Collections.Generic;

namespace LorbeRel.Core.Models.Servers.Compact.Common;

public class StringTable
{
    private readonly Dictionary<string, int> _table;

    public StringTable(int capacity = 50)
    {
        _table = new Dictionary<string, int>(capacity);
        Values = new List<string>(capacity);
    }

    public List<string> Values { get; }

    public string this[int i] => Values[i];

    public int this[string text] => IndexOf(text);

    public void AddBulk(string[] texts)
    {
        foreach (var text in texts)
        {
            this.IndexOf(text);
        }
    }

    private int IndexOf(string text)
    {
        var result = _table.TryGetValue(text, out var index);
        if (result)
            return index;

        index = Values.Count;
        _table[text] = index;
        Values.Add(text);

        return index;
    }
}
