// Stands in for Xamarin.Essentials' Clipboard: keeps the copied text and prints it.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Clipboard
    {
        public static string Text { get; private set; }

        public static Task SetTextAsync(string text)
        {
            Text = text;
            Console.WriteLine("[clipboard] " + text);
            return Task.CompletedTask;
        }
    }
}
