/*
 * Picks an index at random, weighted by the list values. It sums the weights, draws a point in [0,
 * total], and walks the list subtracting each weight until the point falls inside one.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ProbabilityMgr
{
    public static int GetRand(List<float> probs)
    {
        float total = 0;


        for (int i = 0; i < probs.Count; i++)
        {
            total += probs[i];
        }

        // With weights {1, 3} the total is 4, and a point of 2.5 is not below 1, becomes 1.5, and
        // is below 3, so index 1 is returned. Random.value can be exactly 1, which lets the point
        // reach the total and fall through the loop.
        float randomPoint = UnityEngine.Random.value * total;

        for (int i = 0; i < probs.Count; i++)
        {
            if (randomPoint < probs[i])
            {
                return i;
            }
            else
            {
                randomPoint -= probs[i];
            }
        }
        // When the walk falls through, this float version returns the last index, which is -1 for
        // an empty list, while the int version below returns 0.
        return probs.Count - 1;
    }


    public static int GetRand(List<int> probs)
    {
        int total = 0;


        for (int i = 0; i < probs.Count; i++)
        {
            total += probs[i];
        }

        float randomPoint = UnityEngine.Random.value * total;

        for (int i = 0; i < probs.Count; i++)
        {
            if (randomPoint < probs[i])
            {
                return i;
            }
            else
            {
                randomPoint -= probs[i];
            }
        }
        return 0;
    }
}
