/*
 * Defines a fixed table of 30 ascending experience thresholds, from 0 up to 42350.
 */
namespace App
{ // space

#region Using directives


#endregion

internal static class ExperienceTable
{ // class
    #region	Public

    #region Static

    /// <summary>
    /// The index is the position in the table; for example index 2 holds 205.
    /// </summary>
    public static int[] Thresholds =
    { // Thresholds
        0, 100, 205, 315, 435, 735, 1075, 1450, 1875, 2350, 3350, 4400, 5500, 6675, 7950, 9300, 10725, 12225, 13800, 15450, 17650, 19950, 22350,
        24850, 27450, 30150, 32950, 35850, 38850, 42350
    }; // Thresholds

    #endregion

    #endregion
} // class
} // space
