/*
 * Shows the public properties of the object in Instance as groups of named items built by
 * PropertyCollection, and keeps their values current. Assigning Instance (null is coerced to
 * NullInstance) moves change subscriptions from the old object to the new one when they implement
 * IDataObjectProperties, then RefreshProperties rebuilds Properties, and replacing Properties
 * disposes the old items. Named template parts carry the header texts and the column splitter, so
 * code touching them does nothing until the template is applied. Clicks fill the header, the wheel
 * scrolls the enclosing ScrollViewer, and the thumb splits width between name and value columns.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Calrito.Opc.Client.Model;
using Calrito.Opc.Client.Model.Interfaces.Properties;
using Calrito.Opc.Client.Model.PropertyView.Interfaces;
using Calrito.Opc.Client.Properties.Data;

namespace Calrito.Opc.Client.Properties.Control
{
    [TemplatePart(Name = "PART_PropertyName", Type = typeof(Label))]
    [TemplatePart(Name = "PART_PropertyDescription", Type = typeof(TextBlock))]
    [TemplatePart(Name = "PART_InstanceType", Type = typeof(TextBlock))]
    [TemplatePart(Name = "PART_InstanceName", Type = typeof(TextBlock))]
    [TemplatePart(Name = "PART_Thumb", Type = typeof(Thumb))]
    public class PropertyGrid : System.Windows.Controls.Control
    {

        #region Fields
        private object _previousSelectedItem = null;
        private Brush _previousItemColor = null;

        #endregion



        #region Dependency Properties

        /// <summary>
        /// DependencyProperty for Instance
        /// </summary>
        public static readonly DependencyProperty InstanceProperty =
            DependencyProperty.Register("Instance", typeof(object), typeof(PropertyGrid),
                                        new FrameworkPropertyMetadata(
                                            null,
                                            OnInstanceChanged,
                                            CoerceInstance));


        /// <summary>
        /// DependencyProperty for Filter
        /// </summary>
        public static DependencyProperty FilterProperty =
            DependencyProperty.Register("Filter", typeof(string), typeof(PropertyGrid),
                                        new FrameworkPropertyMetadata(string.Empty, OnFilterChanged));

        /// <summary>
        /// DependencyProperty for Categorized
        /// </summary>
        public static DependencyProperty CategorizedProperty =
            DependencyProperty.Register("Categorized", typeof(bool), typeof(PropertyGrid),
                                        new FrameworkPropertyMetadata(true, OnCategorizedChanged));

        /// <summary>
        /// DependencyProperty for ShowPreview
        /// </summary>
        public static DependencyProperty ShowPreviewProperty =
            DependencyProperty.Register("ShowPreview", typeof(bool), typeof(PropertyGrid),
                                        new FrameworkPropertyMetadata(false));

        /// <summary>
        /// DependencyProperty for ShowDescription
        /// </summary>
        public static DependencyProperty ShowDescriptionProperty =
            DependencyProperty.Register("ShowDescription", typeof(bool), typeof(PropertyGrid),
                                        new FrameworkPropertyMetadata(false));
        
        /// <summary>
        /// DependencyProperty for Headline
        /// </summary>
        public static readonly DependencyProperty HeadlineProperty =
            DependencyProperty.Register("Headline", typeof(string), typeof(PropertyGrid),
                                        new FrameworkPropertyMetadata("Properties"));

        /// <summary>
        /// DependencyProperty for NameWidth
        /// </summary>
        public static DependencyProperty NameWidthProperty =
            DependencyProperty.Register("NameWidth", typeof(double), typeof(PropertyGrid),
                                        new PropertyMetadata(128.0));

        /// <summary>
        /// DependencyProperty for ValueWidth
        /// </summary>
        public static DependencyProperty ValueWidthProperty =
            DependencyProperty.Register("ValueWidth", typeof(double), typeof(PropertyGrid),
                                        new PropertyMetadata(160.0));

        /// <summary>
        /// DependencyProperty for AutomaticlyExpandObjects
        /// </summary>
        public static DependencyProperty AutomaticlyExpandObjectsProperty =
            DependencyProperty.Register("AutomaticlyExpandObjects", typeof(bool), typeof(PropertyGrid),
                                        new FrameworkPropertyMetadata(false, OnAutoExpandPropChanged));

        /// <summary>
        /// DependencyProperty for NullInstance
        /// </summary>
        public static readonly DependencyProperty NullInstanceProperty =
            DependencyProperty.Register("NullInstance", typeof(object), typeof(PropertyGrid),
                                        new FrameworkPropertyMetadata(null, OnNullInstanceChanged));

        /// <summary>
        /// DependencyProperty for Properties
        /// </summary>
        public static readonly DependencyProperty PropertiesProperty =
            DependencyProperty.Register("Properties", typeof(ObservableCollection<Data.Item>), typeof(PropertyGrid),
                                        new FrameworkPropertyMetadata(new ObservableCollection<Data.Item>(), OnPropertiesChanged));




        /// <summary>
        /// DependencyProperty for InstanceType
        /// </summary>
        public static readonly DependencyProperty InstanceTypeProperty =
            DependencyProperty.Register("InstanceType", typeof(string), typeof(PropertyGrid),
                                        new FrameworkPropertyMetadata(""));

        /// <summary>
        /// DependencyProperty for InstanceName
        /// </summary>
        public static readonly DependencyProperty InstanceNameProperty =
            DependencyProperty.Register("InstanceName", typeof(string), typeof(PropertyGrid),
                                        new FrameworkPropertyMetadata(""));
        #endregion

        #region Construction and Initialization
        static PropertyGrid()
        {
            //override the default style from this Control!
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PropertyGrid), new FrameworkPropertyMetadata(typeof(PropertyGrid)));
        }

        public PropertyGrid()
        {
            // Preview events tunnel down from the grid before its child editors see them, so the
            // grid gets every click and wheel turn even when a child would handle it.
            PreviewMouseDown += PropertyGrid_PreviewMouseDown;
            PreviewMouseWheel += ScrollViewer_PreviewMouseWheel;
        }

        #endregion

        #region Override Methodes
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The lookup yields null when the template has no PART_Thumb; the splitter drag is
            // hooked only when the part really is a Thumb.
            var thumb = Template.FindName("PART_Thumb", this);
            if (thumb != null)
            {
                if (thumb is Thumb)
                {
                    ((Thumb) thumb).DragDelta += PART_Thumb_DragDelta;
                }
            }

            // Rebuilding here, once template parts exist, lets RefreshProperties bind and clear
            // the header parts, which FindName cannot return before the template is applied.
            RefreshProperties();
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);

            // The value column takes the remaining width less a fixed 16; for example a width of
            // 400 with NameWidth 128 gives 256. Unlike the thumb drag, this applies no minimum.
            ValueWidth = sizeInfo.NewSize.Width - NameWidth - 16;
        }
        #endregion

        #region EventHandling

        private void PropertyGrid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement source = e.OriginalSource as FrameworkElement;
            // Clicks on elements without a DataContext change nothing; otherwise the header shows
            // the clicked property or group.
            if (source.DataContext != null)
            {
                object name = Template.FindName("PART_PropertyName", this);
                object description = Template.FindName("PART_PropertyDescription", this);

                // A remembered Border gets its earlier brush and a thickness of 1 back before the
                // new click is handled.
                if (_previousSelectedItem is Border)
                {
                    Border border = (Border) _previousSelectedItem;
                    border.BorderBrush = _previousItemColor;
                    border.BorderThickness = new Thickness(1);
                }

                // A property item fills the header with its DisplayName and Description; each part
                // is written only when it is a TextBlock.
                if (source.DataContext is Data.Property)
                {
                    Data.Property item = (Data.Property) source.DataContext;

                    if (name != null && name is TextBlock)
                    {
                        ((TextBlock) name).Text = item.DisplayName;
                    }

                    if (description != null && description is TextBlock)
                    {
                        ((TextBlock)description).Text = item.Description;
                    }
                    // Runs a layout pass at once so the grid's layout reflects the new header
                    // text.
                    UpdateLayout();
                }
                else
                {
                    // Any other element is traced up the visual tree, starting with itself, to the
                    // nearest Border, which counts only when its DataContext is a PropertyGroup.
                    Border panel = FindAncestor<Border>(source);
                    if (panel != null)
                    {
                        if (panel.DataContext is Data.PropertyGroup)
                        {
                            Data.PropertyGroup item = (Data.PropertyGroup) panel.DataContext;
                            if (name != null && name is TextBlock)
                            {
                                ((TextBlock) name).Text = item.Name;
                            }

                            ((TextBlock) description).Text = string.Empty;

                            // FindDescendent follows first children only, so the group's
                            // ToggleButton must lie on that first-child chain below the Border.
                            ToggleButton toggle = FindDescendent<ToggleButton>(panel);
                            if (toggle != null)
                            {
                                // A collapsed group is expanded, never collapsed, and only when
                                // the clicked element has no logical parent.
                                if (toggle.IsChecked == false && source.Parent == null)
                                {
                                    toggle.IsChecked = !toggle.IsChecked;
                                }
                            }
                        }
                    }
                }
            }
        }

        

        #endregion EventHandling

        #region Methodes

        /// <summary>
        /// Rebuilds Properties from scratch; a null Instance (after coercion) gives an empty
        /// collection. Each assignment to Properties runs OnPropertiesChanged, which disposes the
        /// items of the collection being replaced, so nothing may keep using old items after a
        /// refresh.
        /// </summary>
        private void RefreshProperties()
        {
            if (Instance == null)
            {
                Properties=new ObservableCollection<Data.Item>();
                return;
            }

            // Only the instance is passed to PropertyCollection; Filter and Categorized reach this
            // method only as triggers for a rebuild.
            Properties = new PropertyCollection(Instance).Items;

            // Header parts are looked up only when a template is set, and FindName still yields
            // null until it has been applied.
            if (Instance != null && Template != null)
            {
                object instanceTypeText = Template.FindName("PART_InstanceType", this);
                if (instanceTypeText != null && instanceTypeText is TextBlock)
                {
                    // A Binding without a Source resolves its path against the TextBlock's
                    // DataContext, not against this control's own InstanceType property.
                    Binding typeBinding = new Binding("InstanceType");
                    ((TextBlock) instanceTypeText).SetBinding(TextBlock.TextProperty, typeBinding);
                }

                object instanceNameText = Template.FindName("PART_InstanceName", this);
                if (instanceNameText != null && instanceNameText is TextBlock)
                {
                    Binding nameBinding = new Binding("InstanceName");
                    // Two-way, so the direct Text assignment in InstancePropertyValueChanged keeps
                    // this binding and writes through to its source instead of replacing it.
                    nameBinding.Mode = BindingMode.TwoWay;
                    ((TextBlock)instanceNameText).SetBinding(TextBlock.TextProperty, nameBinding);
                }

                // Clears the selected name and description, which belonged to the previous
                // instance.
                var name = Template.FindName("PART_PropertyName", this);
                var description = Template.FindName("PART_PropertyDescription", this);
                if (name != null && name is TextBlock)
                {
                    ((TextBlock) name).Text = "";
                }

                if (description != null && description is TextBlock)
                {
                    ((TextBlock)description).Text = "";
                }
            }
        }

        /// <summary>
        /// Handles PropertyChanged from the instance: finds the first group holding a Property
        /// whose Name equals e.PropertyName and reloads that one item's Value by reflection. Every
        /// top-level item is cast to PropertyGroup and every group member to Property. A name shown
        /// in no group, or with no public property of that name, leaves the grid unchanged.
        /// </summary>
        private void InstancePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Properties != null && Properties.Count > 0)
            {
                Data.Item item=null;
                var items=Properties.ToArray();

                if (Array.Exists(items, itemGroup => {
                    // item is reset for every group searched, and Array.Exists stops at the first
                    // group that returns true, leaving item on that group's match. Example: with
                    // groups A and B and the name only in B, item is null after A and holds B's
                    // property when Exists returns.
                    item = Array.Find(((Data.PropertyGroup) itemGroup).Items.ToArray(), itemProp => ((Data.Property) itemProp).Name == e.PropertyName);
                    if (item == null)
                    {
                        return false;
                    }
                    return true;
                }))
                {

                    // Searches the runtime type's public properties by exact, case-sensitive name,
                    // so members of a derived type are found too.
                    PropertyInfo propInfo = Array.Find(Instance.GetType().GetProperties(),
                                                             propInfoSearch =>
                                                             propInfoSearch.Name == e.PropertyName);
                    if (propInfo != null)
                    {
                        ((Data.Property) item).Value = propInfo.GetValue(Instance, null);
                    }
                }
            }

        }

        #endregion

        #region Properties
        /// <summary>
        /// Instance Property
        /// </summary>
        public object Instance
        {
            get { return GetValue(InstanceProperty); }
            set { SetValue(InstanceProperty, value); }
        }

        /// <summary>
        /// Moves subscriptions from the old instance to the new one before rebuilding, so an old
        /// object no longer pushes updates into this grid or keeps it reachable through its event
        /// lists.
        /// </summary>
        private static void OnInstanceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PropertyGrid propertyGrid = d as PropertyGrid;
            if (propertyGrid == null)
                return;

            // Objects that do not implement IDataObjectProperties are still displayed, but get no
            // change subscriptions and so no live updates.
            IDataObjectProperties oldObjectProperties = e.OldValue as IDataObjectProperties;

            if (oldObjectProperties != null)
            {
                if (oldObjectProperties is INotifyPropertyChanged)
                {
                    ((oldObjectProperties as INotifyPropertyChanged)).PropertyChanged -= propertyGrid.InstancePropertyChanged;
                }

                oldObjectProperties.PropertyValueChanged -= propertyGrid.InstancePropertyValueChanged;

            }

            IDataObjectProperties newObjectProperties = e.NewValue as IDataObjectProperties;

            if (newObjectProperties != null)
            {
                // PropertyChanged is hooked only when the object also implements
                // INotifyPropertyChanged; PropertyValueChanged comes with the interface itself.
                if (newObjectProperties is INotifyPropertyChanged)
                {
                    ((newObjectProperties as INotifyPropertyChanged)).PropertyChanged += propertyGrid.InstancePropertyChanged;
                }

                newObjectProperties.PropertyValueChanged += propertyGrid.InstancePropertyValueChanged;

            }

            // Runs for every change, including a switch to null, which coercion may already have
            // turned into NullInstance.
            propertyGrid.RefreshProperties();
        }

        /// <summary>
        /// ObjectProperties value has changed
        /// </summary>
        private void InstancePropertyValueChanged(Model.PropertyView.Interfaces.IDataObject sender, PropertyValueChangedEventArgs eventArgs)
        {
            // Handles PropertyValueChanged: locates the group containing a property named
            // eventArgs.Name, then re-reads by reflection every property in that group, not just
            // the changed one. A getter that throws is logged under TraceMasks.Error and that item
            // keeps its old value. Example: a change to X in group G with members X, Y and TagName
            // reloads all three and copies TagName's value into the instance-name header.
            PropertyGroup propertyGroup = null;

            // There is no break, so if several groups hold the name, the last one found wins.
            foreach (PropertyGroup property in Properties)
            {
                foreach (Data.Property i in property.Items)
                {
                    if (eventArgs.Name == i.Name)
                    {
                        propertyGroup = property;
                    }
                }
            }

            if (Properties != null && Properties.Count > 0)
            {
                foreach (PropertyGroup property in Properties)
                {
                    foreach (Data.Property i in property.Items)
                    {
                        // A name found in no group leaves propertyGroup null, so no item is
                        // reloaded.
                        if (propertyGroup == property)
                        {
                            // GetProperty returns null for a name the type lacks, which skips the
                            // reload but still lets the TagName check run.
                            PropertyInfo propertyInfo = Instance.GetType().GetProperty(i.Name);
                            if (propertyInfo != null)
                            {
                                try
                                {
                                    i.Value = propertyInfo.GetValue(Instance, null);
                                }
                                catch (Exception genericException)
                                {
                                    ApplicationManagement.Log(TraceMasks.Error, "PropertyGrid.InstancePropertyValueChanged", genericException.Message, genericException);
                                }
                            }

                            // The header follows TagName whenever TagName sits in the reloaded
                            // group, even when a different property changed.
                            if ("TagName" == i.Name)
                            {
                                if (Template != null)
                                {
                                    object instanceNameText = Template.FindName("PART_InstanceName", this);
                                    if (instanceNameText != null && instanceNameText is TextBlock)
                                    {
                                        (instanceNameText as TextBlock).Text = i.Value.ToString();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Scrolls the nearest enclosing ScrollViewer, if any, by the raw delta and marks the event
        /// handled, so nested controls do not take the wheel. Example: Delta -120 moves the offset
        /// down by 120.
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            FrameworkElement source = e.OriginalSource as FrameworkElement;
            ScrollViewer sv = FindAncestor<ScrollViewer>(source);
            sv?.ScrollToVerticalOffset(sv.VerticalOffset - e.Delta);
            // Set even when no ScrollViewer is found, so the wheel never reaches controls nested
            // in the grid.
            e.Handled = true;
        }
        /// <summary>
        /// Turns a null assignment into NullInstance, so a placeholder object can be shown instead
        /// of an empty grid; Instance stays null only when NullInstance is null too.
        /// </summary>
        private static object CoerceInstance(DependencyObject d, object value)
        {
            PropertyGrid grid = d as PropertyGrid;

            if (value == null)
            {
                return grid.NullInstance;
            }

            return value;
        }

        /// <summary>
        /// Any new filter text triggers a full rebuild through RefreshProperties.
        /// </summary>
        private static void OnFilterChanged(DependencyObject d,
                                            DependencyPropertyChangedEventArgs e)
        {
            PropertyGrid grid = d as PropertyGrid;
            grid.RefreshProperties();
        }

        /// <summary>
        /// If you set a filter, only properties Containing this Text will be displayed
        /// </summary>
        [Description("If you set a filter, only properties Containing this Text will be displayed")]
        public string Filter
        {
            get { return (string)GetValue(FilterProperty); }
            set { SetValue(FilterProperty, value); }
        }

        /// <summary>
        /// Properties are Categorized or Alphabetical Sorted
        /// </summary>
        [Description("Properties are Categorized or Alphabetical Sorted")]
        public bool Categorized
        {
            get { return (bool)GetValue(CategorizedProperty); }
            set { SetValue(CategorizedProperty, value); }
        }

        /// <summary>
        /// Switching between categorized and alphabetical mode also rebuilds the whole list.
        /// </summary>
        private static void OnCategorizedChanged(DependencyObject d,
                                                DependencyPropertyChangedEventArgs e)
        {
            PropertyGrid grid = d as PropertyGrid;
            grid.RefreshProperties();
        }

        /// <summary>
        /// If you set the Instance to a XAML Object you can show a little Preview Object in the PropertyGrid
        /// </summary>
        [Description("If you set the Instance to a XAML Object you can show a little Preview Object in the PropertyGrid")]
        public bool ShowPreview
        {
            get { return (bool)GetValue(ShowPreviewProperty); }
            set { SetValue(ShowPreviewProperty, value); }
        }

        /// <summary>
        /// ShowDescription Property
        /// </summary>
        public bool ShowDescription
        {
            get { return (bool)GetValue(ShowDescriptionProperty); }
            set { SetValue(ShowDescriptionProperty, value); }
        }



        /// <summary>
        /// Headline Property
        /// </summary>
        public string Headline
        {
            get { return (string)GetValue(HeadlineProperty); }
            set { SetValue(HeadlineProperty, value); }
        }

        /// <summary>
        /// NameWidth Property
        /// </summary>
        public double NameWidth
        {
            get { return (double)GetValue(NameWidthProperty); }
            set { SetValue(NameWidthProperty, value); }
        }

        /// <summary>
        /// Moves the splitter: NameWidth grows by the drag (never below 0), ValueWidth takes the
        /// rest less 16, and if that falls under 50 the value column is pinned at 50 and the name
        /// gets all remaining width. Example: ActualWidth 300, NameWidth 128, drag +150 gives
        /// NameWidth 278 and ValueWidth 6, then ValueWidth 50 and NameWidth 250.
        /// </summary>
        private void PART_Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            NameWidth = Math.Max(0, NameWidth + e.HorizontalChange);
            ValueWidth = ActualWidth - NameWidth - 16;
            if (ValueWidth < 50)
            {
                ValueWidth = 50;
                NameWidth = ActualWidth - ValueWidth;
            }
        }

        /// <summary>
        ///  ValueWidth property.
        /// </summary>
        public double ValueWidth
        {
            get { return (double)GetValue(ValueWidthProperty); }
            set { SetValue(ValueWidthProperty, value); }
        }

        /// <summary>
        /// AutomaticlyExpandObjects property.
        /// </summary>
        public bool AutomaticlyExpandObjects
        {
            get { return (bool)GetValue(AutomaticlyExpandObjectsProperty); }
            set { SetValue(AutomaticlyExpandObjectsProperty, value); }
        }

        private static void OnAutoExpandPropChanged(DependencyObject d,
                                                DependencyPropertyChangedEventArgs e)
        {
            PropertyGrid propertyGrid = d as PropertyGrid;
            if (propertyGrid != null && propertyGrid.Properties != null && propertyGrid.Properties.Count > 0 && propertyGrid.Properties[0] != null)
            {
                propertyGrid.FindAncestor<Expander>(d);
            }
        }

        /// <summary>
        ///  NullInstance property.
        /// </summary>
        public object NullInstance
        {
            get { return (object)GetValue(NullInstanceProperty); }
            set { SetValue(NullInstanceProperty, value); }
        }

        private static void OnNullInstanceChanged(DependencyObject d,
                                                DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        ///   Properties property to access PropertyItems ObservableCollection
        /// </summary>
        public ObservableCollection<Data.Item> Properties
        {
            get { return (ObservableCollection<Data.Item>)GetValue(PropertiesProperty); }
            set { SetValue(PropertiesProperty, value); }
        }

        /// <summary>
        /// Disposes every item of the replaced collection, so a collection must not be reused once
        /// Properties has been given a new one.
        /// </summary>
        private static void OnPropertiesChanged(DependencyObject d,
                                                DependencyPropertyChangedEventArgs e)
        {
            var propertyGroup = e.OldValue as ObservableCollection<Data.Item>;
            if (propertyGroup != null)
            {
                foreach (Data.Item item in propertyGroup)
                {
                    item.Dispose();
                }
            }
        }



        /// <summary>
        /// InstanceType Property
        /// </summary>
        public string InstanceType
        {
            get { return (string)GetValue(InstanceTypeProperty); }
            set { SetValue(InstanceTypeProperty, value); }
        }

        /// <summary>
        /// InstanceName property.
        /// </summary>
        public string InstanceName
        {
            get { return (string)GetValue(InstanceNameProperty); }
            set { SetValue(InstanceNameProperty, value); }
        }
        #endregion Properties
      
        #region Helper

        /// <summary>
        /// Walks visual parents starting with current itself and returns the first element of type
        /// T, or null once the root is passed; used to find the Border and ScrollViewer around a
        /// click or wheel target.
        /// </summary>
        private T FindAncestor<T>(DependencyObject current)
            where T : DependencyObject
        {
            do
            {
                if (current is T)
                {
                    return (T)current;
                }
                current = VisualTreeHelper.GetParent(current);
            }
            while (current != null);
            return null;
        }

        /// <summary>
        /// Follows only the first visual child at each level, starting with current, and stops once
        /// it reaches an element with no children; siblings are never searched.
        /// </summary>
        private T FindDescendent<T>(DependencyObject current) where T : DependencyObject
        {
            do
            {
                if (current is T)
                {
                    return (T)current;
                }
                if (current != null)
                {
                    current = VisualTreeHelper.GetChild(current, 0);
                }
            }
            while (current != null && VisualTreeHelper.GetChildrenCount(current) > 0);
            return null;
        }
        #endregion Helper
    }
}
