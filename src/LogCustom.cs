/*
 * Passes messages on to Debug.Log.
 */
using UnityEngine;

public static class LogCustom
{
    public static void Info(string message)
    {
        Debug.Log(message);
    }
}
