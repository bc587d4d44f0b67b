/*
 * Represents an int-x, float-y graph point served through IGraphData and ordered by x, and
 * generates random series in runs of 0 to 99 points, each drifting from the last y toward a random
 * target between 10 and 90; the first run starts from 50.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace dorriVan
{
    public class BasicGraphData : IGraphData, IComparable
    {
        public int x;
        public float y;


        public BasicGraphData(int x, float y)
        {
            this.x = x;
            this.y = y;
        }
        public int CompareTo(object obj) {
            // Orders by x alone, so equal x compares as 0; an argument that is not a
            // BasicGraphData throws InvalidCastException.
            return (x.CompareTo(((BasicGraphData)obj).x));
        }

        #region IGraphData Members

        public double GetX()
        {
            return x;
        }

        public double GetY()
        {
            return y;
        }

        public string GetXText(double x)
        {
            // Adding 0.5 before truncating rounds non-negative values: 3.5 gives "4" and 3.4 gives
            // "3".
            return string.Format("{0}", (int)(x + 0.5));
        }

        public string GetYText(double y)
        {
            return string.Format("{0:0.00}", y);
        }
        #endregion


        #region CreateRandomGraph
        public static List<IGraphData> GenerateRandomGraph(int numDataPoints)
        {
            Random r = new Random();

            List<IGraphData> list = new List<IGraphData>();

            float y1 = 50;
            float y2 = 0;
            int runLength = 0;
            // Yields points for x = 1 to numDataPoints - 1, so 10 gives 9 points and 1 or less
            // gives none; a run length of 0 repeats the loop without advancing.
            for (int x = 1; x < numDataPoints; )
            {
                runLength = (int)(r.NextDouble() * 100);
                runLength = Math.Min(runLength, numDataPoints - x);
                y2 = (float)(r.NextDouble() * 80) + 10; //Between [10..90]

                for (; runLength > 0; runLength--)
                {
                    // Splits the remaining gap over the steps left and scales it by a random
                    // factor from 0.5 to 1.5; y1=50, y2=70 and 4 steps add 5 × factor.
                    float val = (y2 - y1) / runLength;
                    val *= (float)(r.NextDouble() + 0.5);
                    val += y1;

                    list.Add(new BasicGraphData(x, val));

                    y1 = val;
                    x++;
                }
            }

            return list;
        }

        #endregion
    }


}
