/*
 * Each test calls SceneTest's Start, drives the scene with Do's text commands (pick, click, type,
 * slide, choose, key, hover, leave, frames, look), then checks the design, the skeleton's
 * attachments and slot colours, animator parameters, labels or saved prefs. Outside input reaches
 * the scene through the stubs: PlayerPrefs written before Start, the MICROPHONE and LANG
 * environment variables, the copy buffer and files in the working folder.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a job, each through the example's scene.
public class JobTests : SceneTest {
    [Fact]
    public void StartShowsSlotZeroAndChecksTheMic() {
        // Slot 0 is written before Start so the scene loads it, and the ear listbox's second item
        // must then be the selected one.
        PlayerPrefs.SetString("save0",JSON.Stringify(new Design { ear = "2" }));
        Start();
        Assert.Equal("ear_2",Attachment("ear_L"));
        Assert.Equal("isOn=True",Do("look ear/Item: 2,1").Split(' ')[3]);
        // With MICROPHONE unset or empty, the stub's Microphone.devices is empty, and the test
        // expects the mic warning to be shown.
        Assert.True(GameObject.Find("micNotFound").activeSelf);
    }

    [Fact]
    public void PickingAPartSetsTheSlot() {
        Start();
        Do("pick ear 3");
        Assert.Equal("3",Design.ear);
        Assert.Equal("ear_3",Attachment("ear_R"));
    }

    [Fact]
    public void EyeFrontAndHigeToggles() {
        Start();
        Do("click eyeFront");
        Do("click hige");
        Assert.True(Animator.GetBool("eyeFront"));
        Assert.Equal("hige",Attachment("hige"));
        Do("click hige");
        Assert.Null(Attachment("hige"));
    }

    [Fact]
    public void ColoursPaintSlotsFallBackAndColourTheCamera() {
        Start();
        Do("pick cEar #E06060");
        // #E06060 gives 224/255 = 0.878 and 96/255 = 0.376.
        Assert.Equal("RGBA(0.878, 0.376, 0.376, 1.000)",SlotColor("ear_L").ToString());
        // With no ear2 colour set, the second ear slots take the ear colour.
        Assert.Equal(SlotColor("ear_L"),SlotColor("ear2_L"));
        Do("type cEar2 #FFFFFF80");
        // The expected values are the ear colour mixed toward white by the alpha 0x80 = 128/255 ≈
        // 0.502: 0.878 × 0.498 + 0.502 ≈ 0.939 and 0.376 × 0.498 + 0.502 ≈ 0.689, with the
        // result's alpha at 1.
        Assert.Equal("RGBA(0.939, 0.689, 0.689, 1.000)",SlotColor("ear2_R").ToString());
        Do("type cBack #102030");
        Assert.Equal("RGBA(0.063, 0.125, 0.188, 1.000)",Camera.main.backgroundColor.ToString());
    }

    [Fact]
    public void HatAngleTurnsTheBone() {
        Start();
        Do("slide hatAngle 12.34");
        // The bone turns by the negated slider value, while the label rounds it to one decimal.
        Assert.Equal(-12.34f,Skeleton.FindBone("hat").Rotation);
        Assert.Equal("value active text=12.3",Do("look hatAngle/value"));
    }

    /// <summary>
    /// Fields named c plus an upper-case letter (cEar, cBack) count as colours, and every other
    /// field of Design counts as a part.
    /// </summary>
    static string Colours(Design d) => string.Join(",",typeof(Design).GetFields().Where(f => f.Name[0] == 'c' && char.IsUpper(f.Name[1])).Select(f => f.GetValue(d)));
    static string Parts(Design d) => string.Join(",",typeof(Design).GetFields().Where(f => f.Name[0] != 'c' || !char.IsUpper(f.Name[1])).Select(f => f.GetValue(d)));

    [Fact]
    public void RandomButtonsChangeTheirOwnKind() {
        Start();
        var defaults = new Design();
        Do("click RandomParts");
        Assert.Equal(Colours(defaults),Colours(Design));
        Assert.NotEqual(Parts(defaults),Parts(Design));
        // RandomParts must be able to set eyeFront: among twenty more clicks, at least one must
        // give no message from Do and leave eyeFront on.
        Assert.Contains(Enumerable.Range(0,20),i => Do("click RandomParts") == string.Empty && Design.eyeFront);
        var parts = Parts(Design);
        Do("click RandomColor");
        Assert.Equal(parts,Parts(Design));
        Assert.NotEqual(Colours(defaults),Colours(Design));
        Do("click Reset");
        Do("click Random");
        Assert.NotEqual(Parts(defaults),Parts(Design));
        Assert.NotEqual(Colours(defaults),Colours(Design));
    }

    [Fact]
    public void ResetRestoresTheDefault() {
        Start();
        Do("pick ear 3");
        Do("click Reset");
        Assert.Equal(JSON.Stringify(new Design()),JSON.Stringify(Design));
        Assert.Equal("ear_1",Attachment("ear_L"));
        Assert.Contains("isOn=True",Do("look ear/Item: 1,1"));
    }

    [Fact]
    public void SaveSlotsKeepTheirDesignsAcrossRuns() {
        Start();
        Do("pick ear 3");
        // Changing slot keeps the current design in the old slot and loads the new one; the unused
        // slot 1 gives the default ear 1.
        Do("pick listboxSaveSlot 1");
        Assert.Equal("1",Design.ear);
        Do("pick ear 2");
        Do("pick listboxSaveSlot 0");
        Assert.Equal("3",Design.ear);
        Do("pick hat 2");
        // After Quit and a fresh Start, slot 0 must come back with the ear and hat picked before
        // quitting, and slot 1 must still hold ear 2.
        Player.Quit();
        Start();
        Assert.Equal("3",Design.ear);
        Assert.Equal("hat_2",Attachment("hat"));
        Do("pick listboxSaveSlot 1");
        Assert.Equal("2",Design.ear);
    }

    [Fact]
    public void CopyAndPasteTheDesign() {
        Start();
        Do("pick ear 2");
        Do("click Copy");
        Assert.Contains("\"ear\": \"2\"",GUIUtility.systemCopyBuffer);
        Do("click Reset");
        Do("click Paste");
        Assert.Equal("ear_2",Attachment("ear_L"));
        Assert.Contains("isOn=True",Do("look ear/Item: 2,1"));
    }

    [Fact]
    public void ScreenshotsArePngsTakenWithTheUIHidden() {
        // The check reads every PNG in the folder, so only this test's shots may be there.
        if( Directory.Exists("Screenshots") ) Directory.Delete("Screenshots",true);
        Start();
        Do("click Screenshot");
        // The UI stays hidden until a frame has passed, so the shot is taken without it.
        Assert.False(UI_Main.main.canvasGroup.gameObject.activeSelf);
        Do("frames 1");
        Assert.True(UI_Main.main.canvasGroup.gameObject.activeSelf);
        Do("click toggleSquare");
        Do("click Screenshot");
        // A PNG's IHDR width and height are big-endian at bytes 16–19 and 20–23, and only their
        // two low bytes are read. 1280×720 is the stub screen's default, and the shot taken after
        // toggleSquare is 720×720.
        var sizes = Directory.GetFiles("Screenshots","*.png").OrderBy(f => f).Select(f => File.ReadAllBytes(f)).Select(b => (b[19] | b[18] << 8) + "x" + (b[23] | b[22] << 8));
        Assert.Equal(new[] { "1280x720", "720x720" },sizes);
    }

    [Fact]
    public void MicLoudnessOpensTheMouth() {
        var wav = Path.GetTempFileName();
        using( var w = new BinaryWriter(File.Create(wav)) ) {
            w.Write("RIFF"u8);
            w.Write(36 + 16000);
            w.Write("WAVEfmt "u8);
            // The fmt chunk as little-endian ints: size 16, PCM format 1 with 1 channel, 8000 Hz,
            // 16000 bytes a second, block align 2 and 16 bits a sample. The 16000 data bytes are
            // 8000 samples, one second of sound.
            w.Write(new[] { 16, 1 | 1 << 16, 8000, 16000, 2 | 16 << 16 }.SelectMany(BitConverter.GetBytes).ToArray());
            w.Write("data"u8);
            w.Write(16000);
            for( var i = 0; i < 8000; i++ ) w.Write((short)(10000 * Math.Sin(i * 0.1)));
        }
        Environment.SetEnvironmentVariable("MICROPHONE",wav);
        Start();
        // The stub microphone fills the clip one frame at a time, so frames must run before
        // talking can show.
        Do("frames 3");
        Assert.Null(GameObject.Find("micNotFound"));
        Assert.True(Animator.GetBool("talking"));
        Do("slide sliderSensPow 0");
        Do("frames 1");
        Assert.False(Animator.GetBool("talking"));
        Assert.Equal(0f,Find<Image>("MicGauge").fillAmount);
        // The fallback 3 differs from the slider's 0, so a pass shows the value was saved.
        Assert.Equal(0f,PlayerPrefs.GetFloat("micSensitivityPow",3f));
    }

    [Fact]
    public void MouthModeAndPose() {
        Start();
        Do("choose dropdownTop 3");
        Assert.Equal(3,Animator.GetInteger("top"));
        Assert.True(Animator.GetBool("silent"));
        // Alpha2 and Keypad5 are expected to give top 1 and 4, one less than the digit.
        Do("key Alpha2");
        Do("frames 1");
        Assert.Equal(1,Animator.GetInteger("top"));
        Assert.False(Animator.GetBool("silent"));
        Do("key Keypad5");
        Do("frames 1");
        Assert.Equal(4,Animator.GetInteger("top"));
        Do("click toggleStanding");
        Assert.Equal(2,Animator.GetInteger("bottom"));
    }

    [Fact]
    public void SleepyEyesBlinkWhileBlinksIsOn() {
        Start();
        Do("pick eye 30");
        Assert.True(Animator.GetBool("blinks"));
        Do("click toggleBlinks");
        Assert.False(Animator.GetBool("blinks"));
    }

    [Fact]
    public void AreaClickHidesAndShowsTheUI() {
        Start();
        Do("click Area");
        // With the UI hidden, Do does not click and returns a message instead.
        Assert.Equal("Random is not shown",Do("click Random"));
        Do("click Area");
        Assert.True(GameObject.Find("Random").activeInHierarchy);
    }

    [Fact]
    public void LanguageSwitchReloadsTheScene() {
        var lang = Environment.GetEnvironmentVariable("LANG");
        Environment.SetEnvironmentVariable("LANG","ja_JP.UTF-8");
        try {
            Start();
            Assert.Equal("セーブスロット",Find<Text>("labelSaveSlot").text);
            Do("key ctrl+F1");
            Assert.Equal("Save slot",Find<Text>("labelSaveSlot").text);
            Assert.Equal("Lip sync",Find<Text>("caption").text);
            Do("key ctrl+F2");
            Assert.Equal("口パク",Find<Text>("caption").text);
        } finally {
            // This runs even when an assertion fails, so later tests keep the LANG they started
            // with.
            Environment.SetEnvironmentVariable("LANG",lang);
        }
    }

    [Fact]
    public void HotkeysPressButtonsAndToggles() {
        Start();
        Do("key S");
        Assert.True(Find<Toggle>("toggleSquare").isOn);
        Do("key R");
        Assert.NotEqual(JSON.Stringify(new Design()),JSON.Stringify(Design));
    }

    [Fact]
    public void ExpanderCollapsesAndTints() {
        Start();
        Do("click Expander");
        Assert.Null(GameObject.Find("glass"));
        Assert.Contains("sprite=arrowClosed",Do("look Expander/arrow"));
        Do("click Expander");
        Assert.NotNull(GameObject.Find("glass"));
        Do("hover Expander");
        Assert.Contains("color=RGBA(0.800, 0.900, 1.000, 1.000)",Do("look Expander"));
        Do("leave Expander");
        Assert.Contains("color=RGBA(1.000, 1.000, 1.000, 1.000)",Do("look Expander"));
    }

    [Fact]
    public void ListItemsShowHoverSelectionIconsAndSwatches() {
        Start();
        Do("hover ear/Item: 2,1");
        Assert.Contains("sprite=buttonHover",Do("look ear/Item: 2,1"));
        Do("leave ear/Item: 2,1");
        Assert.Contains("sprite=buttonBase",Do("look ear/Item: 2,1"));
        // The selected item and its frame use the selected art, and item 2's icon is ear2.
        Assert.Contains("sprite=buttonSelected",Do("look ear/Item: 1,1"));
        Assert.Contains("sprite=frameSelected",Do("look ear/Item: 1,1/frame"));
        Assert.Contains("sprite=ear2",Do("look ear/Item: 2,1/icon"));
        Assert.Contains("color=RGBA(0.878, 0.376, 0.376, 1.000)",Do("look cEar/Item: #E06060/color"));
        Do("hover Screenshot");
        Assert.Contains("sprite=screenshotHover",Do("look Screenshot"));
        Do("leave Screenshot");
        Assert.Contains("sprite=screenshot ",Do("look Screenshot"));
    }

    [Fact]
    public void VersionLabelShowsTheVersion() {
        Start();
        Assert.Equal("Ver." + File.ReadAllText("version.txt"),Find<Text>("Version").text);
    }

    [Fact]
    public void SpineControllerGivesTheCharacter() {
        Start();
        var character = GameObject.Find("Character");
        Assert.Same(character.GetComponent<Animator>(),SpineController.main.animator);
        Assert.Same(character.GetComponent<Spine.Unity.SkeletonAnimator>(),SpineController.main.sa);
    }
}
