/*
 * Holds three identical tables of frame-rate bands. Each key is the first value of a band and each
 * value its last: 5–10, 11–15, 16–20, 21–25, 26–30 and 31–60. Rates below 5 or above 60 fall
 * outside every band.
 */
using System.Collections.Generic;

public static class StatisticsFpsRanges
{
    public static readonly Dictionary<int, int> FPS_CHECK_1_ranges = new Dictionary<int, int>
    {
        { 5, 10 }, { 11, 15 }, { 16, 20 }, { 21, 25 }, { 26, 30 }, { 31, 60 }
    };
    public static readonly Dictionary<int, int> FPS_CHECK_2_ranges = new Dictionary<int, int>
    {
        { 5, 10 }, { 11, 15 }, { 16, 20 }, { 21, 25 }, { 26, 30 }, { 31, 60 }
    };
    public static readonly Dictionary<int, int> FPS_CHECK_3_ranges = new Dictionary<int, int>
    {
        { 5, 10 }, { 11, 15 }, { 16, 20 }, { 21, 25 }, { 26, 30 }, { 31, 60 }
    };
}
