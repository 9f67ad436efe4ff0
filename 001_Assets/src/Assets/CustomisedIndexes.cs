/*
 * Holds a static name-to-int dictionary; GetIndex calls GenerateIndexes, which only reads the
 * dictionary's count.
 */
using System.Collections.Generic;
public static class CustomisedIndexes
{
    private static Dictionary<string,int> MemoryStash = new Dictionary<string, int>();
    private static void GenerateIndexes()
    {
        var length = MemoryStash.Count;
    }
    public static void GetIndex(string name)
    {
        GenerateIndexes();
    }
}
