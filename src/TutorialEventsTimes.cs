/*
 * Two fixed lookup tables mapping integer keys to float values. Keys 4–8 and keys 26–30 both map
 * to 20, 40, 60, 90 and 120.
 */
using System.Collections.Generic;

public static class TutorialEventsTimes
{
    /// <summary>
    /// readonly fixes only the reference, so entries can still be added or changed at runtime.
    /// </summary>
    public static readonly Dictionary<int, float> TUTORIAL_EVENTS_TIMES_GAME_1 = new Dictionary<int, float>
    {
        {4, 20},
        {5, 40},
        {6, 60},
        {7, 90},
        {8, 120}
    };

    public static readonly Dictionary<int, float> TUTORIAL_EVENTS_TIMES_GAME_2 = new Dictionary<int, float>
    {
        {26, 20},
        {27, 40},
        {28, 60},
        {29, 90},
        {30, 120}
    };
}
