// Stand-in for Optimized ScrollView Adapter's parameters: BaseParams (Com.TheFallenGames.OSA.Core) and
// BaseParamsWithPrefab (Com.TheFallenGames.OSA.CustomParams), written from the callers in src/.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Com.TheFallenGames.OSA.Core
{
    [Serializable]
    public class BaseParams
    {
        public enum OrientationEnum { VERTICAL, HORIZONTAL }

        public RectTransform Content;
        public RectTransform Viewport;
        public OrientationEnum Orientation = OrientationEnum.VERTICAL;
        public float ContentSpacing;
        public float DefaultItemSize = 100f;

        // Wires what is missing (see Wire); the viewport defaults to the adapter, the content to a new
        // child of it. The content is anchored at the viewport's start edge and stretched across it.
        public virtual void InitIfNeeded(IOSA iAdapter)
        {
            var self = (RectTransform)((Component)iAdapter).transform;
            Wire(self);
            if (Viewport == null) Viewport = self;
            if (Content == null)
            {
                Content = (RectTransform)new GameObject("Content", typeof(RectTransform)).transform;
                Content.SetParent(Viewport, false);
            }
            bool vertical = Orientation == OrientationEnum.VERTICAL;
            Content.anchorMin = vertical ? new Vector2(0, 1) : Vector2.zero;
            Content.anchorMax = vertical ? Vector2.one : new Vector2(0, 1);
            Content.pivot = new Vector2(0, 1);
        }

        // A bundle can't reach into the params, so a null reference here is taken, as the editor's
        // wiring would leave it, from the adapter's nearest descendant named after the field; null
        // strings and lists become empty, as Unity's serializer leaves them.
        void Wire(Transform adapter)
        {
            for (var t = GetType(); t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null || f.GetValue(this) != null) continue;
                    var ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(this, "");
                    else if (ft.IsArray) f.SetValue(this, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (typeof(IList).IsAssignableFrom(ft)) f.SetValue(this, Activator.CreateInstance(ft));
                    else if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
                    {
                        var found = Descendant(adapter, f.Name);
                        if (found != null) f.SetValue(this, ft == typeof(GameObject) ? found.gameObject : (object)found.GetComponent(ft));
                    }
                }
        }

        static Transform Descendant(Transform root, string name)
        {
            var queue = new Queue<Transform>();
            queue.Enqueue(root);
            while (queue.Count > 0)
                foreach (Transform child in queue.Dequeue())
                {
                    if (child.name == name) return child;
                    queue.Enqueue(child);
                }
            return null;
        }
    }
}

namespace Com.TheFallenGames.OSA.CustomParams
{
    using Com.TheFallenGames.OSA.Core;

    [Serializable]
    public class BaseParamsWithPrefab : BaseParams
    {
        public RectTransform itemPrefab;

        // The prefab's size along the scroll axis is every item's default size.
        public override void InitIfNeeded(IOSA iAdapter)
        {
            base.InitIfNeeded(iAdapter);
            if (itemPrefab) DefaultItemSize = Orientation == OrientationEnum.VERTICAL ? itemPrefab.rect.height : itemPrefab.rect.width;
        }
    }
}
