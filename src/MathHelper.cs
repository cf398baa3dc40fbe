/*
 * Splits an integer total into near-equal integer parts, leaving any remainder in the last entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public static class MathHelper
{
    public static List<int> GetRandomSplitNumbers(int total, int parts)
    {
        List<int> results = new List<int>();
        int totalRemain = total;
        // Entries before the last are floor(total/parts): 10 into 3 gives 3, 3, then leftover 4; 2
        // into 5 gives only [2], since the quotient is 0.
        for(int i = 0; i < parts-1; i++)
        {
            int perPart = (int)Math.Floor((float)total / (float)parts);
            if(perPart > 0)
            {
                results.Add(perPart);
                totalRemain -= perPart;
            }
            if(totalRemain<=0)
                return results;    
        }
        if(totalRemain>0)
            results.Add(totalRemain);
        return results;
    }

    public static List<int> GetSplitNumber(List<int> results, int total, int parts)
    {
        // Recomputes the quotient from what remains, appending to the caller's list: 10 into 3,
        // then 7 into 2, then 4 into 1 adds 3, 3, 4; recursion stops when parts reaches zero.
        int perPart = (int)Math.Floor((float)total / (float)parts);
        if(perPart > 0)
        {
            results.Add(perPart);
            total -= perPart;
        }
        parts--;
        if(parts == 0)
        {          
            return results;
        }
        return GetSplitNumber(results, total,parts);

    }

}
