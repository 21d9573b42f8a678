/*
 * Holds only an ad form's root transform and looks up no child elements.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValneVio
{
    public class ADFormView
    {
        public Transform root;

        public ADFormView(Transform _root) { this.root = _root;}
    }
}
