/*
 * Wraps a UI GameObject and its RectTransform in a fluent builder. Most methods change the wrapped
 * object, one of its children or its components, then return the same node so calls chain. Layout
 * calls go to a layout group or to a LayoutElement added on demand. Text and color calls pass
 * through the Execute extension helpers. Value calls look first for a CCUIViewBase and fall back
 * to a CCValueCtrl. Dump and Populate clone the object, and Reparent or AddChild attach nodes into
 * a hierarchy.
 */
using System;
using System.Collections.Generic;
using DORLABEX.UnityExtensions;
using UnityEngine;
using UnityEngine.UI;
using static DORLABEX.Cheating.CCUIBuilder;

namespace DORLABEX.Cheating.UI
{
    /// <summary>
    /// Keeps both references so callers never repeat GetComponent. The GameObject constructor
    /// expects a RectTransform on the object, since many methods here use rt.
    /// </summary>
    public class CCUINode
    {
        public RectTransform rt;
        public GameObject go;

        public CCUINode(RectTransform rt)
        {
            this.rt = rt;
            go = rt.gameObject;
        }

        public CCUINode(GameObject go)
        {
            rt = go.GetComponent<RectTransform>();
            this.go = go;
        }
        
        /// <summary>
        /// Applies the color through the Execute extension on Graphic. The overloads differ only in
        /// passing a child path or an includeInactive flag, and the generic one narrows the search
        /// to a Graphic subtype such as Image.
        /// </summary>
        public CCUINode Color(Color color)
        {
            go.Execute<Graphic>(c => c.color = color);
            return this;
        }
        
        public CCUINode Color(Color color, string childPath)
        {
            go.Execute<Graphic>(childPath, c => c.color = color);
            return this;
        }
        
        public CCUINode Color(Color color, bool includeInactive)
        {
            go.Execute<Graphic>(includeInactive, c => c.color = color);
            return this;
        }

        public CCUINode Color<T>(Color color, bool includeInactive) where T : Graphic
        {
            go.Execute<T>(includeInactive, c => c.color = color);
            return this;
        }

        /// <summary>
        /// Calls SetActive only when the state differs, so repeating the same value does nothing.
        /// </summary>
        public CCUINode SetActive(bool active)
        {
            if (go.activeSelf != active)
            {
                go.SetActive(active);
            }

            return this;
        }

        /// <summary>
        /// childPath is resolved with Transform.Find relative to this node, and a missing child is
        /// skipped without error.
        /// </summary>
        public CCUINode SetActive(bool active, string childPath)
        {
            var child = rt.Find(childPath);
            if (null != child && child.gameObject.activeSelf != active)
            {
                child.gameObject.SetActive(active);
            }

            return this;
        }

        /// <summary>
        /// Always adds a new component, even if one of type T already exists; GetOrAddComponent
        /// reuses an existing one instead.
        /// </summary>
        public CCUINode AddComponent<T>(out T component) where T : Component
        {
            component = go.AddComponent<T>();
            return this;
        }

        public CCUINode AddComponent<T>() where T : Component
        {
            AddComponent<T>(out _);
            return this;
        }

        public CCUINode GetComponent<T>(out T component) where T : Component
        {
            component = go.GetComponent<T>();
            return this;
        }

        /// <summary>
        /// component stays null when the child is missing or has no T, so callers must check it.
        /// </summary>
        public CCUINode GetChildComponent<T>(out T component, string childPath) where T : Component
        {

            component = null;
            var child = go.transform.Find(childPath);
            if (null != child)
            {
                child.TryGetComponent<T>(out component);
            }

            return this;
        }

        /// <summary>
        /// Unlike the out overload, this returns the component itself and ends the chain. The
        /// LayoutElement setters below use it, so they all share one LayoutElement.
        /// </summary>
        public T GetOrAddComponent<T>() where T : Component
        {
            if (go.TryGetComponent<T>(out var component))
            {
                return component;
            }

            return go.AddComponent<T>();
        }

        public CCUINode GetOrAddComponent<T>(out T component) where T : Component
        {
            if (!go.TryGetComponent<T>(out component))
            {
                component = go.AddComponent<T>();
            }

            return this;
        }

        /// <summary>
        /// GameObject.Destroy defers removal until after the current frame's update, so
        /// GetComponent still finds the component until then.
        /// </summary>
        public CCUINode RemoveComponent<T>() where T : Component
        {
            if (go.TryGetComponent<T>(out var component))
            {
                GameObject.Destroy(component);
            }

            return this;
        }

        /// <summary>
        /// Null or empty names are ignored and the current name is kept.
        /// </summary>
        public CCUINode Rename(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                go.name = name;
            }

            return this;
        }

        public CCUINode RenameChild(string newName, string childPath)
        {
            var child = rt.Find(childPath);
            if (null != child)
            {
                child.name = newName;
            }

            return this;
        }

        /// <summary>
        /// num must be at least 1. The node itself fills slot 0 and each further slot gets a fresh
        /// Dump clone, so num 3 gives this node plus two copies. With 0, the write to slot 0
        /// throws.
        /// </summary>
        public CCUINode Populate(int num, out CCUINode[] result)
        {
            if (1 == num)
            {
                result = new CCUINode[] {this};
            }
            else
            {
                result = new CCUINode[num];
                result[0] = this;
                for (var i = 1; i < num; i++)
                {
                    result[i] = Dump();
                }
            }

            return this;
        }

        /// <summary>
        /// Builds the same array as the out overload but returns it, ending the chain.
        /// </summary>
        public CCUINode[] Populate(int num)
        {
            CCUINode[] result = null;
            if (1 == num)
            {
                result = new CCUINode[] {this};
            }
            else
            {
                result = new CCUINode[num];
                result[0] = this;
                for (var i = 1; i < num; i++)
                {
                    result[i] = Dump();
                }
            }

            return result;
        }
        
        /// <summary>
        /// Walks this node and every descendant, inactive ones included, replacing each occurrence
        /// of mark in their names. For example, mark "{i}" with value "2" turns "Row{i}" into
        /// "Row2". A name is written only when it changes. mark must be non-empty, since
        /// string.Replace throws on an empty old value.
        /// </summary>
        public CCUINode ReplaceName(string mark, string value)
        {
            var transforms = new List<Transform>();
            rt.GetComponentsInChildren<Transform>(true, transforms);
            foreach (var transform in transforms)
            {
                var oldName = transform.gameObject.name;
                var newName = oldName.Replace(mark, value);
                if (!string.Equals(oldName, newName, StringComparison.Ordinal))
                {
                    transform.gameObject.name = newName;
                }
            }

            return this;
        }
        
        /// <summary>
        /// Replacements chain in the dictionary's enumeration order, so each pair sees the output
        /// of the earlier ones: applying "A"→"B" then "B"→"C" turns "A" into "C".
        /// </summary>
        public CCUINode ReplaceName(Dictionary<string, string> replaces)
        {
            var transforms = new List<Transform>();
            rt.GetComponentsInChildren<Transform>(true, transforms);
            foreach (var transform in transforms)
            {
                var oldName = transform.gameObject.name;
                var newName = oldName;
                foreach (var kvPair in replaces)
                {
                    newName = newName.Replace(kvPair.Key, kvPair.Value);
                }

                if (!string.Equals(oldName, newName, StringComparison.Ordinal))
                {
                    transform.gameObject.name = newName;
                }
            }

            return this;
        }

        /// <summary>
        /// Instantiate with no parent puts the clone at the scene root and appends "(Clone)" to its
        /// name. Rename restores the source name so lookups by name still match. The clone needs
        /// Reparent or AddChild to join a hierarchy.
        /// </summary>
        public CCUINode Dump()
        {
            var dump = new CCUINode(UnityEngine.Object.Instantiate(go));
            return dump.Rename(go.name);
        }

        /// <summary>
        /// worldPositionStays defaults to false, so the node keeps its local layout values instead
        /// of being adjusted to hold its world position.
        /// </summary>
        public CCUINode Reparent(CCUINode parent, bool worldPositionStays = false)
        {
            rt.SetParent(parent.rt, worldPositionStays);
            return this;
        }

        public CCUINode Reparent(Transform parent, bool worldPositionStays = false)
        {
            rt.SetParent(parent, worldPositionStays);
            return this;
        }

        /// <summary>
        /// Unlike Reparent, this uses SetParent's default worldPositionStays of true, so each child
        /// keeps its world position and its local values are recalculated.
        /// </summary>
        public CCUINode AddChild(params CCUINode[] children)
        {
            foreach (var child in children)
            {
                child.rt.SetParent(rt);
            }
            return this;
        }

        /// <summary>
        /// Sets the anchors before the pivot, through the SetAnchor and SetPivot extensions.
        /// </summary>
        public CCUINode AnchorPivot(UnityEngineExtensions.AnchorPresets anchor, UnityEngineExtensions.PivotPresets pivot)
        {
            return this.Anchor(anchor).Pivot(pivot);
        }
        
        public CCUINode Pivot(UnityEngineExtensions.PivotPresets pivot)
        {
            this.rt.SetPivot(pivot);
            return this;
        }
        
        public CCUINode Anchor(UnityEngineExtensions.AnchorPresets anchor)
        {
            this.rt.SetAnchor(anchor);
            return this;
        }

        public CCUINode Scale(float scale)
        {
            return this;
        }

        /// <summary>
        /// Applies sizeDelta before anchoredPosition.
        /// </summary>
        public CCUINode PosAndSize(Vector2 anchoredPosition, Vector2 sizeDelta)
        {
            return this.SizeDelta(sizeDelta).AnchoredPosition(anchoredPosition);
        }
        
        public CCUINode AnchoredPosition(Vector2 pos)
        {
            rt.anchoredPosition = pos;
            return this;
        }
        
        public CCUINode AnchoredPosition(float x, float y)
        {
            return AnchoredPosition(new Vector2(x, y));
        }
        
        public CCUINode SizeDelta(float w, float h)
        {
            return SizeDelta(new Vector2(w, h));
        }

        /// <summary>
        /// offsetMin is the lower-left corner's offset from its anchors and offsetMax the
        /// upper-right one's, so with stretched anchors these set the margins.
        /// </summary>
        public CCUINode OffsetMin(Vector2 size)
        {
            rt.offsetMin = size;
            return this;
        }

        public CCUINode OffsetMax(Vector2 size)
        {
            rt.offsetMax = size;
            return this;
        }

        public CCUINode SizeDelta(Vector2 size)
        {
            rt.sizeDelta = size;
            return this;
        }

        /// <summary>
        /// Reuses an existing ContentSizeFitter or adds one, then overwrites both fit modes.
        /// AspectRatioFitter below follows the same get-or-add pattern.
        /// </summary>
        public CCUINode ContentSizeFitter(ContentSizeFitter.FitMode horizontalFit, ContentSizeFitter.FitMode verticalFit)
        {
            var sizeFitter = go.GetComponent<ContentSizeFitter>();
            if (null == sizeFitter)
            {
                sizeFitter = go.AddComponent<ContentSizeFitter>();
            }

            sizeFitter.horizontalFit = horizontalFit;
            sizeFitter.verticalFit = verticalFit;
            return this;
        }

        public CCUINode AspectRatioFitter(AspectRatioFitter.AspectMode aspectMode, float aspectRatio)
        {
            var sizeFitter = go.GetComponent<AspectRatioFitter>();
            if (null == sizeFitter)
            {
                sizeFitter = go.AddComponent<AspectRatioFitter>();
            }

            sizeFitter.aspectMode = aspectMode;
            sizeFitter.aspectRatio = aspectRatio;
            return this;
        }

        /// <summary>
        /// HorizontalOrVerticalLayoutGroup is the base of both HorizontalLayoutGroup and
        /// VerticalLayoutGroup, so these Child* setters reach either kind but not a
        /// GridLayoutGroup.
        /// </summary>
        public CCUINode ChildControl(bool controlWidth, bool controlHeight)
        {
            this.ChildControlWidth(controlWidth);
            this.ChildControlHeight(controlHeight);
            return this;
        }

        public CCUINode ChildControl(bool controlAll)
        {
            this.ChildControlWidth(controlAll);
            this.ChildControlHeight(controlAll);
            return this;
        }

        public CCUINode ChildControlWidth(bool value)
        {
            go.Execute<HorizontalOrVerticalLayoutGroup>(layout => layout
                .childControlWidth = value);
            return this;
        }

        public CCUINode ChildControlHeight(bool value)
        {
            go.Execute<HorizontalOrVerticalLayoutGroup>(layout => layout
                .childControlHeight = value);
            return this;
        }

        public CCUINode ChildForceExpand(bool expandWidth, bool expandHeight)
        {
            this.ChildForceExpandWidth(expandWidth);
            this.ChildForceExpandHeight(expandHeight);
            return this;
        }

        public CCUINode ChildForceExpand(bool expandAll)
        {
            this.ChildForceExpandWidth(expandAll);
            this.ChildForceExpandHeight(expandAll);
            return this;
        }

        public CCUINode ChildForceExpandWidth(bool value)
        {
            go.Execute<HorizontalOrVerticalLayoutGroup>(layout => layout
                .childForceExpandWidth = value);
            return this;
        }

        public CCUINode ChildForceExpandHeight(bool value)
        {
            go.Execute<HorizontalOrVerticalLayoutGroup>(layout => layout
                .childForceExpandHeight = value);
            return this;
        }

        public CCUINode ChildScale(bool scaleAll)
        {
            this.ChildScaleWidth(scaleAll);
            this.ChildScaleHeight(scaleAll);
            return this;
        }

        public CCUINode ChildScale(bool scaleWidth, bool scaleHeight)
        {
            this.ChildScaleWidth(scaleWidth);
            this.ChildScaleHeight(scaleHeight);
            return this;
        }

        public CCUINode ChildScaleWidth(bool value)
        {
            go.Execute<HorizontalOrVerticalLayoutGroup>(layout => layout
                .childScaleWidth = value);
            return this;
        }

        public CCUINode ChildScaleHeight(bool value)
        {
            go.Execute<HorizontalOrVerticalLayoutGroup>(layout => layout
                .childScaleHeight = value);
            return this;
        }

        public CCUINode ChildAlignment(TextAnchor alignment)
        {
            go.Execute<HorizontalOrVerticalLayoutGroup>(layout => layout
                .childAlignment = alignment);
            return this;
        }
        
        public CCUINode Spacing(float spacing)
        {
            go.Execute<HorizontalOrVerticalLayoutGroup>(layout => layout.spacing = spacing);
            return this;
        }

        /// <summary>
        /// The float is cast to int, truncating toward zero, and used for all four sides: 4.7 gives
        /// 4 on left, right, top and bottom.
        /// </summary>
        public CCUINode Padding(float padding)
        {
            go.Execute<HorizontalOrVerticalLayoutGroup>(layout => layout
                .padding = new RectOffset((int) padding, (int) padding, (int) padding, (int) padding));
            return this;
        }

        public CCUINode Padding(RectOffset padding)
        {
            go.Execute<HorizontalOrVerticalLayoutGroup>(layout => layout
                .padding = padding);
            return this;
        }

        /// <summary>
        /// The grid setters target only GridLayoutGroup, and GridSpacing(float) uses the same value
        /// for x and y.
        /// </summary>
        public CCUINode GridCellSize(Vector2 size)
        {
            go.Execute<GridLayoutGroup>(layout => layout.cellSize = size);
            return this;
        }

        public CCUINode GridSpacing(float x, float y)
        {
            return this.GridSpacing(new Vector2(x, y));
        }

        public CCUINode GridSpacing(Vector2 spacing)
        {
            go.Execute<GridLayoutGroup>(layout => layout.spacing = spacing);
            return this;
        }

        public CCUINode GridSpacing(float spacing)
        {
            return this.GridSpacing(spacing, spacing);
        }

        /// <summary>
        /// Every LayoutElement setter goes through GetOrAddComponent, so they all write to one
        /// LayoutElement. The default of 1 gives the node a share of the parent's leftover width.
        /// </summary>
        public CCUINode FlexibleWidth(float w = 1)
        {
            this.GetOrAddComponent<LayoutElement>().flexibleWidth = w;
            return this;
        }
        
        public CCUINode FlexibleHeight(float h = 1)
        {
            this.GetOrAddComponent<LayoutElement>().flexibleHeight = h;
            return this;
        }
        
        /// <summary>
        /// Sets the preferred width, then the height; the Vector2 and single-value overloads feed
        /// into this one.
        /// </summary>
        public CCUINode PreferredSize(float w, float h)
        {
            this.PreferredWidth(w).PreferredHeight(h);
            return this;
        }

        public CCUINode PreferredSize(Vector2 size)
        {
            this.PreferredSize(size.x, size.y);
            return this;
        }

        public CCUINode PreferredSize(float wh)
        {
            this.PreferredSize(wh, wh);
            return this;
        }

        public CCUINode PreferredWidth(float w)
        {
            this.GetOrAddComponent<LayoutElement>().preferredWidth = w;
            return this;
        }

        public CCUINode PreferredHeight(float h)
        {
            this.GetOrAddComponent<LayoutElement>().preferredHeight = h;
            return this;
        }

        public CCUINode MinSize(float wh)
        {
            this.MinWidth(wh).MinHeight(wh);
            return this;
        }

        public CCUINode MinSize(Vector2 size)
        {
            this.MinWidth(size.x).MinHeight(size.y);
            return this;
        }

        public CCUINode MinWidth(float w)
        {
            this.GetOrAddComponent<LayoutElement>().minWidth = w;
            return this;
        }
        
        public CCUINode MinHeight(float h) 
        {
            this.GetOrAddComponent<LayoutElement>().minHeight = h;
            return this;
        }
        
        /// <summary>
        /// With ignore true, the parent layout group skips this node and its own RectTransform
        /// values place it.
        /// </summary>
        public CCUINode IgnoreLayout(bool ignore = true)
        {
            this.GetOrAddComponent<LayoutElement>().ignoreLayout = ignore;
            return this;
        }

        public CCUINode BackgroundImage()
        {
            return BackgroundImage(UnityEngine.Color.white);
        }

        /// <summary>
        /// Adds an Image only if none exists, then sets its color; the parameterless overload uses
        /// white.
        /// </summary>
        public CCUINode BackgroundImage(Color color)
        {
            var image = go.GetComponent<Image>();
            if (null == image)
            {
                image = go.AddComponent<Image>();
            }

            image.color = color;
            return this;
        }
        
        /// <summary>
        /// Does nothing when this object has no Button; children are not searched.
        /// </summary>
        public CCUINode OnButtonClick(UnityEngine.Events.UnityAction cb)
        {
            var button = go.GetComponent<Button>();
            if (null != button)
            {
                button.onClick.AddListener(cb);
            }

            return this;
        }
        
        /// <summary>
        /// Prefers a CCUIViewBase on the object, which includes subclasses such as
        /// CCColorViewController, and returns right after using it. Otherwise it writes to a
        /// CCValueCtrl, or logs an error naming the object when there is none.
        /// </summary>
        public CCUINode SetValue<T>(T newValue) 
        {
            var uiView = go.GetComponent<CCUIViewBase>();
            if (null != uiView)
            {
                uiView.SetValue(newValue);
                return this;
            }

            var valueCtrl = go.GetComponent<CCValueCtrl>();
            if (null != valueCtrl)
            {
                valueCtrl.Set(newValue);
            }
            else
            {
                Debug.LogError($"Missing CCValueCtrl Component ! {go.name}");
            }

            return this;
        }

        /// <summary>
        /// Uses the same lookup order as SetValue but registers cb for value changes.
        /// </summary>
        public CCUINode OnValueChange<T>(OnValueChange<T> cb)
        {
            var uiView = go.GetComponent<CCUIViewBase>();
            if (null != uiView)
            {
                uiView.AddValueChangeListener(cb);
                return this;
            }

            var valueCtrl = go.GetComponent<CCValueCtrl>();
            if (null != valueCtrl)
            {
                valueCtrl.AddValueChangeListener(cb);
            }
            else
            {
                Debug.LogError($"Missing CCValueCtrl Component ! {go.name}");
            }
            
            return this;
        }

        /// <summary>
        /// Uses the same lookup order, but a missing CCValueCtrl is skipped without logging.
        /// </summary>
        public CCUINode OnValueSubmit<T>(OnValueChange<T> cb)
        {
            var uiView = go.GetComponent<CCUIViewBase>();
            if (null != uiView)
            {
                uiView.AddSubmitListener(cb);
                return this;
            }
            
            var valueCtrl = go.GetComponent<CCValueCtrl>();
            if (null != valueCtrl)
            {
                valueCtrl.AddValueSubmitListener(cb);
            }

            return this;
        }

        public CCUINode SliderRange(float minValue, float maxValue)
        {
            return this;
        }
        
        public CCUINode Vector3Ranges(float[] ranges)
        {
            return this;
        }

        /// <summary>
        /// The Text setters share one pattern: no extra argument, a child path, or an
        /// includeInactive flag is passed to the Execute extension for Text components.
        /// </summary>
        public CCUINode FontSize(int fontSize)
        {
            go.Execute<Text>(tc =>  tc.fontSize = fontSize);
            return this;
        }
        
        public CCUINode FontSize(int fontSize, string childPath)
        {
            go.Execute<Text>(childPath, tc => tc.fontSize = fontSize);
            return this;
        }
        
        public CCUINode FontSize(int fontSize, bool includeInactive)
        {
            go.Execute<Text>(includeInactive, tc => tc.fontSize = fontSize);
            return this;
        }
        
        /// <summary>
        /// Requires an InputField on this object and throws otherwise. It sets the size on the
        /// input's text component and, when the placeholder carries a Text, on that too.
        /// </summary>
        public CCUINode InputFieldFontSize(int fontSize)
        {
            if (go.TryGetComponent<InputField>(out var inputField))
            {
                inputField.textComponent.fontSize = fontSize;
                if (inputField.placeholder.TryGetComponent<Text>(out var placeholderText))
                {
                    placeholderText.fontSize = fontSize;
                }
            }
            else
            {
                throw new Exception("Target is not an InputField");
            }

            return this;
        }
        
        /// <summary>
        /// Unlike InputFieldFontSize, a missing InputField is ignored.
        /// </summary>
        public CCUINode InputFieldLineType(InputField.LineType lineType)
        {
            if (go.TryGetComponent<InputField>(out var inputField))
            {
                inputField.lineType = lineType;
            }

            return this;
        }
        
        public CCUINode FontStyle(FontStyle style)
        {
            go.Execute<Text>(tc =>  tc.fontStyle = style);
            return this;
        }
        
        public CCUINode FontStyle(FontStyle style, string childPath)
        {
            go.Execute<Text>(childPath, tc => tc.fontStyle = style);
            return this;
        }
        
        public CCUINode FontStyle(FontStyle style, bool includeInactive)
        {
            go.Execute<Text>(includeInactive, tc => tc.fontStyle = style);
            return this;
        }

        /// <summary>
        /// A null preset leaves the text untouched; the styling itself is done by
        /// CCTransform.SetTextSkin.
        /// </summary>
        public CCUINode TextSkin(CCTextPresets preset)
        {
            if (null != preset)
            {
                go.Execute<Text>(tc => CCTransform.SetTextSkin(tc, preset));
            }

            return this;
        }
        
        public CCUINode TextSkin(CCTextPresets preset, bool includeInactive)
        {
            if (null != preset)
            {
                go.Execute<Text>(includeInactive, tc => CCTransform.SetTextSkin(tc, preset));
            }

            return this;
        }
        
        public CCUINode TextAlign(TextAnchor anchor)
        {
            go.Execute<Text>(tc =>  tc.alignment = anchor);
            return this;
        }
        
        public CCUINode TextAlign(TextAnchor anchor, string childPath)
        {
            go.Execute<Text>(childPath, tc => tc.alignment = anchor);
            return this;
        }
        
        public CCUINode TextAlign(TextAnchor anchor, bool includeInactive)
        {
            go.Execute<Text>(includeInactive, tc => tc.alignment = anchor);
            return this;
        }

        /// <summary>
        /// Uses ExecuteMany instead of Execute. The default anchor is TextAnchor's zero value,
        /// UpperLeft.
        /// </summary>
        public CCUINode TextAlignAll(TextAnchor anchor = default, bool includeInactive = false)
        {
            go.ExecuteMany<Text>(includeInactive, tc => tc.alignment = anchor);
            return this;
        }

        public CCUINode Text(string text)
        {
            go.Execute<Text>(tc =>  tc.text = text);
            return this;
        }
        
        public CCUINode Text(string text, string childPath)
        {
            go.Execute<Text>(childPath, tc => tc.text = text);
            return this;
        }
        
        public CCUINode Text(string text, bool includeInactive)
        {
            go.Execute<Text>(includeInactive, tc => tc.text = text);
            return this;
        }
    }
}
