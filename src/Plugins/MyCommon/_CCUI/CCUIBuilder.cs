/*
 * Builds Unity uGUI panels from prefabs loaded through Resources under a configurable prefix,
 * wrapping each created RectTransform in a CCUINode for fluent configuration. The primitive
 * factories (Button, Text, Slider, InputField and the rest) instantiate a prefab, parent it under
 * rootParent and usually attach a value-control component. The layout factories create an empty
 * container, optionally add a layout group, and reparent the given nodes into it in argument
 * order. The composite views nest primitives inside layouts, capture components through out
 * parameters during the chain, and only after the chain finishes connect the view controller,
 * value controller and copy targets. All factories share the size, text-skin and color presets,
 * padding, spacing, rootParent and the resource prefix, so the prefix and rootParent should be set
 * before building.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DORLABEX.UnityExtensions;
using DORLABEX.Cheating.UI;

namespace DORLABEX.Cheating {
	
	/// <summary>
	/// Inspector-configured factory component; its serialized preset fields come from whichever
	/// prefab instance the static creators load.
	/// </summary>
	public class CCUIBuilder : MonoBehaviour {

		[Header( "文本外观预设" )]
		public CCTextSkins textSkins;
		[Header( "预设尺寸" )]
		public CCSizePresets sizePresets;
		[Serializable] 
		public class CCFontSizePresets {
			[Header( "基础" )]
			public int primary = 24;
			[Header( "次级" )]
			public int secondary = 20;
			[Header( "小号" )]
			public int trivial = 14;
		}
		/// <summary>
		/// Width and height pairs for widgets; primaryTitle.y (32 by default) is the header row
		/// height the composite views reuse, and secondary.y (22) is the height of their sub-rows.
		/// </summary>
		[Serializable] 
		public class CCSizePresets {
			public Vector2 button = new Vector2( 120f, 42f );
			public Vector2 dropdown = new Vector2( 120f, 42f );
			public Vector2 toggle = new Vector2( 42f, 42f );
			public Vector2 titledToggle = new Vector2( 142f, 42f );
			public Vector2 slider = new Vector2( 142f, 42f );
			public Vector2 inputField = new Vector2( 142f, 42f );
			public Vector2 primaryTitle = new Vector2( 140f, 32f );
			public Vector2 submitButton = new Vector2( 80f, 32f );
			public Vector2 secondary = new Vector2( 100f, 22f );
		}
		/// <summary>
		/// Of these colors, only background is read by this class, as each composite view's
		/// backdrop.
		/// </summary>
		[Serializable] 
		public class CCColorPresets {
			[Header( "基础" )]
			public Color primary = Color.black;
			[Header( "次级" )]
			public Color secondary = Color.gray;
			[Header( "不明显" )]
			public Color trivial = Color.gray;
			[Header( "背景色" )]
			public Color background = Color.white;
		}
		/// <summary>
		/// The primary tier styles titles and button captions, secondary styles sub-labels and sets
		/// input font size, and trivial styles status lines.
		/// </summary>
		[Serializable] 
		public class CCTextSkins {
			[Header( "首要" )]
			public CCTextPresets primary;
			[Header( "次要" )]
			public CCTextPresets secondary;
			[Header( "不明显" )]
			public CCTextPresets trivial;
		}
		/// <summary>
		/// A group of text properties that is applied as one unit through CCUINode.TextSkin.
		/// </summary>
		[Serializable]
		public class CCTextPresets {
			public FontStyle style;
			public Font font;
			public int fontSize = 24;
			public Color color = Color.black;
			public float lineSpacing = 1f;
		}
		public CCColorPresets colorPresets;
		
		/// <summary>
		/// Padding applied inside every composite view's outer vertical layout.
		/// </summary>
		public float basePadding = 6f;
		/// <summary>
		/// Spacing between children of composite views and most of their header rows.
		/// </summary>
		public float baseSpacing = 6f;
		/// <summary>
		/// When false, layout containers get no layout group, so the children are reparented
		/// without any automatic arrangement.
		/// </summary>
		public bool enableLayoutGroups = true;
		/// <summary>
		/// Every factory parents its new object here first, and the layout helpers then move it
		/// into a container; when this is null, Unity places the object at the scene root.
		/// </summary>
		public Transform rootParent;
		/// <summary>
		/// Concatenated directly with prefab names, so it must end with a slash, for example
		/// "CCUIPrefabs/Basic/" + "Button".
		/// </summary>
		protected string _resourcesPrefix = "CCUIPrefabs/Basic/";
		
		/// <summary>
		/// Instantiates the builder prefab at the fixed Basic path so that the inspector presets
		/// carry over; unlike CreateFromResourcesPresets there is no null check, so a missing
		/// prefab makes Instantiate throw.
		/// </summary>
		public static CCUIBuilder CreateDefault() {
			var env = Instantiate( Resources.Load<CCUIBuilder>( "CCUIPrefabs/Basic/CCUIBuilder" ) );
			env.gameObject.name = "[DefaultCCUIBuilder]";
			CCUIBuilder builder = env.GetComponent<CCUIBuilder>();
			builder._resourcesPrefix = "CCUIPrefabs/Basic/";
			return builder;
		}
		/// <summary>
		/// Loads "&lt;resPrefix&gt;CCUIBuilder" and makes every later prefab load use the same
		/// prefix; with prefix "Foo/" the factories load "Foo/Button", "Foo/Text" and so on.
		/// Returns null when the builder prefab is missing.
		/// </summary>
		public static CCUIBuilder CreateFromResourcesPresets( string resPrefix ) {
			var builderPrefab = Resources.Load<CCUIBuilder>( resPrefix + "CCUIBuilder" );
			if ( null != builderPrefab ) {
				var env = Instantiate( builderPrefab );
				env.gameObject.name = "[DefaultCCUIBuilder]";
				CCUIBuilder builder = env.GetComponent<CCUIBuilder>();
				builder._resourcesPrefix = resPrefix;
				return builder;
			}
			return null;
		}
		
		/// <summary>
		/// Instantiates the CCUIEnv prefab and uses the first Canvas in its hierarchy as
		/// rootParent; if the prefab has no Canvas, uiRoot is null and the next line throws.
		/// </summary>
		public void CreateDefaultUIEnv() {
			var uiRoot = Instantiate( Resources.Load<GameObject>( _resourcesPrefix + "CCUIEnv" ) ).GetComponentInChildren<Canvas>();
			this.rootParent = uiRoot.GetComponent<RectTransform>();
		}

		/// <summary>
		/// Builds one sample of each widget and view, then moves each one under the builder's own
		/// transform instead of rootParent, so DestroySelf also removes them.
		/// </summary>
		public void ShowDemos() {
			Button("Button test").Reparent(transform);
			Text("Text test").Reparent(transform);
			MultlineText("MultlineText test").Reparent(transform);
			Toggle("Toggle test").Reparent(transform);
			Slider("Slider test").Reparent(transform);
			Dropdown<string>("Dropdown tst", new string[]{"a", "b"}).Reparent(transform);
			TextView("TextView test").Reparent(transform);
			MultlineTextView("MultlineTextView").Reparent(transform);
			StepperView("Stepper").Reparent(transform);
			SliderView("SliderView test").Reparent(transform);
			DropdownView("DropdownView Test", new []{"A", "B"}).Reparent(transform);
			ToggleView("ToggleView test").Reparent(transform);
			ColorView("ColorView test").Reparent(transform);
			Vector3View("Vector3View test").Reparent(transform);
			Container("bank").PreferredHeight(100f).Reparent(transform);
		}

		/// <summary>
		/// Objects parented under this builder go with it, while widgets still under a separate
		/// rootParent hierarchy remain; Unity carries out the destruction at the end of the frame.
		/// </summary>
		public void DestroySelf() {
			Destroy(gameObject);
		}

		
		/// <summary>
		/// An empty container whose preferred size reserves w by h inside a layout group.
		/// </summary>
		public CCUINode Space( float w, float h, string name = null ) {
			return Container( name ?? "Space" ).PreferredSize( w, h );
		}
		
		/// <summary>
		/// The layout is a vertical stack of a header row (fixed-width title, stretching multi-line
		/// input, OK button) over a status line. InputField already attached a CCTextValueCtrl, so
		/// GetOrAddComponent returns that one. With MultiLineSubmit, pressing Enter submits rather
		/// than adding a line break.
		/// </summary>
		public CCUINode TextView(string name, string title = null) {
			var view = VerticalLayout(
				HorizontalLayout(
					Text( "=Title", title ).PreferredSize(sizePresets.primaryTitle).TextSkin(textSkins.primary)
						.AddComponent( out CCCopyOnDblclicks dblclick ),
					InputField( "=Input" ).FlexibleWidth(1f).PreferredHeight(sizePresets.primaryTitle.y).InputFieldLineType(UnityEngine.UI.InputField.LineType.MultiLineSubmit)
						.InputFieldFontSize( textSkins.secondary.fontSize )
						.AddComponent(out CCSimpleCopyable valCopyable)
						.GetOrAddComponent(out CCTextValueCtrl valueCtrl),
					Button( "=SubmitButton", "OK" ).PreferredWidth(sizePresets.submitButton.x).MinHeight(sizePresets.primaryTitle.y)
						.TextSkin( textSkins.primary, false )
						.AddComponent<CCSubmitButton>()
				).Rename("Header").Spacing(baseSpacing).ChildForceExpand(false),
				Text( "=Status", "双击标题复制值" ).TextSkin(textSkins.trivial)
			).Rename(name ?? "TextView")
				.AddComponent( out CCTextViewController viewCtrl )
				.BackgroundImage(colorPresets.background).ChildForceExpandHeight(false)
				.Spacing(baseSpacing).Padding(basePadding);

			// These links cross sibling subtrees, so they can only be made once the whole chain
			// has run and every out variable is assigned.
			viewCtrl.valueCtrl = valueCtrl;
			dblclick.copyTarget = valCopyable;
			return view;
		}
		/// <summary>
		/// Unlike TextView, the title stretches across the header and the input takes its own row,
		/// 32 × 2.6 = 83.2 units high with default presets. MultiLineNewline lets Enter insert line
		/// breaks.
		/// </summary>
		public CCUINode MultlineTextView(string name, string title = null) {
			var view = VerticalLayout(
				HorizontalLayout(
					Text( "=Title", title ).FlexibleWidth(1f).PreferredHeight(sizePresets.primaryTitle.y).TextSkin(textSkins.primary)
						.AddComponent( out CCCopyOnDblclicks dblclick ),
					Button( "=SubmitButton", "OK" ).PreferredWidth(sizePresets.submitButton.x).PreferredHeight(sizePresets.primaryTitle.y).TextSkin( textSkins.primary, false )
						.AddComponent<CCSubmitButton>()
				).Rename("Header").Spacing(baseSpacing).ChildForceExpand(false),
				InputField( "=Input" ).PreferredHeight(sizePresets.primaryTitle.y * 2.6f).TextAlignAll().InputFieldLineType(UnityEngine.UI.InputField.LineType.MultiLineNewline )
					.InputFieldFontSize(textSkins.secondary.fontSize)
					.AddComponent(out CCSimpleCopyable valCopyable)
					.GetOrAddComponent(out CCTextValueCtrl valueCtrl),
				Text( "=Status", "双击标题复制值" ).TextSkin(textSkins.trivial)
			).Rename(name ?? "MultlineTextView")
				.AddComponent( out CCMultlineTextViewController viewCtrl )
				.BackgroundImage(colorPresets.background).ChildForceExpandHeight(false)
				.Padding(basePadding).Spacing(baseSpacing);

			viewCtrl.valueCtrl = valueCtrl;
			dblclick.copyTarget = valCopyable;
			return view;
		}

		/// <summary>
		/// The header holds the title, a stretching slider, a "?" button and OK, and a Range row
		/// below holds Min and Max inputs. The range inputs have their CCTextValueCtrl removed, so
		/// they act as plain fields rather than value controls. The "?" button gets no component
		/// here.
		/// </summary>
		public CCUINode SliderView(string name, string title = null) {
			var view = VerticalLayout(
				HorizontalLayout(
					Text( "=Title", title ).PreferredSize(sizePresets.primaryTitle).TextSkin(textSkins.primary)
						.AddComponent( out CCCopyOnDblclicks dblclick ),
					Slider("=SliderInput").GetComponent<Slider>(out var slider).GetOrAddComponent( out CCSliderRangeBind sliderRange )
						.FlexibleWidth(1f).PreferredHeight(sizePresets.primaryTitle.y)
						.AddComponent(out CCSimpleCopyable valCopyable)
						.GetOrAddComponent(out CCSliderValueCtrl valueCtrl),
					Button( "=ShowRangeButton", "?" ).PreferredSize(sizePresets.submitButton)
						.TextSkin( textSkins.primary, false ),
					Button( "=SubmitButton", "OK" ).PreferredSize(sizePresets.submitButton)
						.TextSkin( textSkins.primary, false )
						.AddComponent<CCSubmitButton>()
				).Rename("Header").Spacing(baseSpacing).ChildForceExpand(false),
				HorizontalLayout(
					Text( "Min", null ).PreferredHeight(sizePresets.secondary.y).TextSkin( textSkins.secondary ),
					InputField("=ValueMin").GetComponent<InputField>( out var valueMinInput )
						.RemoveComponent<CCTextValueCtrl>().PreferredHeight(sizePresets.secondary.y).FlexibleWidth(1f),
					Text( "Max", null ).PreferredHeight(sizePresets.secondary.y).TextSkin( textSkins.secondary ),
					InputField("=ValueMax").GetComponent<InputField>( out var valueMaxInput )
						.RemoveComponent<CCTextValueCtrl>().PreferredHeight(sizePresets.secondary.y).FlexibleWidth(1f)
				).Rename("Range").Spacing(baseSpacing).ChildForceExpand(false),
				Text( "=Status", null ).TextSkin(textSkins.trivial)
			).Rename(name ?? "SliderView").ChildForceExpand(false)
				.Spacing(baseSpacing).Padding(basePadding)
				.GetOrAddComponent<CCSliderViewController>( out var viewCtrl )
				.BackgroundImage(colorPresets.background);

			// CCSliderRangeBind ties the slider to the Min and Max fields captured from the Range
			// row.
			viewCtrl.valueCtrl = valueCtrl;
			dblclick.copyTarget = valCopyable;
			sliderRange.slider = slider;
			sliderRange.minValueInput = valueMinInput;
			sliderRange.maxValueInput = valueMaxInput;
			return view;
		}

		/// <summary>
		/// The header row gets no Spacing or ChildForceExpand call, so it keeps the
		/// HorizontalLayoutGroup defaults, unlike the other views.
		/// </summary>
		public CCUINode DropdownView(string name, string[] options, string title = null) {
			var view = VerticalLayout(
				HorizontalLayout(
					Text( "=Title", title ).PreferredSize(sizePresets.primaryTitle).TextSkin(textSkins.primary)
						.AddComponent( out CCCopyOnDblclicks dblclick ),
					Dropdown( "=DropdownInput", options ).FlexibleWidth( 1f ).PreferredHeight( sizePresets.primaryTitle.y )
						.AddComponent( out CCSimpleCopyable valCopyable )
						.GetOrAddComponent( out CCDropdownValueCtrl dropdownCtrl )
						.GetComponent<Dropdown>( out var dropDown )
				).Rename("Header"),
				Text( "=Status" ).TextSkin( textSkins.trivial )
			).Rename(name ?? "DropdownView")
				.AddComponent( out CCDropdownViewController viewCtrl )
				.BackgroundImage(colorPresets.background).ChildForceExpandHeight(false)
				.Spacing(baseSpacing).Padding(basePadding);

			// itemText's parent is the dropdown's template item; its height becomes half the title
			// height, 32 × 0.5 = 16 by default. If that parent is not a RectTransform, the cast
			// gives null and the next line throws.
			var dropdownRT = dropDown.itemText.transform.parent as RectTransform;
			var dropdownRTSize = dropdownRT.sizeDelta;
			dropdownRTSize.y = sizePresets.primaryTitle.y * 0.5f;
			dropdownRT.sizeDelta = dropdownRTSize;
			// Sizes both the list items and the closed caption from the primary skin so that they
			// match the title.
			dropDown.itemText.fontSize = textSkins.primary.fontSize;
			dropDown.captionText.fontSize = textSkins.primary.fontSize;
			
			dblclick.copyTarget = valCopyable;
			viewCtrl.valueCtrl = dropdownCtrl;
			return view;
		}
		
		/// <summary>
		/// Same structure and post-processing as DropdownView, but the options come from enum T;
		/// EnumDropdown throws before anything is built when T is not an enum.
		/// </summary>
		public CCUINode EnumDropdownView< T >(string name, string title = null) {
			var view = VerticalLayout(
				HorizontalLayout(
					Text( "=Title", title ).PreferredSize(sizePresets.primaryTitle).TextSkin(textSkins.primary)
						.AddComponent( out CCCopyOnDblclicks dblclick ),
					EnumDropdown< T >( "=DropdownInput" ).FlexibleWidth( 1f ).PreferredHeight( sizePresets.primaryTitle.y )
						.AddComponent( out CCSimpleCopyable valCopyable )
						.GetOrAddComponent( out CCDropdownValueCtrl dropdownCtrl )
						.GetComponent<Dropdown>( out var dropDown )
				).Rename("Header"),
				Text( "=Status" ).TextSkin( textSkins.trivial )
			).Rename(name ?? "EnumDropdownView")
				.AddComponent( out CCDropdownViewController viewCtrl )
				.BackgroundImage(colorPresets.background).ChildForceExpandHeight(false)
				.Spacing(baseSpacing).Padding(basePadding);

			var dropdownRT = dropDown.itemText.transform.parent as RectTransform;
			var dropdownRTSize = dropdownRT.sizeDelta;
			dropdownRTSize.y = sizePresets.primaryTitle.y * 0.5f;
			dropdownRT.sizeDelta = dropdownRTSize;
			dropDown.itemText.fontSize = textSkins.primary.fontSize;
			dropDown.captionText.fontSize = textSkins.primary.fontSize;
			viewCtrl.valueCtrl = dropdownCtrl;
			dblclick.copyTarget = valCopyable;
			return view;
		}

		/// <summary>
		/// The title stretches and the toggle is a square the height of the title row (32 by 32 by
		/// default).
		/// </summary>
		public CCUINode ToggleView(string name, string title = null) {
			var view = VerticalLayout(
				HorizontalLayout(
					Text( "=Title", title ).FlexibleWidth(1f).PreferredHeight(sizePresets.primaryTitle.y).TextSkin(textSkins.primary)
						.AddComponent( out CCCopyOnDblclicks dblclick),
					Toggle( "=ToggleInput" ).PreferredSize(sizePresets.primaryTitle.y, sizePresets.primaryTitle.y)
						.AddComponent( out CCSimpleCopyable valCopyable )
						.GetOrAddComponent( out CCToggleValueCtrl valueCtrl )
				).Rename("Header").Spacing(baseSpacing).ChildForceExpand(false),
				Text( "=Status", null ).TextSkin( textSkins.trivial )
			).Rename(name ?? "ToggleView")
				.AddComponent( out CCToggleViewController viewCtrl )
				.BackgroundImage(colorPresets.background)
				.Spacing(baseSpacing).Padding(basePadding);

			viewCtrl.valueCtrl = valueCtrl;
			dblclick.copyTarget = valCopyable;
			return view;
		}

		public CCUINode Vector3View(string name, string title = null) {
				// Builds one template pair (an "{X}" value row with label, slider and value input,
				// plus an "{X}" Min/Max row) and populates three copies. The loop below treats the
				// result as consecutive row and range pairs.
				var rowsAndRanges = CCTransform.Populate( new CCUINode[] {
					HorizontalLayout(
						Text("{X}", null).TextSkin(textSkins.primary).PreferredHeight(sizePresets.secondary.y).TextSkin(textSkins.secondary),
						Slider("={X}Slider")
							.GetOrAddComponent(out CCSliderRangeBind xSliderRange)
							.GetOrAddComponent(out CCSliderValueBind xSliderBind)
							.FlexibleWidth(1f).PreferredHeight(sizePresets.secondary.y)
							.AddComponent<CCSimpleCopyable>(),
						InputField("={X}Value").PreferredWidth(100f).PreferredHeight(sizePresets.secondary.y)
					).Rename("{X}Row").ChildAlignment(TextAnchor.MiddleLeft)
						.ChildForceExpand(false).Spacing(sizePresets.secondary.y * 0.6f),
					HorizontalLayout(
						Text("Min", null).TextSkin(textSkins.secondary).TextAlign(TextAnchor.MiddleCenter).PreferredHeight(sizePresets.secondary.y),
						InputField("={X}MinValue").RemoveComponent<CCTextValueCtrl>().PreferredHeight(sizePresets.secondary.y).FlexibleWidth(0.5f),
						Text("Max", null).TextSkin(textSkins.secondary).TextAlign(TextAnchor.MiddleCenter).PreferredHeight(sizePresets.secondary.y),
						InputField("={X}MaxValue").RemoveComponent<CCTextValueCtrl>().PreferredHeight(sizePresets.secondary.y).FlexibleWidth(0.5f)
					).Rename("{X}Range").ChildForceExpand(false).Spacing(baseSpacing)
				}, 3 );
			string[] axisNames = new[] {"X", "Y", "Z"};
			// Steps two at a time, and i / 2 picks the axis: i = 0 gives X, i = 2 gives Y, i = 4
			// gives Z.
			for ( int i = 0; i < rowsAndRanges.Length; i += 2 ) {
				var axisIndex = i / 2;
				var axisName = axisNames[axisIndex];
				// Replaces the "{X}" placeholder in object names before the lookups below, which
				// search for "=X Slider"-style names built from axisName and would fail on
				// unrenamed objects.
				rowsAndRanges[i].ReplaceName( "{X}", axisName ).Text( axisName, axisName );
				rowsAndRanges[i+1].ReplaceName( "{X}", axisName );
				var sliderName = "=" + axisName + "Slider";
				rowsAndRanges[i].GetChildComponent<Slider>( out var slider, sliderName );
				rowsAndRanges[i].GetChildComponent<CCSliderRangeBind>( out var valRange, sliderName );
				rowsAndRanges[i].GetChildComponent<CCSliderValueBind>( out var valBind, sliderName );
				rowsAndRanges[i].GetChildComponent<InputField>( out var sliderCaptionInput, "=" + axisName + "Value" );
				rowsAndRanges[i+1].GetChildComponent(out InputField minValueInput, "=" + axisName + "MinValue");
				rowsAndRanges[i+1].GetChildComponent(out InputField maxValueInput, "=" + axisName + "MaxValue");
				// Each axis slider gets its own value bind (slider to value input) and range bind
				// (slider to Min and Max inputs).
				valBind.slider = slider;
				valBind.valueInput = sliderCaptionInput;
				valRange.slider = slider;
				valRange.minValueInput = minValueInput;
				valRange.maxValueInput = maxValueInput;
			}
			
			// rowsAndRanges is passed as a CCUINode[], so VerticalLayout flattens it into six
			// children between the header and the status line.
			var view = VerticalLayout(
				HorizontalLayout(
					Text( "=Title", title ).FlexibleWidth(1f).PreferredHeight(sizePresets.primaryTitle.y).TextSkin(textSkins.primary)
						.AddComponent( out CCCopyOnDblclicks dblclick ),
					Button( "=ShowRangeButton", "?" ).PreferredSize(sizePresets.submitButton)
						.TextSkin( textSkins.primary, false ),
					Button( "=SubmitButton", "OK" ).PreferredSize(sizePresets.submitButton)
						.TextSkin( textSkins.primary, false )
						.AddComponent<CCSubmitButton>()
				).Rename("Header").Spacing(baseSpacing).ChildForceExpand(false),
				rowsAndRanges,
				Text( "=Status", "双击复制数值，双击属性标题展开设置界面" ).TextSkin(textSkins.trivial)
			).Rename(name ?? "Vector3View")
				.GetOrAddComponent( out CCVector3ViewController viewCtrl )
				.BackgroundImage(colorPresets.background)
				.Spacing(baseSpacing).Padding(basePadding)
				.AddComponent<CCVector3Copyable>(out var valCopyable)
				.AddComponent( out CCVec3ValueCtrl valueCtrl );
			// These paths rely on the renames in the loop above; changing row or slider names
			// requires updating them. Each slider carries the CCSimpleCopyable and
			// CCSliderValueCtrl that Slider() and the template added.
			valCopyable.xComponent = view.rt.GetChildComponent<CCSimpleCopyable>("XRow/=XSlider");
			valCopyable.yComponent = view.rt.GetChildComponent<CCSimpleCopyable>("YRow/=YSlider");
			valCopyable.zComponent = view.rt.GetChildComponent<CCSimpleCopyable>("ZRow/=ZSlider");
			dblclick.copyTarget = valCopyable;
			valueCtrl.xValCtrl = view.rt.GetChildComponent<CCSliderValueCtrl>("XRow/=XSlider");
			valueCtrl.yValCtrl = view.rt.GetChildComponent<CCSliderValueCtrl>("YRow/=YSlider");
			valueCtrl.zValCtrl = view.rt.GetChildComponent<CCSliderValueCtrl>("ZRow/=ZSlider");
			viewCtrl.valueCtrl = valueCtrl;
			return view;
		}
		
		/// <summary>
		/// The header holds the title (which also carries the color copyable), a preview image that
		/// starts red, and OK. A "{C}" row template populated four times is passed inline while
		/// CCTransform.Out also captures the array into colorVals.
		/// </summary>
		public CCUINode ColorView(string name, string title = null) {
			var view = VerticalLayout(
				HorizontalLayout(
					Text( "=Title", title ).FlexibleWidth(1f).PreferredHeight(sizePresets.primaryTitle.y).TextSkin(textSkins.primary)
						.AddComponent( out CCCopyOnDblclicks dblclick )
						.AddComponent( out CCColorCopyable valCopyable ),
					Image( "=ColorPreview" ).Color( Color.red ).PreferredSize(sizePresets.submitButton),
					Button( "=SubmitButton", "OK" ).PreferredSize(sizePresets.submitButton)
						.TextSkin( textSkins.primary, false )
						.AddComponent<CCSubmitButton>()
				).Rename("Header").Spacing(baseSpacing).ChildForceExpand(false),
				CCTransform.Out( HorizontalLayout(
					Text( "{C}", null ).TextSkin(textSkins.secondary).PreferredHeight(sizePresets.secondary.y),
					Slider("={C}Slider").GetOrAddComponent(out CCSliderValueBind valueBind).FlexibleWidth(1f)
						.PreferredHeight(sizePresets.secondary.y).AddComponent<CCSimpleCopyable>(),
					InputField("={C}Value").PreferredWidth(100f).PreferredHeight(sizePresets.secondary.y)
				).Rename("{C}Values").ChildAlignment(TextAnchor.MiddleLeft).ChildForceExpand(false)
					.Spacing(sizePresets.secondary.y * 0.6f).Populate(4), out var colorVals ),
				Text( "=Status", "双击标题可复制当前值" ).TextSkin(textSkins.trivial)
			).Rename(name ?? "ColorView")
				.BackgroundImage(colorPresets.background)
				.Spacing(baseSpacing).Padding(basePadding);

			// Runs before the renames below, so it looks children up by their "{C}" placeholder
			// names. The chain's out valueBind points at one instance only, so each row's bind is
			// taken from its own slider.
			for ( int i = 0; i < 4; i++ ) {
				colorVals[i].GetChildComponent<Slider>( out var slider, "={C}Slider" );
				colorVals[i].GetChildComponent<InputField>( out var valInput, "={C}Value" );
				var csvb = slider.GetComponent<CCSliderValueBind>();
				csvb.slider = slider;
				csvb.valueInput = valInput;
			}

			// Index order fixes the channel mapping 0 = R, 1 = G, 2 = B, 3 = A, which the
			// "RValues/=RSlider"-style paths below depend on.
			colorVals[0].ReplaceName( "{C}", "R" ).Text( "R", "R" );
			colorVals[1].ReplaceName( "{C}", "G" ).Text( "G", "G" );
			colorVals[2].ReplaceName( "{C}", "B" ).Text( "B", "B" );
			colorVals[3].ReplaceName( "{C}", "A" ).Text( "A", "A" );
			// The controllers are added only after every row is renamed, so that the path lookups
			// that follow resolve.
			view.GetOrAddComponent( out CCColorViewController ctrl ).AddComponent( out CCColorValueCtrl valCtrl );
			ctrl.valueCtrl = valCtrl;
			valCtrl.rValCtrl = view.rt.GetChildComponent<CCSliderValueCtrl>("RValues/=RSlider");
			valCtrl.gValCtrl = view.rt.GetChildComponent<CCSliderValueCtrl>("GValues/=GSlider");
			valCtrl.bValCtrl = view.rt.GetChildComponent<CCSliderValueCtrl>("BValues/=BSlider");
			valCtrl.aValCtrl = view.rt.GetChildComponent<CCSliderValueCtrl>("AValues/=ASlider");
			valCopyable.rComponent = view.rt.GetChildComponent<CCSimpleCopyable>("RValues/=RSlider");
			valCopyable.gComponent = view.rt.GetChildComponent<CCSimpleCopyable>("GValues/=GSlider");
			valCopyable.bComponent = view.rt.GetChildComponent<CCSimpleCopyable>("BValues/=BSlider");
			valCopyable.aComponent = view.rt.GetChildComponent<CCSimpleCopyable>("AValues/=ASlider");
			dblclick.copyTarget = valCopyable;
			return view;
		}

		/// <summary>
		/// The value lives in a deactivated input that serves as both the value control and the
		/// copy source. The "?", "-" and "+" buttons get no behavior here. A Step row and a Min/Max
		/// row follow; unlike SliderView, these range inputs keep their CCTextValueCtrl.
		/// </summary>
		public CCUINode StepperView(string name, string title = null) {
			var view = VerticalLayout(
				HorizontalLayout(
					Text( "=Title", title ).PreferredHeight(sizePresets.primaryTitle.y).FlexibleWidth(1f)
						.TextAlign(TextAnchor.MiddleLeft).TextSkin(textSkins.primary)
						.AddComponent( out CCCopyOnDblclicks dblclick ),
					InputField("=HiddenInput" ).GetOrAddComponent(out CCTextValueCtrl valueCtrl)
						.AddComponent( out CCSimpleCopyable valCopyable ).SetActive(false),
					Button("=BtnShowDelta", "?").PreferredSize(sizePresets.submitButton).TextSkin(textSkins.primary, false),
					Button("=BtnDecrease", "-").PreferredSize(sizePresets.submitButton).TextSkin(textSkins.primary, false),
					Button("=BtnIncrease", "+").PreferredSize(sizePresets.submitButton).TextSkin(textSkins.primary, false)
				).Rename("Header").ChildForceExpand(false).Spacing(baseSpacing),
				HorizontalLayout(
					Text( "Step" ).PreferredHeight(sizePresets.secondary.y).TextSkin(textSkins.secondary),
					InputField("=DeltaValue").PreferredHeight(sizePresets.secondary.y).FlexibleWidth(1f)
				).Rename("DeltaRow").ChildForceExpand(false).Spacing(baseSpacing),
				HorizontalLayout(
					Text( "Min" ).PreferredHeight(sizePresets.secondary.y).TextSkin(textSkins.secondary),
					InputField("=ValueMin").PreferredHeight(sizePresets.secondary.y).FlexibleWidth(1f),
					Text( "Max" ).PreferredHeight(sizePresets.secondary.y).TextSkin(textSkins.secondary),
					InputField("=ValueMax").PreferredHeight(sizePresets.secondary.y).FlexibleWidth(1f)
				).Rename("Range").Spacing(baseSpacing).ChildForceExpand(false),
				Text( "=Status", "Double click title to copy value" ).TextSkin(textSkins.trivial)
			).Rename(name ?? "StepperView")
				.AddComponent( out CCStepperViewController viewCtrl )
				.BackgroundImage(colorPresets.background).ChildForceExpandHeight(false)
				.Spacing(baseSpacing).Padding(basePadding);

			viewCtrl.valueCtrl = valueCtrl;
			dblclick.copyTarget = valCopyable;
			return view;
		}
		
		/// <summary>
		/// Accepts any mix of CCUINode and CCUINode[] and flattens the arrays in place, preserving
		/// order; any other argument, including null (which matches neither type test), throws.
		/// </summary>
		public CCUINode HorizontalLayout( params object[] targets ) { 
			var items = new List<CCUINode>();
			foreach ( var item in targets ) {
				if ( item is CCUINode itemNode ) {
					items.Add( itemNode );
				} else if ( item is CCUINode[] itemNodes ) {
					items.AddRange( itemNodes );
				} else {
					throw new Exception( "参数只能使用CCUINode, 或者CCUINode[]类型" );
				}
			}
			return HorizontalLayout_( items.ToArray() ); 
		}
		/// <summary>
		/// The container is named "HorizontalLayout" and callers usually Rename it. SetParent with
		/// worldPositionStays false keeps each child's local size settings, and the argument order
		/// becomes sibling order, which the layout group follows.
		/// </summary>
		protected CCUINode HorizontalLayout_( params CCUINode[] targets ) {
			var hLayout = Container("HorizontalLayout");
			var hLayoutRt = hLayout.rt;
			if (enableLayoutGroups) {
				var hLayoutGroup = hLayoutRt.gameObject.GetComponent<HorizontalLayoutGroup>();
				if ( null == hLayoutGroup ) hLayoutGroup = hLayoutRt.gameObject.AddComponent<HorizontalLayoutGroup>();
			}
			foreach ( var target in targets ) {
				target.rt.SetParent( hLayoutRt, false );
			}
			return hLayout;
		} 
		
		/// <summary>
		/// Same flattening and null handling as HorizontalLayout.
		/// </summary>
		public CCUINode VerticalLayout( params object[] targets ) {
			var items = new List<CCUINode>();
			foreach ( var item in targets ) {
				if ( item is CCUINode itemNode ) {
					items.Add( itemNode );
				} else if ( item is CCUINode[] itemNodes ) {
					items.AddRange( itemNodes );
				} else {
					throw new Exception( "参数只能使用CCUINode, 或者CCUINode[]类型" );
				}
			}
			return VerticalLayout_( items.ToArray() ); 
		}
		/// <summary>
		/// Vertical counterpart of HorizontalLayout_; children stack top to bottom in argument
		/// order when the group is enabled.
		/// </summary>
		protected CCUINode VerticalLayout_( params CCUINode[] targets ) {
			var vLayout = Container("VerticalLayout");
			var vLayoutRt = vLayout.rt;
			if (enableLayoutGroups) {
				var vLayoutGroup = vLayoutRt.gameObject.GetComponent<VerticalLayoutGroup>();
				if ( null == vLayoutGroup ) vLayoutGroup = vLayoutRt.gameObject.AddComponent<VerticalLayoutGroup>();
			}
			foreach ( var target in targets ) {
				target.rt.SetParent( vLayoutRt, false );
			}
			return vLayout;
		}

		/// <summary>
		/// Same flattening and null handling as HorizontalLayout.
		/// </summary>
		public CCUINode GridLayout( params object[] targets ) {
			var items = new List<CCUINode>();
			foreach ( var item in targets ) {
				if ( item is CCUINode itemNode ) {
					items.Add( itemNode );
				} else if ( item is CCUINode[] itemNodes ) {
					items.AddRange( itemNodes );
				} else {
					throw new Exception( "参数只能使用CCUINode, 或者CCUINode[]类型" );
				}
			}
			return GridLayout_( items.ToArray() ); 
		}
		/// <summary>
		/// Adds a GridLayoutGroup with its component defaults; no cell size or spacing from the
		/// presets is applied here.
		/// </summary>
		protected CCUINode GridLayout_( params CCUINode[] targets ) {
			var gridLayout = Container("GridLayout");
			var gridLayoutRt = gridLayout.rt;
			if (enableLayoutGroups) {
				var gridLayoutGroup = gridLayoutRt.gameObject.GetComponent<GridLayoutGroup>();
				if ( null == gridLayoutGroup ) gridLayoutGroup = gridLayoutRt.gameObject.AddComponent<GridLayoutGroup>();
			}
			foreach ( var target in targets ) {
				target.rt.SetParent( gridLayoutRt, false );
			}
			return gridLayout;
		}

		/// <summary>
		/// A null or empty title falls back to the name, so Button("=X") shows "=X". Preferred size
		/// defaults to the button preset of 120 by 42.
		/// </summary>
		public CCUINode Button(string name, string title = null) {
			if ( string.IsNullOrEmpty( title ) ) {
				title = name;
			}
			var target = Instantiate( Resources.Load<GameObject>( _resourcesPrefix + "Button" ) );
			target.name = name ?? "Button";
			target.transform.SetParent( rootParent, false );
			return new CCUINode( target.GetComponent<RectTransform>() ).Text(title, false).PreferredSize(sizePresets.button);
		}
		/// <summary>
		/// Adds a CCTextValueCtrl and shows the object name when text is null, so Text("Min")
		/// displays "Min" and Text("=Title", null) displays "=Title".
		/// </summary>
		public CCUINode Text(string name, string text = null) {
			var target = Instantiate( Resources.Load<GameObject>( _resourcesPrefix + "Text" ) );
			target.name = name ?? "Text";
			target.transform.SetParent( rootParent, false );
			target.gameObject.AddComponent<CCTextValueCtrl>();
			return new CCUINode( target.GetComponent<RectTransform>() ).Text( text ?? target.name );
		}
		/// <summary>
		/// Delegates to Text unchanged apart from the default name; any multi-line behavior must
		/// come from the Text prefab.
		/// </summary>
		public CCUINode MultlineText(string name, string text = null) {
			return Text( name ?? "MultlineText", text );
		}
		/// <summary>
		/// Attaches CCToggleValueCtrl, which ToggleView later picks up through GetOrAddComponent;
		/// no size preset is applied here.
		/// </summary>
		public CCUINode Toggle(string name) {
			var target = Instantiate( Resources.Load<GameObject>( _resourcesPrefix + "Toggle" ) );
			target.name = name ?? "Toggle";
			target.transform.SetParent( rootParent, false );
			target.gameObject.AddComponent<CCToggleValueCtrl>();
			return new CCUINode( target.GetComponent<RectTransform>() );
		}
		/// <summary>
		/// The title falls back to the name and is written into the first Text found under the
		/// prefab; when both are null, the prefab's own label stays.
		/// </summary>
		public CCUINode TitledToggle(string name, string title = null) {
			var target = Instantiate( Resources.Load<GameObject>( _resourcesPrefix + "TitledToggle" ) );
			target.name = name ?? "Toggle";
			if ( string.IsNullOrEmpty( title ) ) {
				title = name;
			}
			if ( title != null ) {
				var titleText = target.GetComponentInChildren<Text>();
				if ( null != titleText ) {
					titleText.text = title;
				}
			}
			target.transform.SetParent( rootParent, false );
			target.gameObject.AddComponent<CCToggleValueCtrl>();
			return new CCUINode( target.GetComponent<RectTransform>() );
		}
		/// <summary>
		/// The attached CCSliderValueCtrl is what SliderView, Vector3View and ColorView later
		/// fetch, either by GetOrAddComponent or by child path.
		/// </summary>
		public CCUINode Slider(string name) {
			var target = Instantiate( Resources.Load<GameObject>( _resourcesPrefix + "Slider" ) );
			target.name = name ?? "Slider";
			target.transform.SetParent( rootParent, false );
			target.gameObject.AddComponent<CCSliderValueCtrl>();
			return new CCUINode( target.GetComponent<RectTransform>() );
		}
		/// <summary>
		/// Options and their display names go to CCDropdownValueCtrl.InitOptions together with the
		/// optional optionNames and renameFormat.
		/// </summary>
		public CCUINode Dropdown< T >(string name, T[] options, string[] optionNames = null, string renameFormat = null) {
			var target = Instantiate( Resources.Load<GameObject>( _resourcesPrefix + "Dropdown" ) );
			target.name = name ?? "Dropdown";
			target.transform.SetParent( rootParent, false );
			target.gameObject.AddComponent<CCDropdownValueCtrl>()
				.InitOptions( options, optionNames, renameFormat );
			return new CCUINode( target.GetComponent<RectTransform>() );
		}
		/// <summary>
		/// Overload in which a delegate given each option and an int produces its display name.
		/// </summary>
		public CCUINode Dropdown< T >(string name, T[] options, Func<T, int, string> rename) {
			var target = Instantiate( Resources.Load<GameObject>( _resourcesPrefix + "Dropdown" ) );
			target.name = name ?? "Dropdown";
			target.transform.SetParent( rootParent, false );
			target.gameObject.AddComponent<CCDropdownValueCtrl>()
				.InitOptions( options, rename );
			return new CCUINode( target.GetComponent<RectTransform>() );
		}
		/// <summary>
		/// The type check runs before any object is created. The node starts with an empty string
		/// option list, and its existing controller, which GetOrAddComponent returns, is then
		/// initialized from enum T.
		/// </summary>
		public CCUINode EnumDropdown< T >(string name, string renameFormat = null) {
			if ( ! typeof(T).IsEnum ) {
				throw new Exception( "Not an enum type." );
			}
			var node = Dropdown( name, new string[0] )
				.GetOrAddComponent( out CCDropdownValueCtrl ctrl );
			ctrl.InitEnumOptions<T>( renameFormat );
			return node;
		}
		/// <summary>
		/// The attached CCTextValueCtrl makes the field a value control by default; the views that
		/// need plain range inputs remove it. The font size comes from the secondary skin.
		/// </summary>
		public CCUINode InputField(string name) {
			var target = Instantiate( Resources.Load<GameObject>( _resourcesPrefix + "InputField" ) );
			target.name = name ?? "InputField";
			target.transform.SetParent( rootParent, false );
			target.gameObject.AddComponent<CCTextValueCtrl>();
			var ui = new CCUINode( target.GetComponent<RectTransform>() );
			ui.InputFieldFontSize( textSkins.secondary.fontSize );
			return ui;
		}
		/// <summary>
		/// Adds no value control, so an image only acts as a display element, such as ColorView's
		/// preview.
		/// </summary>
		public CCUINode Image(string name) {
			var target = Instantiate( Resources.Load<GameObject>( _resourcesPrefix + "Image" ) );
			target.name = name ?? "Image";
			target.transform.SetParent( rootParent, false );
			return new CCUINode( target.GetComponent<RectTransform>() );
		}
		/// <summary>
		/// A bare GameObject holding only a RectTransform; it is the basis of every layout
		/// container and of Space.
		/// </summary>
		public CCUINode Container(string name) {
			var target = new GameObject( name ?? "Container", typeof( RectTransform ) );
			target.transform.SetParent( rootParent, false );
			return new CCUINode( target.GetComponent<RectTransform>() );
		}
	}
}
