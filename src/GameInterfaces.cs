/*
 * Declares small interfaces for accelerometer input, loading overlays, movement, and restoring and
 * completing store purchases.
 */
using UnityEngine;

public interface IAccelerometerProcesor
{
    void Accelerate(Vector3 acceleration);
}

public interface ICustomLoader
{
    void ActivateOverlay();
    void DeactivateOverlay();
}

public interface IMovement
{
    void Move(Vector3 pos);
    void MoveTo(Vector3 pos);
}

public interface IRestoreTransactions
{
    void RestoreTransactions(string[] productIDs);
}

public interface ITransactionCallback
{
    /// <summary>
    /// Receives the finished purchase's product, price, currency, receipt and signature, all as
    /// strings.
    /// </summary>
    void TransactionFinished(string productID, string price, string currency, string receipt, string signature);
}
