// Stand-in for UnityGameFramework's UIComponent: UI groups and forms loaded from their layouts, opened, updated, closed and kept for reuse.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public sealed class UIComponent : GameFrameworkComponent
    {
        private static int s_SerialId = 0;

        private readonly Dictionary<string, Transform> m_UIGroups = new Dictionary<string, Transform>();
        private readonly List<UIForm> m_OpenUIForms = new List<UIForm>();
        private readonly List<UIForm> m_ClosedUIForms = new List<UIForm>();

        /// <summary>
        /// Full name of the UIGroupHelperBase type each group gets (the inspector's setting).
        /// </summary>
        public string UIGroupHelperTypeName
        {
            get;
            set;
        }

        public bool HasUIGroup(string uiGroupName)
        {
            return m_UIGroups.ContainsKey(uiGroupName);
        }

        /// <summary>
        /// Makes the group's object under this component with its helper, then sets the helper's depth.
        /// </summary>
        public bool AddUIGroup(string uiGroupName, int depth)
        {
            if (HasUIGroup(uiGroupName))
            {
                return false;
            }

            Type helperType = FindType(UIGroupHelperTypeName);
            if (helperType == null)
            {
                Log.Error("Can not find UI group helper type '" + UIGroupHelperTypeName + "'.");
                return false;
            }

            GameObject uiGroup = new GameObject("UI Group - " + uiGroupName);
            uiGroup.transform.SetParent(transform, false);
            UIGroupHelperBase helper = (UIGroupHelperBase)uiGroup.AddComponent(helperType);
            helper.SetDepth(depth);
            m_UIGroups.Add(uiGroupName, uiGroup.transform);
            return true;
        }

        /// <summary>
        /// Opens the form at once and returns its new serial id. A closed instance of the same asset is reused.
        /// </summary>
        public int OpenUIForm(string uiFormAssetName, string uiGroupName, object userData)
        {
            Transform uiGroup;
            if (!m_UIGroups.TryGetValue(uiGroupName, out uiGroup))
            {
                throw new InvalidOperationException("UI group '" + uiGroupName + "' does not exist.");
            }

            int serialId = Interlocked.Increment(ref s_SerialId);
            UIForm uiForm = TakeClosedUIForm(uiFormAssetName);
            bool isNew = uiForm == null;
            if (isNew)
            {
                GameObject asset = Resources.Load<GameObject>(uiFormAssetName);
                if (asset == null)
                {
                    Log.Error("Can not load UI form '" + uiFormAssetName + "'.");
                    return serialId;
                }

                GameObject instance = Instantiate(asset, uiGroup);
                uiForm = instance.GetOrAddComponent<UIForm>();
            }
            else
            {
                uiForm.transform.SetParent(uiGroup, false);
                uiForm.transform.SetAsLastSibling();
            }

            UIFormLogic logic = uiForm.GetComponent<UIFormLogic>();
            uiForm.Set(serialId, uiFormAssetName, logic);
            m_OpenUIForms.Add(uiForm);
            if (logic == null)
            {
                Log.Error("UI form '" + uiFormAssetName + "' has no UI form logic.");
                return serialId;
            }

            if (isNew)
            {
                logic.OnInit(userData);
            }

            uiForm.gameObject.SetActive(true);
            logic.OnOpen(userData);
            return serialId;
        }

        /// <summary>
        /// Closes an open form and keeps its instance, hidden, for the next open of the same asset.
        /// </summary>
        public void CloseUIForm(int serialId)
        {
            UIForm uiForm = GetUIForm(serialId);
            if (uiForm == null)
            {
                Log.Warning("UI form '" + serialId + "' is not open.");
                return;
            }

            m_OpenUIForms.Remove(uiForm);
            if (uiForm.Logic != null)
            {
                uiForm.Logic.OnClose(false, null);
            }

            uiForm.gameObject.SetActive(false);
            m_ClosedUIForms.Add(uiForm);
        }

        /// <summary>
        /// The open form with this serial id, or null.
        /// </summary>
        public UIForm GetUIForm(int serialId)
        {
            foreach (UIForm uiForm in m_OpenUIForms)
            {
                if (uiForm.SerialId == serialId)
                {
                    return uiForm;
                }
            }

            return null;
        }

        /// <summary>
        /// The open forms, in the order they were opened.
        /// </summary>
        public UIForm[] GetAllLoadedUIForms()
        {
            return m_OpenUIForms.ToArray();
        }

        private void Update()
        {
            // A snapshot, so forms may open and close others; one closed meanwhile is skipped.
            foreach (UIForm uiForm in m_OpenUIForms.ToArray())
            {
                if (m_OpenUIForms.Contains(uiForm) && uiForm.Logic != null)
                {
                    uiForm.Logic.OnUpdate(Time.deltaTime, Time.unscaledDeltaTime);
                }
            }
        }

        private UIForm TakeClosedUIForm(string uiFormAssetName)
        {
            for (int i = 0; i < m_ClosedUIForms.Count; i++)
            {
                UIForm uiForm = m_ClosedUIForms[i];
                if (uiForm != null && uiForm.UIFormAssetName == uiFormAssetName)
                {
                    m_ClosedUIForms.RemoveAt(i);
                    return uiForm;
                }
            }

            return null;
        }

        private static Type FindType(string typeName)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }

            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(typeName);
                if (type != null)
                {
                    return type;
                }
            }

            return null;
        }
    }
}
