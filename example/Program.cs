/*
 * Drives the scene from text: Main builds it through Player.Load with MainScene.Build, runs one
 * frame, then for each line of standard input runs a command and one more frame, and quits at end
 * of input. Run splits a line into a command, an object path and a value, looks the object up with
 * Find, checks that it is shown and interactable, then acts on its UI component directly. Show and
 * Look print state, and Click imitates a user's click.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part: loads scene "main" and runs a frame after each command read from stdin; the
/// end of input quits.
/// </summary>
public static class Program {
    public static void Main() {
        Player.Load(MainScene.Build);
        Player.Frame();
        string line;
        while( (line = Console.ReadLine()) != null ) {
            Run(line,Console.Out);
            Player.Frame();
        }
        Player.Quit();
    }

    // One command. NAME may be a path such as "ear/Item: 2,1"; the commands that take only a name
    // read it to the end of the line.
    public static void Run(string line,TextWriter output) {
        // At most three parts: "pick designPanel/ear 2,1" gives command "pick", name
        // "designPanel/ear" and value "2,1", and any further spaces stay in the value.
        var words = line.Trim().Split(' ',3);
        var command = words[0];
        // Everything after the command, so names with spaces reach the name-only commands: "look
        // ear/Item: 2,1" gives rest "ear/Item: 2,1".
        var rest = line.Trim().Substring(command.Length).Trim();
        var name = words.Length > 1 ? words[1] : string.Empty;
        var value = words.Length > 2 ? words[2] : string.Empty;
        try {
            switch( command ) {
            case "": return;
            case "show": Show(output); return;
            case "frames":
                // A count of zero or less runs no frame; text that is not a number throws
                // FormatException, reported below.
                for( var i = int.Parse(rest); i > 0; i-- ) Player.Frame();
                return;
            case "clipboard": GUIUtility.systemCopyBuffer = rest; return;
            // Keys are joined by '+': "ctrl+s" presses LeftControl and S together.
            case "key": Input.Press(rest.Split('+').Select(Key).ToArray()); return;
            case "look":
            case "click":
            case "hover":
            case "leave":
                // These take the whole rest as the name, then go on to the lookup below.
                name = rest;
                break;
            case "pick":
            case "type":
            case "slide":
            case "choose":
                // These use the second word as the name and the third as the value.
                break;
            default:
                output.WriteLine("unknown command: " + command);
                return;
            }

            var g = Find(name);
            if( g == null ) {
                output.WriteLine("no object named " + name);
            } else if( command == "look" ) {
                Look(g,output);
            } else if( !g.activeInHierarchy ) {
                output.WriteLine(name + " is not shown");
            } else if( command == "hover" ) {
                // Only the first IPointerEnterHandler on the object is called; with none, nothing
                // happens.
                g.GetComponent<IPointerEnterHandler>()?.OnPointerEnter(new PointerEventData());
            } else if( command == "leave" ) {
                g.GetComponent<IPointerExitHandler>()?.OnPointerExit(new PointerEventData());
            } else if( g.GetComponent<Selectable>() is Selectable s && !s.interactable ) {
                output.WriteLine(name + " is not interactable");
            } else if( command == "click" ) {
                Click(g);
            } else if( command == "pick" ) {
                // Only active items are searched, so a listbox's inactive template is never
                // picked.
                var item = g.GetComponentsInChildren<ListItem>().FirstOrDefault(i => i.value == value);
                if( item == null ) {
                    output.WriteLine(name + " has no item " + value);
                } else {
                    Click(item.gameObject);
                }
            } else if( command == "type" ) {
                // With no active InputField the [0] throws IndexOutOfRangeException, which the
                // catch reports; slide and choose behave the same.
                g.GetComponentsInChildren<InputField>()[0].text = value;
            } else if( command == "slide" ) {
                // Parsed with the invariant culture, so "0.5" means a half on any system locale.
                g.GetComponentsInChildren<Slider>()[0].value = float.Parse(value,CultureInfo.InvariantCulture);
            } else {
                // choose sets the option index, 0 for the first option.
                g.GetComponentsInChildren<Dropdown>()[0].value = int.Parse(value);
            }
        } catch( Exception e ) when( e is FormatException || e is ArgumentException || e is IndexOutOfRangeException ) {
            output.WriteLine("cannot " + line + ": " + e.Message);
        }
    }

    /// <summary>
    /// Three modifier names map to the left-hand keys; any other name is parsed case-insensitively
    /// as a KeyCode name, and an unknown one throws ArgumentException.
    /// </summary>
    static KeyCode Key(string key) {
        switch( key.ToLowerInvariant() ) {
        case "ctrl": return KeyCode.LeftControl;
        case "shift": return KeyCode.LeftShift;
        case "alt": return KeyCode.LeftAlt;
        default: return Enum.Parse<KeyCode>(key,true);
        }
    }

    /// <summary>
    /// Each '/'-separated part must name an object below the previous match at any depth, and the
    /// first match in Player.Objects order wins, so "a/b" gives null when the first "a" has no "b"
    /// below it, even if a later "a" does.
    /// </summary>
    static GameObject Find(string path) {
        GameObject found = null;
        foreach( var part in path.Split('/') ) {
            found = Player.Objects.FirstOrDefault(g => g.name == part && (found == null || IsBelow(g,found)));
            if( found == null ) return null;
        }
        return found;
    }

    static bool IsBelow(GameObject g,GameObject above) {
        // Starts from the parent, so an object is never below itself.
        for( var t = g.transform.parent; t != null; t = t.parent ) {
            if( t.gameObject == above ) return true;
        }
        return false;
    }

    // A toggle in a group only turns on, as a click on the one that is on changes nothing.
    static void Click(GameObject g) {
        // A Button is checked first; a Toggle is set directly; anything else gets a pointer-down
        // event on its first handler.
        if( g.GetComponent<Button>() is Button button ) {
            button.onClick.Invoke();
        } else if( g.GetComponent<Toggle>() is Toggle toggle ) {
            // Example: an ungrouped toggle that is on turns off, while a grouped one is set on
            // whatever its state.
            toggle.isOn = toggle.group != null || !toggle.isOn;
        } else {
            g.GetComponent<IPointerDownHandler>()?.OnPointerDown(new PointerEventData());
        }
    }

    // The character is reached through SpineController.main.
    static void Show(TextWriter output) {
        var main = SpineController.main;
        output.WriteLine("design " + JSON.Stringify(main.GetComponent<DorvorixDesignable>().Design));
        foreach( var slot in main.sa.Skeleton.Slots ) {
            // One line per slot: its name, the attachment name or "-" when empty, and its RGBA
            // colour.
            output.WriteLine("slot {0} {1} {2}",slot.Data.Name,slot.Attachment?.Name ?? "-",new Color(slot.R,slot.G,slot.B,slot.A));
        }
        output.WriteLine("hat rotation " + main.sa.Skeleton.FindBone("hat").Rotation.ToString(CultureInfo.InvariantCulture));
        output.WriteLine("camera " + Camera.main.backgroundColor);
        var a = main.animator;
        output.WriteLine("animator top={0} bottom={1} silent={2} talking={3} blinks={4} eyeFront={5}",
            a.GetInteger("top"),a.GetInteger("bottom"),a.GetBool("silent"),a.GetBool("talking"),a.GetBool("blinks"),a.GetBool("eyeFront"));
        output.WriteLine("ui " + (UI_Main.main.canvasGroup.gameObject.activeSelf ? "shown" : "hidden"));
        output.WriteLine("clipboard " + GUIUtility.systemCopyBuffer);
    }

    static void Look(GameObject g,TextWriter output) {
        // Prints one line: the name, the active state, then one field for each UI component found,
        // as in "toggleBlinks active isOn=True".
        var said = new List<string> { g.name, g.activeInHierarchy ? "active" : "inactive" };
        if( g.GetComponent<Text>() is Text text ) said.Add("text=" + text.text);
        if( g.GetComponent<InputField>() is InputField input ) said.Add("text=" + input.text);
        if( g.GetComponent<Toggle>() is Toggle toggle ) said.Add("isOn=" + toggle.isOn);
        if( g.GetComponent<Slider>() is Slider slider ) said.Add("value=" + slider.value.ToString(CultureInfo.InvariantCulture));
        if( g.GetComponent<Dropdown>() is Dropdown dropdown ) {
            said.Add("value=" + dropdown.value);
            said.Add("options=" + string.Join("|",dropdown.options.Select(o => o.text)));
        }
        if( g.GetComponent<Selectable>() is Selectable s && !s.interactable ) said.Add("not interactable");
        if( g.GetComponent<Image>() is Image image ) {
            // "off" when the Image is disabled, "-" when it has no sprite.
            said.Add("sprite=" + (image.enabled ? image.sprite?.name ?? "-" : "off"));
            said.Add("color=" + image.color);
            said.Add("fill=" + image.fillAmount.ToString(CultureInfo.InvariantCulture));
        }
        output.WriteLine(string.Join(" ",said));
    }
}
