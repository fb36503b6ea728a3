/*
 * Keeps a single stored local time value in its own file, read and written without change.
 */
using UnityEngine;
using System;

public class ClockData
{
    private const string fileName = "ClockData.bytes";

    private DateTimePersistentData localTime = new DateTimePersistentData(fileName, "LocalTime");

    public ClockData()
    {

    }

    public DateTime LocalTime
    {
        get { return localTime.PersistentData; }
        set { localTime.PersistentData = value; }
    }
}
