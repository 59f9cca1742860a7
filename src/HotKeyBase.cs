/*
 * Each frame, calls OnKeyDown when targetKey is pressed with no Shift, Ctrl or Alt held and the
 * attached Selectable is active and interactable. Subclasses decide what the press does.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Selectable))]
public class HotKeyBase : MonoBehaviour {
    public KeyCode targetKey;

    /// <summary>
    /// Holding any modifier suppresses hotkeys, which leaves Ctrl combinations such as UI_Main's
    /// Ctrl+F1 free.
    /// </summary>
    void Update() {
        // どれかが押されている
        if( Input.GetKey(KeyCode.LeftShift) ) return;
        if( Input.GetKey(KeyCode.RightShift) ) return;
        if( Input.GetKey(KeyCode.LeftControl) ) return;
        if( Input.GetKey(KeyCode.RightControl) ) return;
        if( Input.GetKey(KeyCode.LeftAlt) ) return;
        if( Input.GetKey(KeyCode.RightAlt) ) return;

        // 入力した
        if( Input.GetKeyDown(targetKey) ) {
            // Selectableコンポーネントの取得
            var selectable = GetComponent<Selectable>();

            // ボタンが表示され、反応するならボタンが押された扱いにする
            if( selectable.gameObject.activeInHierarchy && selectable.interactable ) {
                OnKeyDown();
            }
        }
    }

    protected virtual void OnKeyDown() {
    }
}
