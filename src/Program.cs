/*
 * Starts App on the detected platform under a classic desktop lifetime, passing the command-line
 * arguments.
 */
using Avalonia;
using System;

namespace FirstSlice;

class Program
{
    [STAThread]
    public static void Main(string[] args)
    {
        AppBuilder.Configure<App>()
            .UsePlatformDetect()
            .StartWithClassicDesktopLifetime(args);
    }
}
