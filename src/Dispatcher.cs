using System;

// Stand-in for the runtime that held two hidden method bodies of FileSyncer.
// The bodies below are written from their names and their callers.
public sealed class Dispatcher
{
    private static readonly Dispatcher instance = new Dispatcher();

    public static Dispatcher kp()
    {
        return instance;
    }

    public static object kq()
    {
        return null;
    }

    // Bodies that return a value. "*Q@I8kiqBu" is ValidateSettings: a run may begin once a settings file name is given.
    public object sz(object context, string id, object[] args)
    {
        FileSyncer syncer = (FileSyncer)args[0];
        if (id == "*Q@I8kiqBu")
        {
            return syncer.configFileName != string.Empty;
        }
        throw new ArgumentException(id);
    }

    // Bodies that return nothing. "#KcE&kiqBu" is InvokeCompletion: the end of an interactive run waits for Enter.
    public void mf(object context, string id, object[] args)
    {
        if (id == "#KcE&kiqBu")
        {
            Console.ReadLine();
            return;
        }
        throw new ArgumentException(id);
    }
}
