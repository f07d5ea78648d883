// Stand-in for the bought ad service: not the service. ShowNow writes to standard output that an ad
// was shown, and nothing more.
using System;

public class MIBEVO_Show
{
    public static MIBEVO_Show Instance { get; } = new MIBEVO_Show();

    public bool show_on_timer;

    public void ShowNow() => Console.WriteLine("[ad shown]");
}
