// The start: plays the host's part. It loads the intro, then reads typed commands, one a line,
// until quit or the end of input.
using System;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Invariant culture lets float.TryParse read a dot as the decimal mark, so "wait 0.5" parses on
// any machine, and makes the F2 output below print dots.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Scenes.Register();
Host.Load("intro");
string line;
// The loop ends when Application.Quit sets QuitRequested or when ReadLine returns null at the end
// of input.
while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
{
    // The line splits into at most two parts, the command and the rest, so an object name with
    // spaces reaches the argument whole.
    string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    string argument = words.Length > 1 ? words[1].Trim() : "";
    float number;
    switch (words[0])
    {
        case "click":
            // A click presses and then releases, and the release is sent only if the press found
            // an active object of that name.
            if (Host.MouseDown(argument)) Host.MouseUp(argument);
            else Console.WriteLine("No active object named " + argument);
            break;
        case "hold":
            if (!Host.MouseDown(argument)) Console.WriteLine("No active object named " + argument);
            break;
        case "release":
            if (!Host.MouseUp(argument)) Console.WriteLine("No active object named " + argument);
            break;
        case "wait":
            // Host.Run rounds to whole 0.02 s frames, so "wait 0.5" runs 25 frames and "wait
            // 0.005" runs none.
            if (float.TryParse(argument, out number)) Host.Run(number);
            else Console.WriteLine("wait takes a number of seconds");
            break;
        case "turn":
            // Only active objects are searched, so a Player that is switched off reads as missing.
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if (player == null) Console.WriteLine("No Player in this scene");
            else if (float.TryParse(argument, out number))
                player.transform.Rotate(new Vector3(0f, number, 0f));
            else Console.WriteLine("turn takes a number of degrees");
            break;
        case "look":
            Look();
            break;
        case "quit":
            return;
        default:
            Console.WriteLine("Unknown command " + words[0] + " (click, hold, release, wait, turn, look, quit)");
            break;
    }
}

static void Look()
{
    Color ambient = RenderSettings.ambientLight;
    Console.WriteLine($"scene {Host.SceneName}, ambient light ({ambient.r:F2}, {ambient.g:F2}, {ambient.b:F2})");
    foreach (GameObject o in Host.Objects)
    {
        if (!o.activeSelf) continue;
        string shows = "";
        TextMeshPro text = o.GetComponent<TextMeshPro>();
        // Line breaks in the text become spaces so each object stays on one output line; a null
        // text prints as empty quotes.
        if (text != null) shows += $" text \"{text.text?.Replace('\n', ' ')}\"";
        TextMeshProUGUI uiText = o.GetComponent<TextMeshProUGUI>();
        if (uiText != null) shows += $" text \"{uiText.text}\"";
        RawImage image = o.GetComponent<RawImage>();
        if (image != null) shows += $" image {image.texture?.name} alpha {image.color.a:F2}";
        Light light = o.GetComponent<Light>();
        if (light != null) shows += light.enabled ? $" light on, intensity {light.intensity:F1}" : " light off";
        AudioSource sound = o.GetComponent<AudioSource>();
        if (sound != null && sound.isPlaying) shows += $" sound playing, volume {sound.volume:F2}";
        Vector3 p = o.transform.position;
        Console.WriteLine($"  {o.name} at ({p.x:F2}, {p.y:F2}, {p.z:F2}) rotation {Angles(o.transform.rotation)}{shows}");
    }
}

// Euler angles in whole degrees, 0 to 359, for a rotation that turns about Z, then X, then Y.
static string Angles(Quaternion q)
{
    // The angles come from where the rotation sends the axes: pitch from the height of forward,
    // yaw from its heading in the x-z plane, roll from how far right tilts against up. A quarter
    // turn about Y sends forward to (1, 0, 0) and right to (0, 0, -1), which gives (0, 90, 0).
    // Clamp keeps rounding just past 1 from giving NaN in Asin.
    Vector3 forward = q * new Vector3(0f, 0f, 1f), up = q * new Vector3(0f, 1f, 0f), right = q * new Vector3(1f, 0f, 0f);
    return $"({Degrees(MathF.Asin(Math.Clamp(-forward.y, -1f, 1f)))}, {Degrees(MathF.Atan2(forward.x, forward.z))}, {Degrees(MathF.Atan2(right.y, up.y))})";
}

// C# % keeps the sign, so 360 is added first: -90 becomes 270 % 360 = 270, and 90 becomes 450 %
// 360 = 90.
static int Degrees(float radians) => ((int)MathF.Round(radians * 180f / MathF.PI) + 360) % 360;
