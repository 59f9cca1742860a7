/*
 * A collapsible section header. A pointer press flips Show, which activates or deactivates every
 * hideTargets object and swaps the arrow sprite. Pointer enter and exit switch the background
 * between colorHover and the color it had at Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Expander : MonoBehaviour,
    IPointerEnterHandler,
    IPointerExitHandler,
    IPointerDownHandler {

    public GameObject[] hideTargets;
    [HideInInspector]
    public Sprite arrowOpened;
    [HideInInspector]
    public Sprite arrowClosed;
    public Image imageBack;
    [HideInInspector]
    public Image imageArrow;

    bool hover;

    [SerializeField]
    bool show = true;

    public Color colorHover = Color.white;

    Color colorBase = Color.white;

    // public =============================

    // 開く
    public bool Show {
        get {
            return show;
        }
        // Applies on every assignment, even when the value is unchanged.
        set {
            show = value;

            Apply();
        }
    }

    // private =============================

    void Apply() {
        foreach( var t in hideTargets ) {
            t.SetActive(Show);
        }

        imageArrow.sprite = Show ? arrowOpened : arrowClosed;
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
    

    // IPointerEnterHandler ============================

    public void OnPointerEnter(PointerEventData eventData) {
        Hover = true;
    }

    // IPointerExitHandler ============================

    public void OnPointerExit(PointerEventData eventData) {
        Hover = false;
    }

    // IPointerDownHandler ============================

    public void OnPointerDown(PointerEventData eventData) {
        Show = !Show;
    }

    // MonoBehaviour =================================

    void Start() {
        colorBase = imageBack.color;

        // The serialized show state is applied on the next frame rather than during Start.
        StartCoroutine(CoStart());
    }

    IEnumerator CoStart() {
        yield return null;

        Apply();
    }

    /// <summary>
    /// Virtual so subclasses can change the hover look; this version only swaps the background
    /// color.
    /// </summary>
    protected virtual void ApplyVisual() {
        if( Hover ) {
            imageBack.color = colorHover;
        } else {
            imageBack.color = colorBase;
        }
    }
}
