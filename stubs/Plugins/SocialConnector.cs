// Stand-in for the SocialConnector sharing plugin: prints what it was asked to share.
using System;

public static class SocialConnector
{
    public static void Share(string text, string url, string textureUrl)
    {
        Console.WriteLine("SocialConnector.Share text: " + text.Replace("\n", "\\n") + " url: " + url + " image: " + textureUrl);
    }
}
