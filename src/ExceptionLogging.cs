/*
 * Appends Error and Exception log entries to a text file. On iPhone and Android the object
 * destroys itself in Awake, and on other platforms it survives scene loads. The log callback is
 * registered while the component is enabled and cleared when it is disabled.
 */
using System;
using System.IO;

using UnityEngine;

public class ExceptionLogging : MonoBehaviour
{
    private StringWriter logWriter;

    public string saveFile = "Log.txt";

    public ExceptionLogging()
    {
    }

    // Awake is called when the script instance is being loaded
    private void Awake()
    {
        if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android)
        {
            UnityEngine.Object.DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }

    private void OnEnable()
    {
        Application.RegisterLogCallback(new Application.LogCallback(this.ExceptionWriter));
    }

    private void OnDisable()
    {
        Application.RegisterLogCallback(null);
    }

    private void ExceptionWriter(string logString, string stackTrace, LogType type)
    {
        // Warnings, asserts and plain logs fall through the switch and are not written.
        switch (type)
        {
            case LogType.Error:
            case LogType.Exception:
            {
                // Each entry opens the file in Append mode and closes it at the end of the using
                // block, adding three lines: the log type, the message and the stack trace.
                using (StreamWriter streamWriter = new StreamWriter(new FileStream(this.saveFile, FileMode.Append)))
                {
                    streamWriter.WriteLine(type);
                    streamWriter.WriteLine(logString);
                    streamWriter.WriteLine(stackTrace);
                }
                break;
            }
        }
    }
}
