/*
 * Adds Transform extension methods that find a UI component either on the root itself, when no
 * name is given, or on the first object in the root's hierarchy whose name matches. Each finder
 * scans only objects carrying the requested component type, including inactive ones and the root,
 * and returns null when none match. Two Button helpers replace click handlers with one that plays
 * a click sound before running the given action.
 */
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using DG.Tweening;
using Spine.Unity;

namespace ValneVio
{
    /// <summary>
    /// All finders repeat one pattern, so any change to the matching rule has to be made in each of
    /// them.
    /// </summary>
    public static class UIComponentExpand
    {
        /// <summary>
        /// 获得UI相应组件（name为空时，为当前物体组件，不为空时为子物体查找）
        /// </summary>
        /// <returns></returns>
        public static Transform FindTran(this Transform root, string uiName = "")
        {
            // An empty name, the default, means the root's own component; any other name starts
            // the hierarchy search.
            if (uiName == "")
            {
                return root.GetComponent<Transform>();
            }
            // 这里改为自动递归
            Transform[] tranAry = root.GetComponentsInChildren<Transform>(true);
            // GetComponentsInChildren(true) includes the root and inactive descendants in
            // depth-first order. With duplicate names, the first in hierarchy order wins and later
            // ones are never returned.
            foreach (Transform t in tranAry)
            {
                if (t.name == uiName)
                {
                    // GetComponent on the matched Transform returns that same Transform.
                    return t.GetComponent<Transform>();
                }
            }
            // Null when no object in the hierarchy has that name.
            return null;
        }

        /// <summary>
        /// Only objects that carry a Button are candidates. A child named "Ok" without a Button is
        /// skipped, and the search continues to a deeper "Ok" that has one.
        /// </summary>
        public static Button FindButton(this Transform root, string uiName = "")
        {
            if (uiName == "")
            {
                return root.GetComponent<Button>();
            }

            Button[] tranAry = root.GetComponentsInChildren<Button>(true);
            foreach (Button t in tranAry)
            {
                if (t.name == uiName)
                {
                    return t.GetComponent<Button>();
                }
            }

            return null;
        }

        public static Image FindImage(this Transform root, string uiName = "")
        {
            if (uiName == "")
            {
                // Without a name this returns null if the root has no Image; children are not
                // searched.
                return root.GetComponent<Image>();
            }

            Image[] tranAry = root.GetComponentsInChildren<Image>(true);
            foreach (Image t in tranAry)
            {
                if (t.name == uiName)
                {
                    return t.GetComponent<Image>();
                }
            }

            return null;
        }

        public static RawImage FindRawImg(this Transform root, string uiName = "")
        {
            if (uiName == "")
            {
                return root.GetComponent<RawImage>();
            }

            RawImage[] tranAry = root.GetComponentsInChildren<RawImage>(true);
            foreach (RawImage t in tranAry)
            {
                if (t.name == uiName)
                {
                    return t.GetComponent<RawImage>();
                }
            }

            return null;
        }

        /// <summary>
        /// Matching is exact and case-sensitive, using string equality on the object's name.
        /// </summary>
        public static Text FindText(this Transform root, string uiName = "")
        {
            if (uiName == "")
            {
                return root.GetComponent<Text>();
            }

            Text[] tranAry = root.GetComponentsInChildren<Text>(true);
            foreach (Text t in tranAry)
            {
                if (t.name == uiName)
                {
                    return t.GetComponent<Text>();
                }
            }

            return null;
        }

        public static SpriteAnimation FindSpriteAnim(this Transform root, string uiName = "")
        {
            if (uiName == "")
            {
                return root.GetComponent<SpriteAnimation>();
            }

            SpriteAnimation[] tranAry = root.GetComponentsInChildren<SpriteAnimation>(true);
            foreach (SpriteAnimation t in tranAry)
            {
                if (t.name == uiName)
                {
                    return t.GetComponent<SpriteAnimation>();
                }
            }

            return null;
        }

        public static SkeletonGraphic FindSpine(this Transform root, string uiName = "")
        {
            if (uiName == "")
            {
                return root.GetComponent<SkeletonGraphic>();
            }

            SkeletonGraphic[] tranAry = root.GetComponentsInChildren<SkeletonGraphic>(true);
            foreach (SkeletonGraphic t in tranAry)
            {
                if (t.name == uiName)
                {
                    return t.GetComponent<SkeletonGraphic>();
                }
            }

            return null;
        }

        /// <summary>
        /// Objects without a RectTransform are not candidates, unlike FindTran, which matches any
        /// named object.
        /// </summary>
        public static RectTransform FindRectTran(this Transform root, string uiName = "")
        {
            if (uiName == "")
            {
                return root.GetComponent<RectTransform>();
            }
            // 这里改为自动递归
            RectTransform[] tranAry = root.GetComponentsInChildren<RectTransform>(true);
            foreach (RectTransform t in tranAry)
            {
                if (t.name == uiName)
                {
                    return t.GetComponent<RectTransform>();
                }
            }
            return null;
        }

        public static InputField FindInputField(this Transform root, string uiName = "")
        {
            if (uiName == "")
            {
                return root.GetComponent<InputField>();
            }

            InputField[] inputFldAry = root.GetComponentsInChildren<InputField>(true);
            foreach (InputField t in inputFldAry)
            {
                if (t.name == uiName)
                {
                    return t.GetComponent<InputField>();
                }
            }

            return null;
        }
        public static Slider FindSlider(this Transform root, string uiName = "")
        {
            if (uiName == "")
            {
                return root.GetComponent<Slider>();
            }

            Slider[] sliderAry = root.GetComponentsInChildren<Slider>(true);
            foreach (Slider t in sliderAry)
            {
                if (t.name == uiName)
                {
                    return t.GetComponent<Slider>();
                }
            }

            return null;
        }
        /// <summary>
        /// Same lookup for CountDownUtility; the root is included, so a root with the given name
        /// and this component matches.
        /// </summary>
        public static CountDownUtility FindCountDown(this Transform root, string uiName = "")
        {
            if (uiName == "")
            {
                return root.GetComponent<CountDownUtility>();
            }

            CountDownUtility[] comAry = root.GetComponentsInChildren<CountDownUtility>(true);
            foreach (CountDownUtility t in comAry)
            {
                if (t.name == uiName)
                {
                    return t.GetComponent<CountDownUtility>();
                }
            }

            return null;
        }

        //按键音效
        public static void AddListenerClick(this Button button, UnityEngine.Events.UnityAction unityAction)
        {
            // RemoveAllListeners clears only listeners added from script, so calling this again
            // replaces the handler instead of stacking a second one.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                // A null action leaves a handler that does nothing, not even playing the sound.
                if (unityAction != null)
                {
                    // The sound plays before the action runs, on every click.
                    GameEntry.Sound.PlayUISound((int)AudioEnum.UI_SOUND_BUTTON_CLICK);
                    unityAction();
                }
            });
        }

        /// <summary>
        /// Also removes the handler set by AddListenerClick; listeners assigned in the inspector
        /// remain.
        /// </summary>
        public static void RemoveListenerClick(this Button button)
        {
            button.onClick.RemoveAllListeners();
        }
    }
}
