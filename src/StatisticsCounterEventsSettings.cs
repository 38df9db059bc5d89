/*
 * Static threshold lists for counted statistics events, one list per counted action. Each list is
 * ascending and is a public mutable field.
 */
using System.Collections.Generic;

internal static class StatisticsCounterEventsSettings
{
    /// <summary>
    /// Steps by one from 1 to 10, then by five up to 50, then jumps to 100.
    /// </summary>
    public static List<int> InterstitialAdShown = new List<int>() { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 15, 20, 25, 30, 35, 40, 45, 50, 100 };

    public static List<int> RewardableAdShown = new List<int>() { 1, 2, 3, 4, 5, 10, 15, 20, 35, 50, 75, 100 };

    /// <summary>
    /// Covers the widest range, reaching 500 shows.
    /// </summary>
    public static List<int> AdShown = new List<int>() { 1, 2, 3, 4, 5, 10, 15, 20, 35, 50, 100, 200, 350, 500 };

    public static List<int> TimesTDMStartButtonPress = new List<int>() { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 15, 20, 50, 75 };

    public static List<int> TimesFFAStartButtonPress = new List<int>() { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 15, 20, 50, 75 };

    public static List<int> GlobalZFrags = new List<int>() { 1, 5, 10, 15, 25, 50, 100, 250, 500, 1000, 2000, 5000, 7500, 10000, 15000 };

    /// <summary>
    /// Same steps as GlobalZFrags, but it ends at 10000.
    /// </summary>
    public static List<int> GlobalPFrags = new List<int>() { 1, 5, 10, 15, 25, 50, 100, 250, 500, 1000, 2000, 5000, 7500, 10000 };
}
