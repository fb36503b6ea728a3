/*
 * Stores gold and diamonds in one file and raises OnChangeMoney after each write. Reads turn a
 * stored -1 into 0, and writes clamp negatives to 0 before notifying.
 */
using UnityEngine;

public class CurrencyData
{
    private const string fileName = "CurrencyData.bytes";
    private IntPersistentData gold = new IntPersistentData(fileName, "Gold");
    private IntPersistentData diamond = new IntPersistentData(fileName, "Diamond");

    public delegate void ChangeMoney(int _gold, int _diamond);
    
    public event ChangeMoney OnChangeMoney;

    public CurrencyData()
    {

    }

    public int Gold
    {
        get
        {
            if (gold.PersistentData == -1)
            {
                gold.PersistentData = 0;
            }
            return gold.PersistentData;
        }
        set
        {
            gold.PersistentData = value;
            // The clamp runs after the raw value is written, so a value of -5 ends up stored as 0.
            if (gold.PersistentData < 0)
            {
                gold.PersistentData = 0;
            }
            this.ChangedMoney();            
        }
    }

    public int Diamond
    {
        get
        {
            if (diamond.PersistentData == -1)
            {
                diamond.PersistentData = 0;
            }
            return diamond.PersistentData;
        }
        set
        {
            diamond.PersistentData = value;
            if (diamond.PersistentData < 0)
            {
                diamond.PersistentData = 0;
            }            
            this.ChangedMoney();
        }
    }

    private void ChangedMoney()
    {
        // Listeners receive both balances read through the getters, so a gold change still reports
        // the current diamonds.
        if (this.OnChangeMoney != null)
            OnChangeMoney(Gold, Diamond);
    }
}
