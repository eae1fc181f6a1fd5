using System.Collections.Generic;
using UnityEngine;
using IxriRen.RightClick.Core;

namespace IxriRen.RightClick.ProcGen
{
    public class ColorManager : MonoBehaviour
    {
        /// <summary>
        /// Index 0 is white and is never counted in the use tally.
        /// </summary>
        public static int NeutralColorIndex = 0;

        /// <summary>
        /// Index 1 is the fixed player color.
        /// </summary>
        private static int PlayerFixedColorIndex = 1;

        // palette of available colors, indexed by color index
        private static Color[] Colors = new Color[]
        {
            Color.white,
            Color.blue,
            new Color(0.133f, 0.133f, 0.133f), // 222222
            new Color(0.953f, 0.765f, 0f), // F3C300
            new Color(0.529f, 0.337f, 0.573f), // 875692
            new Color(0.953f, 0.518f, 0f), // F38400
            new Color(0.631f, 0.792f, 0.945f), // A1CAF1
            new Color(0.745f, 0f, 0.196f), // BE0032
            new Color(0.761f, 0.698f, 0.502f), // C2B280
            new Color(0.518f, 0.518f, 0.51f), // 848482
            new Color(0f, 0.533f, 0.337f), // 008856
            new Color(0.902f, 0.561f, 0.675f), // E68FAC
            new Color(0f, 0.404f, 0.647f), // 0067A5
            new Color(0.976f, 0.576f, 0.475f), // F99379
            new Color(0.376f, 0.306f, 0.592f), // 604E97
            new Color(0.965f, 0.651f, 0f), // F6A600
            new Color(0.702f, 0.267f, 0.424f), // B3446C
            new Color(0.863f, 0.827f, 0f), // DCD300
            new Color(0.533f, 0.176f, 0.09f), // 882D17
            new Color(0.553f, 0.714f, 0f), // 8DB600
            new Color(0.396f, 0.271f, 0.133f), // 654522
            new Color(0.886f, 0.345f, 0.133f), // E25822
            new Color(0.169f, 0.239f, 0.149f), // 2B3D26
        };

        /// <summary>
        /// One counter per palette entry; counts go down through UnuseColor.
        /// </summary>
        private int[] ColorUsedTimes = new int[Colors.Length];

        public bool IsFixedColorForPlayerMode; // set to true to always ignore 'used' colors for player unit

        // if it's in player mode and wants fixed player color, it will get PlayerFixedColorIndex with no 'used' updates. otherwise, depends on least use.
        public int GetPlayerColorIndex()
        {
            if (IsFixedColorForPlayerMode)
            {
                return PlayerFixedColorIndex;
            }

            return GetRandomColorIndexLeastUsed();
        }

        // choose among the least used colors, and return its index
        public int GetRandomColorIndexLeastUsed()
        {
            // record which indices are the least used
            List<int> candidates = new List<int>();
            // The search starts from index 2 and scans from index 3, so neither the neutral index 0
            // nor the player's fixed index 1 is chosen here.
            candidates.Add(2);

            // find which ones are the least used & record those color indices in list
            for (int i = 3; i < ColorUsedTimes.Length; i++)
            {
                // candidate is one of the fewer used colors, set the candidates list to this candidate color
                int leastUsedIndex = candidates[0];
                // A strictly lower count replaces the whole list; an equal count adds a tie, so
                // the pick is uniform among the least used.
                if (ColorUsedTimes[i] < ColorUsedTimes[leastUsedIndex])
                {
                    candidates.Clear();
                    candidates.Add(i);
                }
                // if there's multiple equally used, add the new color to the candidates
                else if (ColorUsedTimes[i] == ColorUsedTimes[leastUsedIndex])
                {
                    candidates.Add(i);
                }

                // else just ignore it
            }

            // pick one of the least used colors from candidates
            int chosenIndex = candidates[UnityEngine.Random.Range(0, candidates.Count)];

            // mark it used, and return this chosen color
            ColorUsedTimes[chosenIndex]++;
            return chosenIndex;
        }

        // return the acutal color of current index
        public Color GetColor(int index)
        {
            return Colors[index];
        }

        // tell color manager that this color is not used anymore so it can be counted as usable
        public void UnuseColor(int index)
        {
            // the neutral color is not counted as used at any time
            if (index == NeutralColorIndex)
            {
                return;
            }

            // Indexes other than neutral are decremented without a lower bound, so unmatched calls
            // can push a count below zero.
            ColorUsedTimes[index]--;
        }
    }
}
