/*
 * Turns an array of pixel columns into one flat Color array, with the outer loop over rows and the
 * inner loop over columns.
 */
using Sydenor.Backend.Route.Model;
using Sydenor.UI.Route.Tiles.Utils;
using Sydenor.UI.Utils;
using PeldaRia.UI;
using PeldaRia.Utils;
using UnityEngine;

namespace Sydenor.UI.Route.Tiles.Utils
{
    public static class GeneratorUtils
    {
        /// <summary>
        /// Columntwise pixels
        /// </summary>
        public static Color[] FlattenColumnMajor(Color[][] columns)
        {
            int height = columns[0].Length;
            int width = columns.Length;
            Color[] result = new Color[height * width];

            for (int x = 0; x < height; x++)
            {
                for (int y = 0; y < width; y++)
                {
                    // Row x is written as one run of width pixels. With 2 columns of height 3,
                    // index 1*2+0 holds columns[0][1]; every column must be as long as columns[0].
                    result[x * width + y] = columns[y][x];
                }
            }

            return result;
        }
    }
}
