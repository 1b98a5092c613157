/*
 * Keeps the widgets of one face of a page in a fixed back-to-front order. When the face is shown,
 * it gives them all one depth taken from the Book. When it is hidden, it lowers the Book's counter
 * once per widget. It can also set the alpha of every widget at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class PageSide : MonoBehaviour
{
    public List<UIWidget> widgetsOnBottomFromBottomToTop;
    public List<UIWidget> widgetsOnTopFromBottomToTop;
    private UIWidget[] _allWidgetsFromBackToTop;

    public Page page;

    private bool _isInitialized;

    private bool _isLeftSide;
    public bool isLeftSide
    {
        get
        {
            return _isLeftSide;
        }
        set
        {
            _isLeftSide = value;
        }
    }



    /// <summary>
    /// Orders children as listed bottom widgets, then unlisted children in hierarchy order, then
    /// listed top widgets. Listed widgets that are not children are skipped. Inactive children are
    /// included.
    /// </summary>
    void Awake() {
        List<UIWidget> widgets = new List<UIWidget>(GetComponentsInChildren<UIWidget>(true));
        _allWidgetsFromBackToTop = new UIWidget[widgets.Count];

        int j = 0;
        foreach (UIWidget widget in widgetsOnBottomFromBottomToTop) {
            if (widgets.Contains(widget)) {
                _allWidgetsFromBackToTop[j++] = widget;
            }
        }
        foreach (UIWidget widget in widgets) {
            if (!widgetsOnBottomFromBottomToTop.Contains(widget) && !widgetsOnTopFromBottomToTop.Contains(widget)) {
                _allWidgetsFromBackToTop[j ++] = widget;
            }
        }
        foreach (UIWidget widget in widgetsOnTopFromBottomToTop) {
            if (widgets.Contains(widget)) {
                _allWidgetsFromBackToTop[j ++] = widget;
            }
        }

        _isInitialized = true;
    }

    public void SetFlippingSide(bool active) {
        // SetFlippingSide can be called before this object's own Awake has run, so the widget
        // array is built on demand here.
        if (!_isInitialized) {
            Awake();
        }

        if (active) {
            gameObject.SetActive(true);
            // The left face takes the Book's right depth index and the right face takes the left
            // one.
            if (_isLeftSide) {
                foreach (UIWidget widget in _allWidgetsFromBackToTop) {
                    widget.depth = page.book.rightDepthIndex;
                }
            } else {
                foreach (UIWidget widget in _allWidgetsFromBackToTop) {
                    widget.depth = page.book.leftDepthIndex;
                }
            }
        } else {
            gameObject.SetActive(false);
            if (_isLeftSide) {
                foreach (UIWidget widget in _allWidgetsFromBackToTop) {
                    page.book.decRightDepthIndex();
                }
            } else {
                foreach (UIWidget widget in _allWidgetsFromBackToTop) {
                    page.book.decLeftDepthIndex();
                }
            }
        }
    }


    public void SetWidgetsAlpha(float alpha) {
        foreach (UIWidget widget in _allWidgetsFromBackToTop) {
            widget.alpha = alpha;
        }
    }

}
