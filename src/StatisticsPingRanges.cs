/*
 * Holds three identical tables of ping bands, with each key as the start of a band and each value
 * its end: 0–30, 31–50, 51–100, 101–150 and 151–500. Pings above 500 fall outside every band.
 */
using System.Collections.Generic;

public static class StatisticsPingRanges
{
    public static readonly Dictionary<int, int> PING_CHECK_1_ranges = new Dictionary<int, int>
    {
        { 0, 30 }, { 31, 50 }, { 51, 100 }, { 101, 150 }, { 151, 500 }
    };
    public static readonly Dictionary<int, int> PING_CHECK_2_ranges = new Dictionary<int, int>
    {
        { 0, 30 }, { 31, 50 }, { 51, 100 }, { 101, 150 }, { 151, 500 }
    };
    public static readonly Dictionary<int, int> PING_CHECK_3_ranges = new Dictionary<int, int>
    {
        { 0, 30 }, { 31, 50 }, { 51, 100 }, { 101, 150 }, { 151, 500 }
    };
}
