// The start, standing in for Android: creates MainActivity, runs its OnCreate, then reads one command a
// line as a finger or a phone button would act on the pages now shown, and runs OnDestroy at the end of input.
using System;
using System.Globalization;
using System.Threading;
using Android.App;
using Emotion_Equalizer.Droid;
using Xamarin.Forms.Platform.Android;

var activity = new MainActivity();
activity.PerformCreate(null);
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Trim().Split(' ', 2);
    string rest = words.Length > 1 ? words[1] : "";
    try
    {
        switch (words[0])
        {
            case "tap": Screen.Tap(rest); break;
            case "type":
                string[] entry = rest.Split(' ', 2);
                Screen.Type(entry[0], entry.Length > 1 ? entry[1] : "");
                break;
            case "drag":
                string[] slider = rest.Split(' ');
                Screen.Drag(slider[0], double.Parse(slider[1], CultureInfo.InvariantCulture));
                break;
            case "back": activity.OnBackPressed(); break;
            case "notify":
                if (!NotificationManager.Press(rest)) Console.WriteLine("no notification action " + rest);
                break;
            case "wait": Thread.Sleep(TimeSpan.FromSeconds(double.Parse(rest, CultureInfo.InvariantCulture))); break;
            case "show": Screen.Show(); break;
            case "": break;
            default: Console.WriteLine("commands: tap TEXT, type NAME TEXT, drag NAME SECONDS, back, notify ACTION, wait SECONDS, show"); break;
        }
    }
    catch (Exception e) when (e is InvalidOperationException || e is FormatException || e is IndexOutOfRangeException)
    {
        Console.WriteLine(e.Message);
    }
}
activity.PerformDestroy();
