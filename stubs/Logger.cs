// A replacement for SpaceApe.Logger: warnings go to standard error with their channel.
using System;

namespace SpaceApe.Logger
{
    public static class Logger
    {
        public static void Warn(string channel, Exception exception)
        {
            WarnCh(channel, null, exception);
        }

        public static void WarnCh(string channel, string message)
        {
            WarnCh(channel, message, null);
        }

        public static void WarnCh(string channel, string message, Exception exception)
        {
            Console.Error.WriteLine("WARN [" + channel + "] " + message + " " + exception);
        }
    }
}
