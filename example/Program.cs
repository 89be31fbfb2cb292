// The host's part: loads the town and plays it from standard input, one line a frame (a leading
// count repeats the line), printing after each line what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Whether the mouse was held on the last frame of the previous line. A "hold" line that
    /// follows another "hold" line does not press the button again, so one long drag can span
    /// several input lines.
    /// </summary>
    static bool mouseWasHeld;
    /// <summary>
    /// The town whose layout was last printed. It starts null, so the layout prints before the
    /// first screen, and it prints again whenever a scene load replaces Town.Current.
    /// </summary>
    static Town shown;

    public static void Main()
    {
        Town.Load();
        string line;
        // Input ends the run at end of file, or once Application.Quit has cleared isPlaying.
        while (Application.isPlaying && (line = Console.ReadLine()) != null)
        {
            string screen = Play(line);
            // This is checked after Play, so a reload caused by this very line prints the new
            // town's layout ahead of its first screen.
            if (shown != Town.Current)
                Console.WriteLine(Describe());
            Console.WriteLine(screen);
        }
    }

    /// <summary>Plays one line of input and tells what the screen then shows.</summary>
    public static string Play(string line)
    {
        // Lowercasing makes every word and button name match regardless of case.
        List<string> words = line.ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
        int frames = 1;
        // A leading number is a frame count: "3 w shift" gives frames = 3 and words [w, shift].
        // TryParse leaves 0 in frames when it fails, hence the reset. "0 w" or a negative count
        // runs no frames, though a button named on that line is still pressed.
        if (words.Count > 0 && int.TryParse(words[0], out frames))
            words.RemoveAt(0);
        else
            frames = 1;
        // The remaining words are joined so that button names of several words, such as "how to
        // play", match in one lookup.
        string button = string.Join(" ", words);
        Town town = Town.Current;
        bool onMenu = town.Menu.mainUI.activeInHierarchy, onEnd = town.End.gameObject.activeInHierarchy;
        // Each button maps to null when its screen is hidden, so a name that is known but off
        // screen is reported rather than read as keys. "exit" belongs to the menu while it shows,
        // and otherwise to the end screen.
        var buttons = new Dictionary<string, Action>
        {
            ["start"] = onMenu ? town.Menu.StartButton : null,
            ["how to play"] = onMenu ? town.Menu.HowToPlay : null,
            ["credits"] = onMenu ? town.Menu.Credits : null,
            ["exit"] = onMenu ? town.Menu.ExitButton : onEnd ? town.End.Exit : null,
            ["play again"] = onEnd ? town.End.PlayAgain : null,
        };
        string note = "";
        // A button is pressed by calling its handler directly, not by clicking at a screen point.
        // Clearing the words keeps its name from being parsed as keys, but the line's frames still
        // run with no input.
        if (buttons.TryGetValue(button, out Action click))
        {
            if (click == null)
                note = "(no " + button + " button on screen) ";
            click?.Invoke();
            words.Clear();
        }
        var keys = new List<KeyCode>();
        bool clicked = false, held = false;
        float mouseX = 0, mouseY = 0;
        for (int i = 0; i < words.Count; i++)
            switch (words[i])
            {
                case "w": keys.Add(KeyCode.W); break;
                case "a": keys.Add(KeyCode.A); break;
                case "s": keys.Add(KeyCode.S); break;
                case "d": keys.Add(KeyCode.D); break;
                case "e": keys.Add(KeyCode.E); break;
                case "shift": keys.Add(KeyCode.LeftShift); break;
                case "click": clicked = true; break;
                case "hold": held = true; break;
                case "wait": break;
                // "mouse x y" sets the look axes for every frame of the line; "mouse 5 -2" gives
                // Mouse X 5 and Mouse Y -2. With fewer than two words after it, "mouse" falls
                // through to the unknown-word note.
                case "mouse" when i + 2 < words.Count:
                    mouseX = float.Parse(words[++i], CultureInfo.InvariantCulture);
                    mouseY = float.Parse(words[++i], CultureInfo.InvariantCulture);
                    break;
                default: note += "(unknown word " + words[i] + ") "; break;
            }
        // Keys are held on every frame but pressed only on the first. "5 click" presses and holds
        // the button on frame 1 and releases it for frames 2 to 5. "hold" keeps it held on all
        // frames, but presses it only when the previous line's last frame had it up.
        for (int frame = 0; frame < frames && Application.isPlaying; frame++)
        {
            bool first = frame == 0;
            Input.SetFrame(keys, first ? keys : new List<KeyCode>(), held || (clicked && first), first && (clicked || (held && !mouseWasHeld)), mouseX, mouseY);
            mouseWasHeld = held;
            Engine.RunFrame();
        }
        // Notes about missing buttons or unknown words lead the report.
        return note + Show();
    }

    /// <summary>
    /// The fill from 0 to 1 becomes a whole percent, so 0.456 gives "46%". Math.Round rounds halves
    /// to even, so 0.125 gives "12%".
    /// </summary>
    static string Percent(float fill) => ((int)Math.Round(fill * 100)) + "%";

    /// <summary>
    /// Only the ground-plane position is printed, x then z to one decimal, in invariant culture;
    /// height is dropped.
    /// </summary>
    static string Flat(Transform t) => FormattableString.Invariant($"({t.position.x:F1}, {t.position.z:F1})");

    /// <summary>What the screen shows and the speakers play now.</summary>
    public static string Show()
    {
        Town town = Town.Current;
        StartMenu menu = town.Menu;
        var parts = new List<string>();
        if (menu.gameObject.activeInHierarchy)
            parts.Add(menu.howToPlay.activeSelf ? "how to play 1" : menu.howToPlay2.activeSelf ? "how to play 2" : menu.credits.activeSelf ? "credits" : "menu");
        if (town.HelpScreen1.activeInHierarchy)
            parts.Add("help 1");
        if (town.HelpScreen2.activeInHierarchy)
            parts.Add("help 2 with " + Town.Get<GameObject>(town.HelpScreen2.transform.parent.GetComponent<HelpScreens>(), "objectToFind").name + " spinning");
        if (town.End.gameObject.activeInHierarchy)
            parts.Add("end: " + town.End.resultSprite.sprite.name);
        if (town.Clock.text != "")
            parts.Add("clock " + town.Clock.text);
        parts.Add((town.Crosshair.enabled ? "crosshair, " : "") + (Cursor.lockState == CursorLockMode.Locked ? "cursor locked" : "cursor free"));
        Camera camera = Camera.main;
        parts.Add("at " + Flat(town.Player.transform) + " looking " + camera.transform.forward);
        var hands = town.Player.GetComponent<CharacterInteractions>();
        // The held mail and gift are private fields of CharacterInteractions, read by reflection.
        if (Town.Get<bool>(hands, "holdingMail"))
            parts.Add("holding letter " + Town.Get<GameObject>(hands, "clickedMail").name);
        if (Town.Get<bool>(hands, "holdingGift"))
            parts.Add("holding gift " + Town.Get<GameObject>(hands, "clickedGift").name);
        // The same screen-point ray the player aims with, limited to the mail layer and 3000
        // units, names what is under the crosshair.
        if (Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, 3000f, 1 << Town.MailLayer))
            parts.Add("aiming at " + hit.transform.name);
        foreach (Mailbox box in town.Mailboxes.Where(box => box.mailboxUI.activeInHierarchy))
            parts.Add("prompt at " + box.name);
        // Only letters within 8 units of the player are listed, to keep the line short.
        foreach (Mail letter in UnityEngine.Object.FindObjectsOfType<Mail>().Where(mail => Vector3.Distance(mail.transform.position, town.Player.transform.position) < 8))
            parts.Add("letter " + letter.name + " at " + Flat(letter.transform));
        parts.Add("markers " + town.Mailboxes.Count(box => Town.Get<Image>(box, "worldSpaceMarker").enabled));
        if (town.SeenMeter.enabled)
            parts.Add("seen " + Percent(town.SeenMeter.fillAmount));
        if (town.StaminaBar.enabled)
            parts.Add("stamina " + Percent(town.StaminaBar.fillAmount));
        if (town.WatcherBar.enabled)
            parts.Add("neighbour peeking " + Percent(town.WatcherBar.fillAmount));
        AudioManager sound = AudioManager.audioManager;
        // Music 2 counts as playing only when the mixer reports Music2Vol above -80 dB. If that
        // parameter was never set, GetFloat fails and "music 1" is reported.
        parts.Add(sound.mixer.GetFloat("Music2Vol", out float second) && second > -80 ? "music 2" : "music 1");
        foreach (AudioSource effect in new[] { sound.Poof, sound.Impact, sound.Footstep }.Where(effect => effect.isPlaying))
        {
            parts.Add("sound " + (effect == sound.Poof ? "poof" : effect == sound.Impact ? "impact" : "footstep"));
            // Stopping each reported effect means a sound shows once, on the line where it began,
            // and again only if the scripts play it anew.
            effect.Stop();
        }
        parts.Add("car " + Flat(town.Car.transform));
        parts.Add("neighbour " + Flat(town.Neighbour.transform) + (town.Neighbour.GetComponent<Animator>().GetBool("Walking") ? " walking" : " standing"));
        parts.Add("lamp " + town.LampGlow.GetColor("_Color"));
        return string.Join(" | ", parts);
    }

    /// <summary>The town as it was laid out at load.</summary>
    static string Describe()
    {
        // Recording the town here means its layout prints once per load.
        shown = Town.Current;
        // For each plot, every child is listed with the texture of its renderer's material, its
        // height and its x scale, joined with "and". Plots are then joined with ";". Each child
        // must have a MeshRenderer whose material has a texture.
        IEnumerable<string> plots = shown.Plots.Select(plot => string.Join(" and ", plot.transform.Cast<Transform>().Select(thing =>
            FormattableString.Invariant($"{thing.name} {thing.GetComponent<MeshRenderer>().material.mainTexture.name} at height {thing.position.y:F2} scale {thing.localScale.x:F2}"))));
        // The lost item shown is the first child of LostItemUI.
        return "town: " + string.Join("; ", plots) + " | lost item shown: " + shown.LostItemUI.transform.Cast<Transform>().First().name;
    }
}
