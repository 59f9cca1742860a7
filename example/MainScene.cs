/*
 * Builds the whole scene in one call: a camera, a character whose skeleton has the bones "root"
 * and "hat" and the slots that SlotNames derives from Design's attributes, and a UI tree whose
 * UI_Main references are assigned by hand. The design panel's listboxes and colour sets come from
 * reflection over UI_Main's public fields and are named after them, while the system panel's
 * controls are made one by one. The helpers Make, Add, List, SliderSet, Button and Label create
 * each object under its parent and attach the components that the UI scripts read.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds scene "main" as the Unity scene holds it, with blank placeholder art. The design
/// controls are named like UI_Main's fields, so its OnValidate binds them.
/// </summary>
public static class MainScene {
    /// <summary>
    /// Each line is "value,rate", as List takes them; the text before the comma is the part number,
    /// so "3,0.5" is part 3 with rate 0.5.
    /// </summary>
    const string PARTS = "1,1\n2,1\n3,0.5";
    /// <summary>
    /// Used only for the "eye" listbox: the same parts plus parts 30 and 31, each at rate 0.3.
    /// </summary>
    const string EYES = "1,1\n2,1\n3,0.5\n30,0.3\n31,0.3";
    // The transparent entry comes first.
    const string PALETTE = "#00000000,0.2\n#FFFFFF\n#F0D0B0\n#C08040\n#604020\n#303030\n#E06060\n#6080E0";
    /// <summary>
    /// Each entry holds a Japanese and an English caption split by ';'; an entry's position is the
    /// index that the "choose" command sets on dropdownTop.
    /// </summary>
    static readonly string[] TOP = { "口パク;Lip sync", "口パク笑顔;Lip sync smiling", "閉じた口;Mouth closed", "笑顔;Smile", "驚き;Surprise" };

    // ======================================

    public static void Build() {
        Make("Main Camera",null).AddComponent<Camera>();

        var character = Make("Character",null);
        var animator = character.AddComponent<Animator>();
        // Show reads FindBone("hat").Rotation, so the bone list must keep "hat"; without it
        // FindBone gives null there.
        character.AddComponent<SkeletonAnimator>().Skeleton = new Skeleton(new[] { "root", "hat" },SlotNames());
        character.AddComponent<SpineController>();
        var designable = character.AddComponent<DorvorixDesignable>();
        designable.animator = animator;

        var ui = Add<UI_Main>("UI",null);
        // ui and designable are handed the same Animator, so the UI and the character share one.
        ui.designable = designable;
        ui.animator = animator;
        ui.io = Add<DorvorixIO>("IO",null);
        ui.io.designable = designable;
        ui.micInput = Add<MicInput>("Mic",null);
        // A click on "Area" goes to OnClickAreaClick; Run's "click UI/Area" takes the Button path
        // and invokes this listener.
        Add<Button>("Area",ui.transform).onClick.AddListener(ui.OnClickAreaClick);
        // Show reports the UI as shown or hidden from this object's own activeSelf, and both
        // panels sit under it.
        ui.canvasGroup = Add<CanvasGroup>("Canvas",ui.transform);
        ui.designPanel = Make("designPanel",ui.canvasGroup.transform);
        ui.systemPanel = Make("systemPanel",ui.canvasGroup.transform);
        BuildDesignPanel(ui,ui.designPanel.transform);
        BuildSystemPanel(ui,ui.systemPanel.transform);
        // GameObject.Find only sees objects that exist and are active, so this lookup must come
        // after BuildSystemPanel, which creates toggleBlinks.
        designable.toggleBlinks = GameObject.Find("toggleBlinks").GetComponent<Toggle>();
    }

    static void BuildDesignPanel(UI_Main ui,Transform panel) {
        var expander = Add<Expander>("Expander",panel);
        expander.imageBack = expander.gameObject.AddComponent<Image>();
        expander.imageArrow = Add<Image>("arrow",expander.transform);
        expander.arrowOpened = new Sprite("arrowOpened");
        expander.arrowClosed = new Sprite("arrowClosed");
        expander.colorHover = new Color(0.8f,0.9f,1f);

        // Every public Listbox field of UI_Main except listboxSaveSlot gets a listbox of the same
        // name; listboxSaveSlot is left out because the system panel builds it with text items and
        // slot numbers.
        foreach( var f in typeof(UI_Main).GetFields().Where(f => f.FieldType == typeof(Listbox) && f.Name != "listboxSaveSlot") ) {
            var part = f.Name;
            // The setup lambda runs once, on the template item, adding the icon and icon shadow
            // images.
            var listbox = List<PartsItem>(part,panel,part == "eye" ? EYES : PARTS,item => {
                item.imageIcon = Add<Image>("icon",item.transform);
                item.imageIconShadow = Add<Image>("iconShadow",item.transform);
            });
            foreach( var o in listbox.options.options ) {
                // Each option's sprite is named from the field and the text before the comma:
                // option "30,0.3" of "eye" gets sprite "eye30".
                o.image = new Sprite(part + o.text.Split(',')[0]);
            }
            // "1" matches the initial value of each part field in Design.
            listbox.defaultValue = "1";
            listbox.onValueChanged.AddListener(ui.OnValueChanged);
        }
        // GameObject.Find returns only active objects already made, so this runs after the loop
        // above, which makes the listboxes by field name.
        expander.hideTargets = new[] { "glass", "headMark", "collar" }.Select(GameObject.Find).ToArray();

        foreach( var name in new[] { "eyeFront", "hige" } ) {
            // The toggle's new state is ignored; the handler is only told that something changed.
            Add<Toggle>(name,panel).onValueChanged.AddListener(on => ui.OnValueChanged());
        }

        foreach( var f in typeof(UI_Main).GetFields().Where(f => f.FieldType == typeof(ColorSet)) ) {
            var set = Add<ColorSet>(f.Name,panel);
            set.colors = PALETTE;
            set.inputColorCode = Add<InputField>("code",set.transform);
            // List gets null options here, so the palette listbox starts with no entries; the
            // colours come from set.colors.
            set.listboxPalette = List<ColorItem>("palette",set.transform,null,item => item.imageColor = Add<Image>("color",item.transform));
            set.listboxPalette.targetInputField = set.inputColorCode;
            set.onValueChanged.AddListener(ui.OnValueChanged);
        }

        SliderSet("hatAngle",panel,"帽子の角度").onValueChanged.AddListener(ui.OnValueChanged);

        // Random gets the R key as a hot key; the other three buttons have none.
        var random = Button("Random",panel,ui.OnRandomClick);
        random.gameObject.AddComponent<ButtonHotKey>().targetKey = KeyCode.R;
        Button("RandomParts",panel,ui.OnRandomPartsClick);
        Button("RandomColor",panel,ui.OnRandomColorClick);
        Button("Reset",panel,ui.OnResetClick);
    }

    static void BuildSystemPanel(UI_Main ui,Transform panel) {
        Label("labelSaveSlot",panel,"セーブスロット","Save slot");
        Text slotText = null;
        // The setup lambda runs once, on the template, so slotText ends up as the template's Text
        // and itemText refers to it; the slots are "0" to "4".
        ui.listboxSaveSlot = List<TextItem>("listboxSaveSlot",panel,"0\n1\n2\n3\n4",item => slotText = Add<Text>("text",item.transform));
        ui.listboxSaveSlot.itemText = slotText;
        ui.listboxSaveSlot.defaultValue = "0";
        ui.listboxSaveSlot.onValueChanged.AddListener(ui.OnSaveSlotValueChanged);

        ui.toggleSquare = Add<Toggle>("toggleSquare",panel);
        var hotKey = ui.toggleSquare.gameObject.AddComponent<ToggleHotKey>();
        hotKey.targetKey = KeyCode.S;
        hotKey.radioButton = false;
        var screenshot = Button("Screenshot",panel,ui.OnScreenshotClick);
        // Button has already added an Image, so GetComponent finds it and it gets the screenshot
        // sprite.
        screenshot.GetComponent<Image>().sprite = new Sprite("screenshot");
        screenshot.gameObject.AddComponent<SelectableImageSwitcher>().imageHover = new Sprite("screenshotHover");
        Button("Copy",panel,ui.OnCopyClick);
        Button("Paste",panel,ui.OnPasteClick);

        Label("labelMic",panel,"マイク感度","Mic sensitivity");
        ui.sliderSensPow = SliderSet("sliderSensPow",panel,"10^");
        ui.sliderSensPow.onValueChanged.AddListener(ui.OnValueChanged);
        ui.micGauge = Add<MicGauge>("MicGauge",panel);
        ui.micGauge.imageGauge = ui.micGauge.gameObject.AddComponent<Image>();
        ui.micGauge.micNotFound = Label("micNotFound",ui.micGauge.transform,"マイクが見つかりません","Microphone not found").gameObject;

        ui.dropdownTop = Add<Dropdown>("dropdownTop",panel);
        ui.dropdownTop.options.AddRange(TOP.Select(t => new Dropdown.OptionData { text = t }));
        ui.dropdownTop.captionText = Add<Text>("caption",ui.dropdownTop.transform);
        ui.dropdownTop.captionText.text = TOP[0];
        ui.dropdownTop.gameObject.AddComponent<DropdownLocalizer>();
        ui.toggleStanding = Add<Toggle>("toggleStanding",panel);
        // Blinking starts on; Build later finds this toggle by name and hands it to the
        // designable.
        Add<Toggle>("toggleBlinks",panel).isOn = true;

        var version = Add<Text>("Version",panel);
        // version.txt is read from the program's base directory; if it is missing,
        // File.ReadAllText throws and the exception leaves Build.
        version.gameObject.AddComponent<VersionLabel>().taVersion = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory,"version.txt")));
    }

    // Parts ======================================

    // Each slot that Design's attributes name, hige, and one for each colour group that none is in.
    static string[] SlotNames() {
        var fields = typeof(Design).GetFields();
        // Example: the field ear yields ear_L, ear_R, ear2_L and ear2_R; "hige" is appended once
        // after all attribute slots.
        var slots = fields.SelectMany(f => f.GetCustomAttributes<SlotAttachmentAttribute>()).Select(a => a.SlotName).Append("hige").ToList();
        var groups = fields.SelectMany(f => f.GetCustomAttributes<SlotColorAttribute>()).Select(a => a.ColorGroup);
        // A group is kept only when no slot's name up to the first '_' equals it: "ear" matches
        // "ear_L" and adds nothing, while "cheek" matches no slot and becomes the slot "cheek".
        return slots.Concat(groups.Where(g => !slots.Any(s => s.Split('_')[0] == g))).ToArray();
    }

    static GameObject Make(string name,Transform parent) {
        var g = new GameObject(name);
        g.transform.SetParent(parent);
        return g;
    }

    static T Add<T>(string name,Transform parent) where T : Component {
        return Make(name,parent).AddComponent<T>();
    }

    // A listbox with an inactive item template; options are "value,rate" lines.
    static Listbox List<T>(string name,Transform parent,string options,Action<T> setup) where T : ListItem {
        var listbox = Add<Listbox>(name,parent);
        listbox.gameObject.AddComponent<ToggleGroup>();
        // The one template item gets the Toggle, button image, frame and the four button sprites
        // shared by every item type; setup then adds the type's own parts.
        var item = Add<T>("template",listbox.transform);
        item.gameObject.AddComponent<Toggle>();
        item.imageButton = item.gameObject.AddComponent<Image>();
        item.imageFrame = Add<Image>("frame",item.transform);
        item.spriteButtonBase = new Sprite("buttonBase");
        item.spriteButtonHover = new Sprite("buttonHover");
        item.spriteButtonSelected = new Sprite("buttonSelected");
        item.spriteFrameSelected = new Sprite("frameSelected");
        setup(item);
        // Deactivated after setup, so GameObject.Find and GetComponentsInChildren skip it and
        // Run's "pick" never matches the template.
        item.gameObject.SetActive(false);
        listbox.itemTemplate = item;
        // A null options string gives an empty list; otherwise each '\n'-separated line becomes
        // one option text, kept whole with its ",rate" part.
        foreach( var o in options?.Split('\n') ?? new string[0] ) {
            listbox.options.options.Add(new Dropdown.OptionData { text = o });
        }
        return listbox;
    }

    static SliderSet SliderSet(string name,Transform parent,string label) {
        var set = Add<SliderSet>(name,parent);
        set.slider = Add<Slider>("slider",set.transform);
        set.labelValue = Add<Text>("value",set.transform);
        set.label = Add<Text>("label",set.transform);
        set.label.text = label;
        return set;
    }

    static Button Button(string name,Transform parent,UnityEngine.Events.UnityAction onClick) {
        var button = Add<Button>(name,parent);
        button.gameObject.AddComponent<Image>();
        button.onClick.AddListener(onClick);
        return button;
    }

    static Text Label(string name,Transform parent,string japanese,string english) {
        var text = Add<Text>(name,parent);
        text.text = japanese;
        // The Japanese text is shown at first; the English text is handed to LabelLocalizer.
        text.gameObject.AddComponent<LabelLocalizer>().english = english;
        return text;
    }
}
