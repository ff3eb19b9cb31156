/*
 * Holds a single static UIPathManager shared across the program.
 */
using UnityEngine;

public class DataManager
{
    public DataManager()
    {
    }

    public static UIPathManager uiPathManager = new UIPathManager();
}
