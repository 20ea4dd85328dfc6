using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Routes a seeker to a car door. car_points needs at least six entries: 0–3 serve the sector of
/// the same index, 4 is reached with rightSide false, and 5 with rightSide true.
/// </summary>
public class Path_find_at_car
{
    public static void GetIn(Transform[] car_points, Transform car, Transform seeker, Action<Transform[], bool> callback)
    {
        List<Transform> list = new List<Transform>();
        bool rightSide = false;
        // Sectors in car space: 0 is x<=0,z>=0; 1 is x>=0,z>=0; 2 is x>=0,z<=0; 3 is x<=0,z<=0. A
        // point on an axis takes the first match.
        Vector3 point = car.InverseTransformPoint(seeker.position);
        int sector = 0;
        if (point.x <= 0f & point.z >= 0f)
        {
            sector = 0;
        }
        else if (point.x >= 0f & point.z >= 0f)
        {
            sector = 1;
        }
        else if (point.x >= 0f & point.z <= 0f)
        {
            sector = 2;
        }
        else if (point.x <= 0f & point.z <= 0f)
        {
            sector = 3;
        }
        // An inactive point 4 forces the right side. From sectors 0 and 3 the path passes two
        // points first (0,1 or 3,2).
        if (!car_points[4].gameObject.activeSelf)
        {
            rightSide = true;
            if (sector == 0)
            {
                list.Add(car_points[0]);
                list.Add(car_points[1]);
                list.Add(car_points[5]);
            }
            else if (sector == 1)
            {
                list = comparable_path_points(car_points[1], car_points[5], seeker);
            }
            else if (sector == 2)
            {
                list = comparable_path_points(car_points[2], car_points[5], seeker);
            }
            else if (sector == 3)
            {
                list.Add(car_points[3]);
                list.Add(car_points[2]);
                list.Add(car_points[5]);
            }
        }
        else if (!car_points[5].gameObject.activeSelf)
        {
            rightSide = false;
            if (sector == 0)
            {
                list = comparable_path_points(car_points[0], car_points[4], seeker);
            }
            else if (sector == 1)
            {
                list.Add(car_points[1]);
                list.Add(car_points[0]);
                list.Add(car_points[4]);
            }
            else if (sector == 2)
            {
                list.Add(car_points[2]);
                list.Add(car_points[3]);
                list.Add(car_points[4]);
            }
            else if (sector == 3)
            {
                list = comparable_path_points(car_points[3], car_points[4], seeker);
            }
        }
        else if (sector == 0)
        {
            rightSide = false;
            list = comparable_path_points(car_points[0], car_points[4], seeker);
        }
        else if (sector == 1)
        {
            rightSide = true;
            list = comparable_path_points(car_points[1], car_points[5], seeker);
        }
        else if (sector == 2)
        {
            rightSide = true;
            list = comparable_path_points(car_points[2], car_points[5], seeker);
        }
        else if (sector == 3)
        {
            rightSide = false;
            list = comparable_path_points(car_points[3], car_points[4], seeker);
        }
        Transform[] array = new Transform[list.Count];
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = list[i];
        }
        // The callback runs synchronously before GetIn returns.
        callback(array, rightSide);
    }

    /// <summary>
    /// Always uses the right side, with the same routes as GetIn when point 4 is inactive.
    /// </summary>
    public static void GetIn_Right_door(Transform[] car_points, Transform car, Transform seeker, Action<Transform[], bool> callback)
    {
        List<Transform> list = new List<Transform>();
        Vector3 point = car.InverseTransformPoint(seeker.position);
        int sector = 0;
        if (point.x <= 0f & point.z >= 0f)
        {
            sector = 0;
        }
        else if (point.x >= 0f & point.z >= 0f)
        {
            sector = 1;
        }
        else if (point.x >= 0f & point.z <= 0f)
        {
            sector = 2;
        }
        else if (point.x <= 0f & point.z <= 0f)
        {
            sector = 3;
        }
        if (sector == 0)
        {
            list.Add(car_points[0]);
            list.Add(car_points[1]);
            list.Add(car_points[5]);
        }
        else if (sector == 1)
        {
            list = comparable_path_points(car_points[1], car_points[5], seeker);
        }
        else if (sector == 2)
        {
            list = comparable_path_points(car_points[2], car_points[5], seeker);
        }
        else if (sector == 3)
        {
            list.Add(car_points[3]);
            list.Add(car_points[2]);
            list.Add(car_points[5]);
        }
        Transform[] array = new Transform[list.Count];
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = list[i];
        }
        callback(array, true);
    }

    /// <summary>
    /// Always uses the left side, with the same routes as GetIn when point 5 is inactive.
    /// </summary>
    public static void GetIn_Left_door(Transform[] car_points, Transform car, Transform seeker, Action<Transform[], bool> callback)
    {
        List<Transform> list = new List<Transform>();
        Vector3 point = car.InverseTransformPoint(seeker.position);
        int sector = 0;
        if (point.x <= 0f & point.z >= 0f)
        {
            sector = 0;
        }
        else if (point.x >= 0f & point.z >= 0f)
        {
            sector = 1;
        }
        else if (point.x >= 0f & point.z <= 0f)
        {
            sector = 2;
        }
        else if (point.x <= 0f & point.z <= 0f)
        {
            sector = 3;
        }
        if (sector == 0)
        {
            list = comparable_path_points(car_points[0], car_points[4], seeker);
        }
        else if (sector == 1)
        {
            list.Add(car_points[1]);
            list.Add(car_points[0]);
            list.Add(car_points[4]);
        }
        else if (sector == 2)
        {
            list.Add(car_points[2]);
            list.Add(car_points[3]);
            list.Add(car_points[4]);
        }
        else if (sector == 3)
        {
            list = comparable_path_points(car_points[3], car_points[4], seeker);
        }
        Transform[] array = new Transform[list.Count];
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = list[i];
        }
        callback(array, false);
    }

    /// <summary>
    /// Goes straight to pointB when the seeker is no nearer pointA; otherwise it goes through
    /// pointA. Squared distances keep the same order: 4 m to A and 3 m to B gives 16 &gt;= 9, so
    /// only B.
    /// </summary>
    private static List<Transform> comparable_path_points(Transform pointA, Transform pointB, Transform seeker)
    {
        List<Transform> list = new List<Transform>();
        if ((pointA.position - seeker.position).sqrMagnitude >= (pointB.position - seeker.position).sqrMagnitude)
        {
            list.Add(pointB);
        }
        else
        {
            list.Add(pointA);
            list.Add(pointB);
        }
        return list;
    }
}
