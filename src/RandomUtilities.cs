/*
 * Picks number distinct indexes below count, in random order, by drawing from a shrinking pool;
 * GetRandomIndexes(2, 5) might return [3, 0].
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RandomUtilities
{
    public static List<int> GetRandomIndexes(int number, int count)
    {
        List<int> candidates = new List<int>();

        List<int> sources = new List<int>();
        for (int i = 0; i < count; i++)
        {
            sources.Add(i);
        }

        for (int i = 0; i < number; i++)
        {
            // number must not exceed count, or indexing the empty pool throws.
            int idx = UnityEngine.Random.Range(0, sources.Count);
            candidates.Add(sources[idx]);
            sources.RemoveAt(idx);
        }

        return candidates;
    }
}
