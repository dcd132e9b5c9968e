using System;

// Stand-in for the phone's share sheet: prints the text it would share.
public static class MobileNative
{
    public static void ShareMessage(string message)
    {
        Console.WriteLine("[share] " + message);
    }
}
