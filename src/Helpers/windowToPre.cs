using System;
using System.Windows;

public static class windowToPre
{
    /// <summary>Runs the action on the window's thread and waits for it.</summary>
    public static void InvokeNoReturn(Window w, Action a)
    {
        w.Dispatcher.Invoke(a);
    }
}
