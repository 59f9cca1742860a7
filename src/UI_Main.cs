/*
 * Runs the main design screen. Fields marked BindDesign are matched by name to fields of Design,
 * and reflection copies values both ways. LoadUIValues pushes the design into the controls while
 * ignoreValueChange is set, and OnValueChanged pulls every control back into the design. Start
 * loads save slot 0 before LoadUIValues, and a slot change saves the old slot and loads the new
 * one through io. Each Update feeds pose choices and microphone loudness into the animator, while
 * buttons cover randomizing, screenshots and JSON copy and paste through the clipboard.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using UnityEngine.UI;

/// <summary>
/// Marks the UI_Main fields that OnValidate, LoadUIValues and OnValueChanged handle. The field's
/// name, minus any _list, _input, _color, _slider or _toggle suffix, must name a field of Design.
/// </summary>
[AttributeUsage(
    AttributeTargets.Field,
    Inherited = false,
    AllowMultiple = false)]
sealed class BindDesignAttribute : Attribute {
}

sealed class BindAnimatorAttribute : Attribute {

}

public class UI_Main : MonoBehaviour {

    // パブリック ======================================

    // 左側/右側のパネルオブジェクト
    [FormerlySerializedAs("leftPanel")]
    public GameObject designPanel;// やはりデザインパネルは左のままで行こう
    [FormerlySerializedAs("rightPanel")]
    public GameObject systemPanel;

    // ユーザーインターフェースのオンオフコンポーネント
    public CanvasGroup canvasGroup;

    // デザイン対象
    public DorvorixDesignable designable;

    /// <summary>
    /// Receives the integers bottom and top and the bools silent and talking from Update.
    /// </summary>
    public Animator animator;

    // パーツ
    [BindDesign]
    public Listbox ear;
    [BindDesign]
    public Listbox hat;
    [BindDesign]
    public Listbox hairF;
    [BindDesign]
    public Listbox hairB;
    [BindDesign]
    public Listbox eye;
    [BindDesign]
    public Listbox glass;
    [BindDesign]
    public Listbox headMark;
    [BindDesign]
    public Listbox mouth;
    [BindDesign]
    public Listbox collar;
    [BindDesign]
    public Listbox tail;

    [BindDesign]
    public Toggle eyeFront;
    [BindDesign]
    public Toggle hige;

    // 色
    [BindDesign]
    public ColorSet cEar;
    [BindDesign]
    public ColorSet cEar2;
    [BindDesign]
    public ColorSet cHat;
    [BindDesign]
    public ColorSet cHatMetal;
    [BindDesign]
    public ColorSet cHair;
    [BindDesign]
    public ColorSet cEye;
    [BindDesign]
    public ColorSet cEye2;
    [BindDesign]
    public ColorSet cEye2L;
    [BindDesign]
    public ColorSet cGlassFrame;
    [BindDesign]
    public ColorSet cHead;
    [BindDesign]
    public ColorSet cHead2;
    [BindDesign]
    public ColorSet cHeadMark;
    [BindDesign]
    public ColorSet cCheek;
    [BindDesign]
    public ColorSet cBody;
    [BindDesign]
    public ColorSet cBody2;
    [BindDesign]
    public ColorSet cHand;
    [BindDesign]
    public ColorSet cFoot;
    [BindDesign]
    public ColorSet cPaw;
    [BindDesign]
    public ColorSet cTail;
    [BindDesign]
    public ColorSet cTail2;
    [BindDesign]
    public ColorSet cTailStripe;
    [BindDesign]
    public ColorSet cCollarBelt;
    [BindDesign]
    public ColorSet cCollarMetal;
    [BindDesign]
    public ColorSet cBack;

    [BindDesign]
    public SliderSet hatAngle;

    /// <summary>
    /// Its index becomes the animator's top value; indices 2 and above also set silent.
    /// </summary>
    public Dropdown dropdownTop;
    /// <summary>
    /// On gives the animator bottom 2, off gives 1.
    /// </summary>
    public Toggle toggleStanding;

    // 保存スロット番号リスト
    public Listbox listboxSaveSlot;

    // スクリーンショットの縦横比
    public Toggle toggleSquare;

    // 現在のスロット番号
    int prevSlot;
    /// <summary>
    /// Both slot numbers start at 0, so slot 0 is loaded at Start. The slot listbox's values must
    /// parse as integers.
    /// </summary>
    int currentSlot;

    // すべてのリストボックス(パーツリストと基本色リスト)
    List<Listbox> listboxesParts;
    /// <summary>
    /// Filled in Start: listboxes under a ColorSet are palettes, and the rest are parts lists.
    /// </summary>
    List<Listbox> listboxesColor;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, but only while it still refers to this instance.
    /// </summary>
    public static UI_Main main {
        get;
        private set;
    }

    /// <summary>
    /// In the editor, fills each bound field that is still empty from the active GameObject whose
    /// name equals the field name, taking its component by type name. For example, cEar takes the
    /// ColorSet component of the object named cEar. Fields already set, and names with no active
    /// object, are left alone.
    /// </summary>
    void OnValidate() {
        var fields = typeof(UI_Main).GetFields();

        foreach( var f in fields ) {
            var bind = (BindDesignAttribute)Attribute.GetCustomAttribute(f,typeof(BindDesignAttribute));
            if( bind == null ) continue;

            if( f.GetValue(this) == null ) {
                // ゲームオブジェクトの検索
                var g = GameObject.Find(f.Name);
                if( g != null ) {
                    f.SetValue(this,g.GetComponent(f.FieldType.ToString()));
                }
            }
        }
    }

    private void Awake() {
        main = this;
        // Both panels start inactive; Start reactivates them before collecting Listboxes, because
        // GetComponentsInChildren skips inactive objects by default.
        systemPanel.SetActive(false);
        designPanel.SetActive(false);
    }

    void OnDestroy() {
        if( main == this ) {
            main = null;
        }
    }

    private void Start() {
        systemPanel.SetActive(true);
        designPanel.SetActive(true);

        // リストボックス二種類探す
        listboxesParts = new List<Listbox>();
        listboxesColor = new List<Listbox>();
        // すべて
        var listboxes = designPanel.GetComponentsInChildren<Listbox>();
        foreach( var l in listboxes ) {
            // A listbox counts as a palette when it or any ancestor has a ColorSet; this split
            // decides which listboxes each random button touches.
            if( l.GetComponentInParent<ColorSet>() != null ) {
                listboxesColor.Add(l);
            } else {
                listboxesParts.Add(l);
            }
        }

        // デザインの起動時ロード
        // No.0をロード
        io.Load(currentSlot);

        // UIに値を再配置
        LoadUIValues();

        // A failed StartRecord shows the no-microphone notice; success hides it.
        if( micInput.StartRecord() ) {
            micGauge.micNotFound.SetActive(false);
        } else {
            micGauge.micNotFound.SetActive(true);
        }
    }

    /// <summary>
    /// Reloads the main scene; OS.forceEnglish is static and survives the reload, so localizers
    /// pick up the new language in their Start.
    /// </summary>
    void Reload() {
        SceneManager.LoadScene("main");
    }

    private void Update() {
        // Ctrl + F1 英語モード、Ctrl + F2 日本語モードでの再起動
        if( Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl) ) {
            // Ctrl is checked with GetKey and F1 or F2 with GetKeyDown, so holding Ctrl and
            // tapping the key reloads once.
            if( Input.GetKeyDown(KeyCode.F1) ) {
                OS.forceEnglish = true;
                Reload();
            }
            if( Input.GetKeyDown(KeyCode.F2) ) {
                OS.forceEnglish = false;
                Reload();
            }
        }

        // モードの指定(Animatorのプロパティに設定)
        animator.SetInteger("bottom",toggleStanding.isOn ? 2 : 1);
        animator.SetInteger("top",dropdownTop.value);
        animator.SetBool("silent",dropdownTop.value >= 2);

        if( micInput.gameObject.activeInHierarchy ) {
            // マイク入力からgaugeの0～1の値を計算
            var loudness = micInput.Loudness;
            // Loudness of zero or below has no logarithm, so the gauge is set to 0. Otherwise
            // loudness becomes decibels, scaled between dbMin and dbMax: with 0 and 40, loudness
            // 10 gives 20 dB and rate 0.5, and loudness 100 gives 40 dB and rate 1.
            if( loudness <= 0f ) {
                micGauge.Rate = 0f;
            } else {
                var db = 20 * Mathf.Log10(loudness);
                micGauge.Rate = (db - dbMin) / (dbMax - dbMin);
            }
            // The slider holds a base-10 exponent: 3, the stored default, gives sensitivity 1000.
            micInput.sensitivity = Mathf.Pow(10f,sliderSensPow.Value);
            animator.SetBool("talking",micGauge.MouthOpening);
        }

        // 1～5を数値キーとテンキーで入力すれば口の形が変わる
        for( var i = 1; i <= 5; i++ ) {
            // KeyCode digits are consecutive, so Alpha0 + i and Keypad0 + i are the keys for digit
            // i; pressing 3 selects dropdown index 2.
            var kn = KeyCode.Alpha0 + i;
            var kt = KeyCode.Keypad0 + i;
            if( Input.GetKeyDown(kn) || Input.GetKeyDown(kt) ) {
                dropdownTop.value = i - 1;
            }
        }
    }

    void SetResolution(int? height,bool? fullScreen) {
        // 省略時は現在の値にすればいい
        if( height == null ) {
            height = Screen.height;
        }
        if( fullScreen == null ) {
            fullScreen = Screen.fullScreen;
        }

        // Width follows 16:9 with integer division: height 1080 gives 1920, and 1000 gives 1777.
        var width = height.Value * 16 / 9;

        if( fullScreen.Value ) {
            StartCoroutine(CoFullScreen(width,height.Value));
        } else {
            // フルスクリーン解除時は以前の大きさでウィンドウサイズ変更
            StartCoroutine(CoWindow(width,height.Value));
        }
    }

    IEnumerator CoFullScreen(int width,int height) {
        Screen.SetResolution(width,height,true);
        yield break;
    }
    IEnumerator CoWindow(int width,int height) {
        // フルスクリーン解除にまず小さなウィンドウに
        if( Screen.fullScreen ) {
            Screen.SetResolution(640,360,false);
            // フレーム数の間隔を空けるためにnullを返す
            yield return null;
        }
        Screen.SetResolution(width,height,false);
    }

    // Clickイベント Area/Back =======================

    public void OnClickAreaClick() {
        ToggleUIVisible();
    }

    // UIの表示を切り替える
    void ToggleUIVisible() {
        var show = !canvasGroup.gameObject.activeSelf;
        SetUIVisible(show);
    }

    void SetUIVisible(bool show) {
        canvasGroup.gameObject.SetActive(show);
    }

    // UIの値を、外部指定のものにする (起動時の復帰など) =====================

    // UIのボタン配置を、再生成されたパーツに反映する(デザインに沿う)
    public void LoadUIValues() {
        // 値の変化イベントを無視するようにする
        ignoreValueChange = true;

        // Each bound field is handled by its type: the suffix is stripped to get the Design field
        // name, the design value is read, and the control is assigned. The shown names carry no
        // suffix, so ear reads Design.ear. Assignments can raise the controls' change events,
        // which OnValueChanged ignores while the flag is set.
        var fields = typeof(UI_Main).GetFields();

        foreach( var f in fields ) {
            var bind = (BindDesignAttribute)Attribute.GetCustomAttribute(f,typeof(BindDesignAttribute));
            if( bind == null ) continue;

            // UI側の、Listbox
            {
                if( f.FieldType == typeof(Listbox) ) {
                    string fieldName = f.Name.Replace("_list",string.Empty);
                    GetField<Listbox>(f.Name).Value = GetDesignValue<string>(fieldName);
                }
            }
            // UI側の、InputField
            {
                if( f.FieldType == typeof(InputField) ) {
                    string fieldName = f.Name.Replace("_input",string.Empty);
                    GetField<InputField>(f.Name).text = GetDesignValue<string>(fieldName);
                }
            }

            // UI側の、ColorSetを取得(色の枠組み)
            {
                if( f.FieldType == typeof(ColorSet) ) {
                    string fieldName = f.Name.Replace("_color",string.Empty);
                    GetField<ColorSet>(f.Name).Value = GetDesignValue<string>(fieldName);
                }
            }

            // UI側の、Slider
            {
                if( f.FieldType == typeof(SliderSet) ) {
                    string fieldName = f.Name.Replace("_slider",string.Empty);
                    GetField<SliderSet>(f.Name).Value = GetDesignValue<float>(fieldName);
                }
            }

            // UI側の、Toggle
            {
                if( f.FieldType == typeof(Toggle) ) {
                    string fieldName = f.Name.Replace("_toggle",string.Empty);
                    GetField<Toggle>(f.Name).isOn = GetDesignValue<bool>(fieldName);
                }
            }
        }

        // Restored after the bound controls, defaulting to exponent 3.0 when nothing is stored.
        sliderSensPow.Value = PlayerPrefs.GetFloat(MIC_SENS_POW_KEY,3.0f);

        // 戻す
        ignoreValueChange = false;
    }

    public void OnRandomClick() {
        OnRandomPartsClick();
        OnRandomColorClick();

    }

    public void OnRandomPartsClick() {
        // パーツをすべてランダムに選ぶ
        foreach( var p in listboxesParts ) {
            // Randomize assigns Value without suppression, so each choice raises the listbox's
            // change events as a click would.
            p.Randomize();
        }

        // 目の上パーツのON/OFFをランダムに選ぶ
        eyeFront.isOn = (UnityEngine.Random.Range(0f,1f) < 0.5f);
    }

    public void OnRandomColorClick() {
        // 基本色をすべてランダムに選ぶ
        foreach( var l in listboxesColor ) {
            l.Randomize();
        }
    }

    /// <summary>
    /// Set only while LoadUIValues assigns controls.
    /// </summary>
    bool ignoreValueChange;

    // UIの値変更時イベント ===================================
    public void OnValueChanged() {
        // Copies every bound control into the design. It also saves the mic exponent under
        // MIC_SENS_POW_KEY.
        if( ignoreValueChange ) return;

        // Uses the same suffix rules as LoadUIValues, so each control maps back to the same Design
        // member it was loaded from.
        var fields = typeof(UI_Main).GetFields();

        foreach( var f in fields ) {
            var bind = (BindDesignAttribute)Attribute.GetCustomAttribute(f,typeof(BindDesignAttribute));
            if( bind == null ) continue;

            // UI側の、Listbox
            {
                if( f.FieldType == typeof(Listbox) ) {
                    // UI側の値を取得
                    var value = GetField<Listbox>(f.Name).Value;

                    // 設計図の値に設定
                    var fieldName = f.Name.Replace("_list",string.Empty);

                    SetDesignValue(fieldName,value);
                }
            }

            {
                if( f.FieldType == typeof(InputField) ) {
                    // UI側の値を取得
                    var value = GetField<InputField>(f.Name).text;

                    // 設計図の値に設定
                    var fieldName = f.Name.Replace("_input",string.Empty);
                    SetDesignValue(fieldName,value);
                }
            }
            // UI側の、ColorSetを取得(文字列コード用テキスト入力ボックス)
            {
                if( f.FieldType == typeof(ColorSet) ) {
                    // UI側の値を取得
                    var value = GetField<ColorSet>(f.Name).Value;

                    // 設計図の値に設定
                    var fieldName = f.Name.Replace("_color",string.Empty);
                    SetDesignValue(fieldName,value);
                }
            }

            // UI側の、Slider
            {
                if( f.FieldType == typeof(SliderSet) ) {
                    // UI側の値を取得
                    var f32 = GetField<SliderSet>(f.Name).Value;

                    // 設計図の値に設定
                    var fieldName = f.Name.Replace("_slider",string.Empty);
                    SetDesignValue<float>(fieldName,f32);
                }
            }

            // UI側の、Toggle
            {
                if( f.FieldType == typeof(Toggle) ) {
                    // UI側の値を取得
                    var b = GetField<Toggle>(f.Name).isOn;

                    // 設計図の値に設定
                    var fieldName = f.Name.Replace("_toggle",string.Empty);
                    SetDesignValue<bool>(fieldName,b);
                }
            }
        }

        PlayerPrefs.SetFloat(MIC_SENS_POW_KEY,sliderSensPow.Value);
    }

    /// <summary>
    /// Reads a public UI_Main field by name from this instance; the cast fails when T does not
    /// match the field's type.
    /// </summary>
    T GetField<T>(string name) {
        var field = typeof(UI_Main).GetField(name);
        return (T)field.GetValue(this);
    }

    // 値の設定
    void SetDesignValue<T>(string fieldName,T value) {
        // A name missing from Design leaves field null, and the call then throws. A value whose
        // type does not fit the Design field makes SetValue throw ArgumentException.
        var field = typeof(Design).GetField(fieldName);
        field.SetValue(designable.Design,value);
    }

    // 値を取得
    T GetDesignValue<T>(string fieldName) {
        var field = typeof(Design).GetField(fieldName);
        // A missing name is logged, and then the null field throws on GetValue. The cast unboxes,
        // so a value-typed Design field must be exactly T, such as float for sliders.
        if( field == null ) {
            Debug.LogError(fieldName);
        }
        return (T)field.GetValue(designable.Design);
    }

    // Click/リセットボタン ========================================

    public DorvorixIO io;

    public void OnResetClick() {
        io.ResetDesign();
    }

    // Click/スクリーンショットボタン ===============================

    public void OnScreenshotClick() {
        StartCoroutine(CoScreenshot());
    }

    IEnumerator CoScreenshot() {
        // UIを非表示にし、
        SetUIVisible(false);

        // フレーム中の描画処理が終わるまでまち
        yield return new WaitForEndOfFrame();

        // スクリーンショットを撮り、
        FileManager.ScreenShot(toggleSquare.isOn);

        // toggleSquare chooses the screenshot shape; the UI comes back one frame after the
        // capture.
        yield return null;

        // UIを表示にする
        SetUIVisible(true);
    }

    // Save/ロードボタン ==========================================

    public void OnSaveSlotValueChanged() {
        // 現在のスロット番号
        currentSlot = int.Parse(listboxSaveSlot.Value);

        // 前回のスロット番号と違えば、
        if( prevSlot != currentSlot ) {
            // セーブし、
            io.Save(prevSlot);
            // ロードする
            io.Load(currentSlot);
        }

        // Updated on every call: moving from 0 to "2" runs Save(0), then Load(2), and leaves
        // prevSlot at 2, so choosing 2 again does nothing.
        prevSlot = currentSlot;
    }

    /// <summary>
    /// Saving on disable keeps the open slot's edits when the object or the scene goes away.
    /// </summary>
    private void OnDisable() {
        // 現在開いているのをセーブ
        io.Save(currentSlot);
    }

    // MicInput連動(UIも合わせる)
    public MicInput micInput;
    public SliderSet sliderSensPow;
    public MicGauge micGauge;
    /// <summary>
    /// Decibel range that is mapped onto the gauge's 0 to 1 rate; dbMin defaults to 0.
    /// </summary>
    public float dbMax = 40f;
    public float dbMin;

    const string MIC_SENS_POW_KEY = "micSensitivityPow";

    // コピー/設計をJSONにしてクリップボードに入れる
    public void OnCopyClick() {
        // デザインを取得
        var design = designable.Design;
        // JSONにして
        var json = JSON.Stringify(design,true);
        // クリップボードへ
        GUIUtility.systemCopyBuffer = json;
    }
    // ペースト/JSONをデザインにして登場させる
    public void OnPasteClick() {
        // A parse that throws is logged and leaves the current design in place, and a null result
        // is ignored. Otherwise the parsed design replaces the current one and the controls are
        // reloaded from it.
        try {
            // JSONを取得
            var json = GUIUtility.systemCopyBuffer;

            // デザインのデシリアライズ
            var design = JSON.Parse<Design>(json);
            if( design != null ) {
                designable.Design = design;
                LoadUIValues();
            }
        } catch( Exception ex ) {
            Debug.LogError(ex);
        }
    }
}
