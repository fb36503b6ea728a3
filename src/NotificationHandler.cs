using System;
using com.zaltelio.standards;
using UnityEngine;

/// <summary>
/// Schedules the local notification that tells the player a forge has finished. Its id is kept in
/// LocalSaveData.LocalData.ForgeNotificationIDs, per forge, so BlacksmithController can cancel it on
/// a rush.
/// </summary>
public class NotificationHandler : Singleton<NotificationHandler>
{
    /// <summary>
    /// Called after a forge purchase has been saved in LocalGameData.BlacksmithData: the forge just
    /// bought is the one of that booster type with the latest purchase time.
    /// </summary>
    public void ScheduleForgeNotification(int boosterType)
    {
        if (!LocalSaveData.LocalData.CanNotify || LocalGameData.BlacksmithData.ForgeList == null)
        {
            return;
        }

        Game.Backend.DataModels.BlacksmithData.ForgeData[] forges = LocalGameData.BlacksmithData.ForgeList;
        int forgeIndex = -1;
        for (int i = 0; i < forges.Length; i++)
        {
            if (forges[i].BoosterType == boosterType && (forgeIndex == -1 || forges[i].PurchaseTime > forges[forgeIndex].PurchaseTime))
            {
                forgeIndex = i;
            }
        }
        if (forgeIndex == -1)
        {
            return;
        }

        int seconds = (int)Math.Ceiling((forges[forgeIndex].FinishJobTime - DateTime.UtcNow).TotalSeconds);
        if (seconds <= 0)
        {
            return;
        }

        int id = SA.Common.Util.IdFactory.NextId;
        AndroidNotificationManager.Instance.ScheduleLocalNotification(new AndroidNotificationBuilder(id,
            LocalizationManager.GetKeys(LangKeys.Forge), LocalizationManager.GetKeys(LangKeys.NotificationMsg), seconds));

        // The array is read and written back whole, so the change is saved.
        int[] ids = LocalSaveData.LocalData.ForgeNotificationIDs;
        if (forgeIndex < ids.Length)
        {
            ids[forgeIndex] = id;
            LocalSaveData.LocalData.ForgeNotificationIDs = ids;
        }
    }
}
