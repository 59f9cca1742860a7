/*
 * Shows imageHover while the pointer is over the image, but only if the nearest Selectable up the
 * hierarchy is interactable. On exit it restores the sprite captured at OnEnable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class SelectableImageSwitcher : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
    public Sprite imageHover;

    Sprite imageNormal;

    Selectable selectable;
    Image image;

    void OnEnable() {
        imageNormal = GetComponent<Image>().sprite;

        // GetComponentInParent also checks this object itself.
        selectable = GetComponentInParent<Selectable>();
        image = GetComponent<Image>();
    }

    public void OnPointerEnter(PointerEventData eventData) {
        if( selectable.interactable ) {
            image.sprite = imageHover;
        }
    }

    public void OnPointerExit(PointerEventData eventData) {
        image.sprite = imageNormal;
    }
}
