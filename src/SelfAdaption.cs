/*
 * Sizes a BoxCollider2D to match a RectTransform's rect once, at Start, so the collider's area
 * matches the element's layout size.
 */
using UnityEngine;


/// <summary>
/// 自适应脚本
/// </summary>
public class SelfAdaption : MonoBehaviour {

    public RectTransform _TagetRect;
    public BoxCollider2D _BoxCollider;
	// Use this for initialization
	void Start () {
        // Missing references are taken from the same GameObject. If either one is still absent
        // nothing changes, and later changes to the rect are not followed.
        if (null == _TagetRect)
        {
            _TagetRect = transform.GetComponent<RectTransform>();
        }

        if (null == _BoxCollider)
        {
            _BoxCollider = transform.GetComponent<BoxCollider2D>();
        }

        if (null == _TagetRect || null == _BoxCollider)
        {
            return;
        }

        _BoxCollider.size = _TagetRect.rect.size;
	}
	
}
