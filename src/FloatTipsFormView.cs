/*
 * Holds only a floating-tips form's root transform and looks up no child elements.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValneVio
{
    public class FloatTipsFormView
    {
        public Transform root;

        public FloatTipsFormView(Transform _root) { this.root = _root;}
    }
}
