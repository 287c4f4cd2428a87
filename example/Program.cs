/*
 * Main reads the console a line at a time, splits each line on spaces and hands the words to Run,
 * which picks an action from the first word. Run relies on Find to turn a name into a live object
 * and on Value to turn a typed word into a bool, an int or the word itself. An exception from any
 * command is printed after "! " and the loop goes on. PlayerPrefs are saved after every non-blank
 * line, including lines that failed, and once more when input ends or quit is typed.
 */
using System;
using System.Globalization;
using System.Linq;
using Prime31;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: plays Unity's part for the game's scripts. It builds the menu or arena scene, runs
/// frames on the engine stand-in and passes on what the player does, one command a line.
/// </summary>
static class Program
{
    const string Help = "commands: menu | arena | click NAME[#N] | send NAME METHOD [ARG] | wait SECONDS | touch NAME OTHER | hit CAR CHUNKS ATTACKER | speed NAME KMH | show NAME | pref KEY VALUE | prefs | score BOARD NAME VALUE | quit";

    static void Main(string[] args)
    {
        // The first command-line argument names the prefs file; without one, playerprefs.txt is
        // used.
        PlayerPrefs.UseFile(args.Length > 0 ? args[0] : "playerprefs.txt");
        Scenes.SetLayers();
        Console.WriteLine(Help);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            // Redirected input is not shown by the terminal, so each command is echoed before its
            // output to keep the transcript readable.
            if (Console.IsInputRedirected)
            {
                Console.WriteLine("> " + line);
            }
            // quit leaves the loop without calling Run, and the save after the loop still runs.
            if (words[0] == "quit")
            {
                break;
            }
            try
            {
                Run(words);
                // What the player did shows on the next frame, as in a running game.
                if (words[0] == "click" || words[0] == "send" || words[0] == "touch" || words[0] == "hit")
                {
                    Engine.Run(0f);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("! " + e.Message);
            }
            // This save sits outside the try, so whatever a failing command stored before it threw
            // is still written out.
            PlayerPrefs.Save();
        }
        PlayerPrefs.Save();
    }

    static void Run(string[] w)
    {
        // A missing word, such as click with no name, throws IndexOutOfRangeException, which Main
        // catches and prints.
        switch (w[0])
        {
            case "menu":
                Scenes.Menu();
                break;
            case "arena":
                Scenes.Arena();
                break;
            case "click":
                Click(Find(w[1]));
                break;
            case "send":
                Find(w[1]).SendMessage(w[2], w.Length > 3 ? Value(w[3]) : null);
                break;
            case "wait":
                Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture));
                break;
            case "touch":
                Touch(Find(w[1]), Find(w[2]));
                break;
            case "hit":
                // The attacker must have a child named Exploder, as every car made by Scenes.Car
                // has; that child's object goes to UpdateChunks with the chunk count.
                Find(w[1]).GetComponent<VoxelDamageManager>().UpdateChunks(int.Parse(w[2]), Find(w[3]).transform.Find("Exploder").gameObject);
                break;
            case "speed":
                // The controller's speed field is set directly, and Main runs no frame after it,
                // unlike click, send, touch and hit.
                Find(w[1]).GetComponent<EVP.VehicleController>().speed = float.Parse(w[2], CultureInfo.InvariantCulture);
                break;
            case "show":
                Show(Find(w[1]).transform, "");
                break;
            case "pref":
                // A whole number is stored as an int; anything else, true and false included, is
                // stored as the typed text. The key gets Scenes.Prefix, so pref WarMode 1 stores
                // the int 1 under va_WarMode, which Showroom reads with GetInt.
                object value = Value(w[2]);
                if (value is int)
                    PlayerPrefs.SetInt(Scenes.Prefix + w[1], (int)value);
                else
                    PlayerPrefs.SetString(Scenes.Prefix + w[1], w[2]);
                break;
            case "prefs":
                foreach (var entry in PlayerPrefs.Entries)
                    Console.WriteLine(entry.Key + " = " + entry.Value);
                break;
            case "score":
                PlayGameServices.AddScore(w[1], w[2], long.Parse(w[3]));
                break;
            default:
                Console.WriteLine(Help);
                break;
        }
    }

    /// <summary>
    /// Example: true gives the bool true and 42 the int 42, while 4.5 and abc stay strings because
    /// int.TryParse takes only whole numbers.
    /// </summary>
    static object Value(string word)
    {
        int number;
        if (word == "true" || word == "false")
            return word == "true";
        return int.TryParse(word, out number) ? (object)number : word;
    }

    /// <summary>NAME, or NAME#N for the Nth object of that name; live objects come first. With no
    /// object of that name, an instance of it, NAME(Clone), is taken.</summary>
    static GameObject Find(string name)
    {
        string[] parts = name.Split('#');
        // For Opponent#2, n is 2 and Skip passes over the first match; text after # that is not a
        // number makes int.Parse throw.
        int n = parts.Length > 1 ? int.Parse(parts[1]) : 1;
        // The (Clone) name is tried only when no object has the bare name, so an object with the
        // plain name hides clones of it.
        string wanted = Engine.Objects.Any(g => g.name == parts[0]) ? parts[0] : parts[0] + "(Clone)";
        GameObject go = Engine.Objects.Where(g => g.name == wanted).Skip(n - 1).FirstOrDefault();
        if (go == null)
        {
            throw new ArgumentException("no object " + name);
        }
        return go;
    }

    static void Click(GameObject go)
    {
        Button button = go.GetComponent<Button>();
        // A press needs a Button that is interactable, on an object active in the hierarchy;
        // otherwise no listener is invoked.
        if (button == null || !button.interactable || !go.activeInHierarchy)
        {
            Console.WriteLine(go.name + " cannot be pressed");
            return;
        }
        button.onClick.Invoke();
    }

    /// <summary>A trigger gets OnTriggerEnter with the other's collider; otherwise a collision at
    /// the other's position. There is no contact when either collider is off or the other has none.</summary>
    static void Touch(GameObject go, GameObject other)
    {
        Collider own = go.GetComponent<Collider>();
        Collider theirs = other.GetComponent<Collider>();
        // go may lack a collider and still be touched, but the other object needs an enabled
        // collider, and a disabled collider on go also blocks contact.
        if ((own != null && !own.enabled) || theirs == null || !theirs.enabled)
        {
            Console.WriteLine("no contact between " + go.name + " and " + other.name);
            return;
        }
        if (own != null && own.isTrigger)
        {
            // DontRequireReceiver means an object with no handler ignores the message instead of
            // raising an error.
            go.SendMessage("OnTriggerEnter", theirs, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            go.SendMessage("OnCollisionEnter", new Collision(other, other.transform.position), SendMessageOptions.DontRequireReceiver);
        }
    }

    static void Show(Transform t, string indent)
    {
        GameObject go = t.gameObject;
        // Only the object's own active flag is shown, so a child under an inactive parent is not
        // marked.
        string line = indent + go.name + (go.activeSelf ? "" : " (inactive)");
        Text text = go.GetComponent<Text>();
        Slider slider = go.GetComponent<Slider>();
        Button button = go.GetComponent<Button>();
        Image image = go.GetComponent<Image>();
        MeshCollider meshCollider = go.GetComponent<MeshCollider>();
        if (text != null)
            line += ": \"" + text.text + "\"";
        // For example, a slider at 60 of 100 adds ": 60 / 100" after its name.
        if (slider != null)
            line += ": " + slider.value + " / " + slider.maxValue;
        if (button != null)
            line += button.interactable ? " [button]" : " [button, disabled]";
        if (image != null && image.sprite != null)
            line += " [" + image.sprite.name + "]";
        if (meshCollider != null && meshCollider.sharedMesh != null)
            line += " [mesh " + meshCollider.sharedMesh.name + "]";
        Console.WriteLine(line);
        foreach (Transform child in t)
        {
            // Each level of depth adds two spaces of indent.
            Show(child, indent + "  ");
        }
    }
}
