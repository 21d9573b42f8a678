/*
 * Framework component that loads sprites from Resources/Sprites and picks a random fruit sprite
 * base name.
 */
using System;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace ValneVio
{
    /// <summary>
    /// 资源加载组件 (GameEntry.ResLoad).
    /// </summary>
    public class ResLoadComponent : GameFrameworkComponent
    {
        /// <summary>
        /// 水果图片名; each has the sprites NAME-1 (normal) and NAME-2 (selected).
        /// </summary>
        private static readonly string[] FruitSpriteNames =
        {
            "Apple", "Banana", "Cherry", "Grape", "Lemon", "Mango", "Orange", "Peach", "Pear", "Pineapple", "Strawberry", "Watermelon",
        };

        public void LoadSprite(string spriteName, Action<Sprite> callBack)
        {
            // Resources.Load runs synchronously, so the callback runs before LoadSprite returns. A
            // missing sprite reaches it as null, and a null callback is skipped.
            callBack?.Invoke(Resources.Load<Sprite>("Sprites/" + spriteName));
        }

        public string GetFruitSpriteName()
        {
            // Random.Range with int bounds leaves out the max, so any index from 0 to 11 can come
            // out. The base name comes back without its -1 or -2 suffix.
            return FruitSpriteNames[UnityEngine.Random.Range(0, FruitSpriteNames.Length)];
        }
    }
}
