using System;
using IxriRen.RightClick.Units;

namespace IxriRen.RightClick.Utils
{
    /// <summary>
    /// A pair that the inspector can edit, split into two arrays for lookups.
    /// </summary>
    [Serializable]
    public class Tuple<T1, T2>
    {
        public T1 First;
        public T2 Second;

        public static T1[] ConvertToArrayFirst(Tuple<T1, T2>[] tuples)
        {
            return Array.ConvertAll(tuples, tuple => tuple.First);
        }

        public static T2[] ConvertToArraySecond(Tuple<T1, T2>[] tuples)
        {
            return Array.ConvertAll(tuples, tuple => tuple.Second);
        }
    }

    /// <summary>
    /// A node prefab and its spawn weight.
    /// </summary>
    [Serializable]
    public class NodeWeightTuple : Tuple<Node, float>
    {
    }
}
