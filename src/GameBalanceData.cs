/*
 * Names a storage file but stores and exposes no values.
 */
using UnityEngine;

public class GameBalanceData
{
    private const string fileName = "GameBalanceData.bytes";

    public GameBalanceData()
    {

    }
}
