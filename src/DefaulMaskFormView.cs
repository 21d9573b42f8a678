/*
 * Holds only a mask form's root transform and looks up no child elements.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValneVio
{
    public class DefaulMaskFormView
    {
        public Transform root;

        public DefaulMaskFormView(Transform _root) { this.root = _root;}
    }
}
