// The start: runs the main scene at 60 frames a second for SECONDS, holding keys, mouse buttons and axes over
// their times, and prints one line a second of what the scene is doing.
//   dotnet run --project example -- SECONDS [NAME[=VALUE]@FROM[-TO] ...]
// NAME is a KeyCode (E, Escape, Alpha1, LeftShift, Mouse1, ...), an axis (Horizontal, Vertical, Mouse X, Mouse Y,
// Fire1, Jump; VALUE defaults to 1) or Scroll; without TO it is held for one frame.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

static class Program
{
    class Hold
    {
        public string name;
        public float value = 1, from, to;
        public bool on;

        public void Apply(float time)
        {
            bool active = time >= from - 1e-4f && time < to - 1e-4f;
            bool isKey = Enum.TryParse(name, out KeyCode key);
            if (name == "Scroll") { if (active) Host.Scroll(value); }
            else if (active != on && isKey) { if (active) Host.Press(key); else Host.Release(key); }
            else if (active != on) Host.SetAxis(name, active ? value : 0);
            on = active;
        }
    }

    static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static Hold Parse(string arg)
    {
        string[] at = arg.Split('@');
        string[] nv = at[0].Split('=');
        string[] range = at[1].Split('-');
        var hold = new Hold { name = nv[0], from = Num(range[0]) };
        if (nv.Length > 1) hold.value = Num(nv[1]);
        hold.to = range.Length > 1 ? Num(range[1]) : hold.from + 1 / 60f;
        return hold;
    }

    static int Main(string[] args)
    {
        float seconds = args.Length > 0 ? Num(args[0]) : 10;
        var holds = args.Skip(1).Select(Parse).ToList();
        MainScene.Build();
        const float dt = 1 / 60f;
        int frames = (int)Math.Round(seconds * 60);
        for (int frame = 0; frame < frames && !Host.QuitRequested; frame++)
        {
            foreach (var hold in holds) hold.Apply(frame * dt);
            Host.Step(dt);
            if ((frame + 1) % 60 == 0) Console.WriteLine(MainScene.Current.Describe());
        }
        if (Host.QuitRequested) Console.WriteLine("quit");
        return 0;
    }
}
