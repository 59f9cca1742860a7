/*
 * One selectable entry of a Listbox. It carries a value string and a random weight, and shows its
 * Toggle state and pointer hover through button and frame sprites. Ready is a hook that subclasses
 * use at Start to draw their content.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// 子にToggleを持たなければならない
[RequireComponent(typeof(Toggle))]
public class ListItem : MonoBehaviour,
    IPointerEnterHandler, IPointerExitHandler {

    // public ==============================

    public Sprite icon;

    public Sprite spriteButtonBase;
    public Sprite spriteButtonHover;
    public Sprite spriteButtonSelected;
    public Sprite spriteFrameSelected;

    public Image imageButton;
    public Image imageFrame;

    bool hover;

    public string value = string.Empty;
    public float randomRate = 1f;

    /// <summary>
    /// Splits on commas: "abc,0.5" gives value "abc" and rate 0.5, while "abc" or an unparseable
    /// rate such as "abc,x" gives rate 1. Invariant culture makes "0.5" parse the same under every
    /// system locale.
    /// </summary>
    public void SetValueAndRandomRate(string v) {
        var sp = v.Split(',');

        randomRate = 1f;

        if( sp.Length >= 2 ) {
            float f = 1f;
            if( float.TryParse(sp[1],NumberStyles.Float,CultureInfo.InvariantCulture,out f) ) {
                randomRate = f;
            }
        }

        value = sp[0];

    }

    /// <summary>
    /// Cached in Awake, so it is null until then.
    /// </summary>
    public Toggle Toggle {
        get;
        private set;
    }

    // MonoBehaviour ===================================

    void Awake() {
        Toggle = GetComponent<Toggle>();
        Toggle.onValueChanged.AddListener(value => {
            ApplyVisual();
        });
    }

    void Start() {
        Ready();
        ApplyVisual();
    }

    protected virtual void Ready() {
    }

    /// <summary>
    /// The frame shows only while the toggle is on; when choosing the button sprite, selection wins
    /// over hover.
    /// </summary>
    public virtual void ApplyVisual() {
        imageFrame.enabled = Toggle.isOn;

        if( Toggle.isOn ) {
            imageFrame.sprite = spriteFrameSelected;
            imageButton.sprite = spriteButtonSelected;
        }
        else if( Hover ) {
            imageButton.sprite = spriteButtonHover;
        }
        else {
            imageButton.sprite = spriteButtonBase;
        }
    }

    bool Hover {
        get {
            return hover;
        }
        set {
            hover = value;
            ApplyVisual();
        }
    }

    // IPointerEnterHandler ========================

    public void OnPointerEnter(PointerEventData eventData) {
        Hover = true;
    }

    // IPointerExitHandler ========================

    public void OnPointerExit(PointerEventData eventData) {
        Hover = false;
    }
}
