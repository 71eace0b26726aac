/*
 * Filters coordinate entries by coordinate number. One method returns every matching entry, the
 * other only whether any match exists. Both assert that the number is positive.
 */
using System.Collections.Generic;

/// <summary>
/// コーディネートユーティリティ
/// </summary>
public static class CoordinateUtility
{
    /// <summary>
    /// Example: entries numbered {1, 2, 1} with id 1 give the first and third entries, in their
    /// original order.
    /// </summary>
    public static List<AvatarCoordinate.Coordinate> GetCoordinateAvatar(List<AvatarCoordinate.Coordinate> closets, int id)
    {
        Utility.ASSERT(id > 0);
        List<AvatarCoordinate.Coordinate> results = new List<AvatarCoordinate.Coordinate>();
        foreach (AvatarCoordinate.Coordinate c in closets)
        {
            if (c.COORDINATE_NUMBER == id)
            {
                results.Add(c);
            }
        }
        return results;
    }

    public static bool IsCoordinateAvatar(List<AvatarCoordinate.Coordinate> closets, int id)
    {
        Utility.ASSERT(id > 0);
        foreach (AvatarCoordinate.Coordinate c in closets)
        {
            if (c.COORDINATE_NUMBER == id)
            {
                return true;
            }
        }
        return false;
    }
}
