// The program's start: loads the scene and plays it with commands typed on standard input, one a line,
// until its end or quit: tap X Y, wait S, pause, screen.
using System;
using System.Globalization;

public static class Program {
    public static void Main() {
        Scene.load();
        Console.WriteLine("tap X Y | wait S | pause | screen | quit");
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit") {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            float x = 0f, y = 0f;
            if (words.Length == 3 && words[0] == "tap" && number(words[1], out x) && number(words[2], out y)) {
                Scene.tap(x, y);
            } else if (words.Length == 2 && words[0] == "wait" && number(words[1], out x)) {
                Scene.run(x);
            } else if (line.Trim() == "pause") {
                Scene.pause();
            } else if (line.Trim() == "screen") {
                Console.Write(Scene.screen());
            } else if (words.Length > 0) {
                Console.WriteLine("can't read: " + line);
            }
        }
    }

    static bool number(string word, out float value) {
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }
}
