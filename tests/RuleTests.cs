/*
 * Each test checks one rule the jobs rest on: unparsable colours, parse errors logged to errors,
 * value and rate parsing, rate-zero items, hotkey guards, hover art, dropdown captions and bad
 * pastes. Some tests pass Start a callback that edits a control's data first.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules, branches and error paths that the jobs rest on.
public class RuleTests : SceneTest {
    [Fact]
    public void UnparsableColoursAndAFallbackWithNoBase() {
        Start();
        var ear = SlotColor("ear_L");
        // zzz does not parse, so the ear colour stays as it was.
        Do("type cEar zzz");
        Assert.Equal(ear,SlotColor("ear_L"));
        // With cEar unparsable, the fallback has no base to mix with, so #FF000080 gives plain red
        // at alpha 1 rather than a blend.
        Do("type cEar2 #FF000080");
        Assert.Equal("RGBA(1.000, 0.000, 0.000, 1.000)",SlotColor("ear2_L").ToString());
    }

    [Fact]
    public void BadPaletteCodeIsLoggedAndShowsClear() {
        // #XYZ doubles to XXYYZZ and gets FF added, which is not hex, so the stub's
        // TryParseHtmlString fails and leaves Color.clear.
        Start(() => Find<ColorSet>("cHat").colors += "\n#XYZ");
        Assert.Contains("カラーコードがパースできません: #XYZ",errors.ToString());
        Assert.Contains("color=RGBA(0.000, 0.000, 0.000, 0.000)",Do("look cHat/Item: #XYZ/color"));
    }

    [Fact]
    public void ValueAndRateParsing() {
        var item = new GameObject("item").AddComponent<PartsItem>();
        item.SetValueAndRandomRate("#ff0000,0.3");
        Assert.Equal(("#ff0000", 0.3f),(item.value, item.randomRate));
        // abc does not parse as a rate, so the rate is 1.
        item.SetValueAndRandomRate("2,abc");
        Assert.Equal(("2", 1f),(item.value, item.randomRate));
        item.SetValueAndRandomRate("0.3,0.3");
        // A lone value resets the rate to 1 rather than keeping 0.3 from the call before.
        item.SetValueAndRandomRate("3");
        Assert.Equal(("3", 1f),(item.value, item.randomRate));
    }

    [Fact]
    public void AValueMatchingNoItemGivesTheDefault() {
        Start();
        Do("clipboard {\"ear\":\"99\"}");
        Do("click Paste");
        Assert.Equal("99",Design.ear);
        // 99 matches no item, so the listbox shows the default 1, while the design keeps 99 until
        // a later pick rewrites it as 1.
        Assert.Equal("1",Find<Listbox>("ear").Value);
        Do("pick hat 2");
        Assert.Equal("1",Design.ear);
    }

    [Fact]
    public void RandomNeverPicksAnItemOfRateZero() {
        Start(() => {
            var options = Find<Listbox>("ear").options.options;
            // A rate of 0 on items 1 and 3 leaves only item 2 to pick.
            options[0].text = "1,0";
            options[2].text = "3,0";
        });
        for( var i = 0; i < 30; i++ ) {
            Do("click RandomParts");
            Assert.Equal("2",Design.ear);
        }
    }

    [Fact]
    public void HotkeysAreIgnoredWithAModifierWhenHiddenOrNotInteractable() {
        Start();
        var toggle = Find<Toggle>("toggleSquare");
        foreach( var key in new[] { "shift+S", "ctrl+S", "alt+S" } ) {
            Do("key " + key);
            Assert.False(toggle.isOn);
        }
        toggle.interactable = false;
        Do("key S");
        Assert.False(toggle.isOn);
        toggle.interactable = true;
        Do("click Area");
        Do("key S");
        Assert.False(toggle.isOn);
    }

    [Fact]
    public void HoverArtNeedsAnInteractableControl() {
        Start();
        Find<Button>("Screenshot").interactable = false;
        Do("hover Screenshot");
        Assert.Contains("sprite=screenshot ",Do("look Screenshot"));
    }

    [Fact]
    public void DropdownOptionsWithoutOneSemicolonStay() {
        Start(() => Find<Dropdown>("dropdownTop").options.AddRange(new[] {
            new Dropdown.OptionData { text = "a;b;c" },
            new Dropdown.OptionData { text = "plain" } }));
        // An option with exactly one semicolon shows one of its parts (Surprise). a;b;c has two
        // semicolons and plain has none, so both are shown whole.
        Assert.EndsWith("|Surprise|a;b;c|plain",Do("look dropdownTop"));
    }

    [Fact]
    public void BadPasteIsLoggedAndKeepsTheDesign() {
        Start();
        Do("pick ear 2");
        Do("clipboard {oops");
        Do("click Paste");
        Assert.Equal("2",Design.ear);
        // The stub's JsonUtility uses System.Text.Json, whose parse error is a JsonException.
        Assert.Contains("JsonException",errors.ToString());
    }

    [Fact]
    public void ChoosingTheSameSlotAgainSavesAndLoadsNothing() {
        Start();
        Do("pick ear 3");
        // Calling the handler while the slot is unchanged must write no save.
        UI_Main.main.OnSaveSlotValueChanged();
        Assert.False(PlayerPrefs.HasKey("save0"));
        Assert.Equal("3",Design.ear);
    }
}
