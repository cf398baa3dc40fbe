// Stand-in support: the one log that every stand-in in stubs/ writes what it was asked to do
// (analytics events, ads, sign-in, scores, opened URLs, notifications), so that the host can
// print it and the tests can read it. Not part of any SDK.
using System.Collections.Generic;

namespace Stubs
{
    public static class StubLog
    {
        public static readonly List<string> Lines = new List<string>();

        public static void Add(string channel, string text)
        {
            lock (Lines) Lines.Add(channel + ": " + text);
        }
    }
}
