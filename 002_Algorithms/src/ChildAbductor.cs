/*
 * Moves every sibling of this object under it, then removes this component; Awake does this when
 * the flag is set, otherwise Reparent must be called.
 */
using UnityEngine;

public class ChildAbductor : MonoBehaviour {
    public bool m_triggerAutomatically = false;

    protected void Awake() {
        if (m_triggerAutomatically) {
            Reparent();
        }
    }

    public void Reparent() {
        var _This = transform;
        var _Parent = _This.parent;

        // Children are gathered first because reparenting one removes it from the parent and
        // shifts the remaining child indices.
        var _ParentChildren = new Transform[_Parent.childCount];

        for (var i = 0; i < _Parent.childCount; i++) {
            _ParentChildren[i] = _Parent.GetChild(i);
        }
        for (var i = 0; i < _ParentChildren.Length; i++) {
            if (_ParentChildren[i] != _This) {
                _ParentChildren[i].parent = _This;
            }
        }
        Destroy(this);
    }
}
