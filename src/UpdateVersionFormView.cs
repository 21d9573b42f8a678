/*
 * Holds only the form's root transform, given at construction; no child is looked up.
 */
namespace ValneVio
{
    using GameFramework;
    using UnityGameFramework.Runtime;
    using UnityEngine;
    using UnityEngine.UI;

    public class UpdateVersionFormView
    {
        public Transform root;

        public UpdateVersionFormView(Transform _root)
        {
            root = _root;

        }
    }
}
