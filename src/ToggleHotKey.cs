/*
 * On a hotkey press, a radio-style toggle is only switched on, so repeated presses keep it on;
 * otherwise the toggle flips.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class ToggleHotKey : HotKeyBase {

    public bool radioButton = true;

    protected override void OnKeyDown() {
        base.OnKeyDown();

        var toggle = GetComponent<Toggle>();
        if( radioButton ) {
            toggle.isOn = true;
        } else {
            toggle.isOn = !toggle.isOn;
        }
    }
}
