using System;
using System.Threading;

/// <summary>
/// Runs one adb command on a worker thread. When it ends, OnCompleted and CmdFinished are raised
/// on that thread with the output as sender; a handler added after the end is called at once.
/// </summary>
public class CommandRunner
{
    public delegate void CommandCompletedHandler(object sender, EventArgs e);

    private readonly object gate = new object();
    private CommandCompletedHandler completed;
    private EventHandler finished;
    private string output;
    private bool done;

    public CommandRunner(string adbArgs)
    {
        new Thread(() =>
        {
            string result;
            try
            {
                result = AdbHelper.AdbCmd(adbArgs);
            }
            catch (Exception ex)
            {
                result = "failed: " + ex.Message;
            }
            CommandCompletedHandler c;
            EventHandler f;
            lock (gate)
            {
                output = result;
                done = true;
                c = completed;
                f = finished;
            }
            c?.Invoke(result, EventArgs.Empty);
            f?.Invoke(result, EventArgs.Empty);
        }) { IsBackground = true }.Start();
    }

    public event CommandCompletedHandler OnCompleted
    {
        add { if (!Add(ref completed, value)) value(output, EventArgs.Empty); }
        remove { lock (gate) completed -= value; }
    }

    public event EventHandler CmdFinished
    {
        add { if (!Add(ref finished, value)) value(output, EventArgs.Empty); }
        remove { lock (gate) finished -= value; }
    }

    /// <summary>Adds the handler while the command runs; false when it has already ended.</summary>
    private bool Add<T>(ref T handlers, T value) where T : Delegate
    {
        lock (gate)
        {
            if (!done)
            {
                handlers = (T)Delegate.Combine(handlers, value);
            }
            return !done;
        }
    }
}
