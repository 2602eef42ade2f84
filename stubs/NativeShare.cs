// Stand-in for the NativeShare plug-in (the phone's share sheet): prints what the share sheet would hold.
using System;

public static class NativeShare
{
    public static void Share(string body, string filePath, string url, string subject)
    {
        Console.WriteLine("Share sheet: subject \"" + subject + "\", text \"" + body + "\", link " + url + ", image " + filePath);
    }
}
