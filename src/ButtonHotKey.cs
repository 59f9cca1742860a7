/*
 * Turns a hotkey press passed on by HotKeyBase into a click by invoking the sibling Button's
 * onClick listeners.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonHotKey : HotKeyBase {
    protected override void OnKeyDown() {
        base.OnKeyDown();

        var button = GetComponent<Button>();
        button.onClick.Invoke();
    }
}
