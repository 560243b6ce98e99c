// Stand-in for UniClipboard (the clipboard plug-in): a clipboard kept in memory.
public static class UniClipboard
{
    private static string _text = "";

    public static void SetText(string str) { _text = str ?? ""; }
}
