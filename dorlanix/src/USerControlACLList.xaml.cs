using System.Windows;
using System.Windows.Controls;

using dorlanix.Controls;
using dorlanix.Info;
using System.IO;
using System.Windows.Media;
using System.Windows.Threading;

namespace dorlanix
{
    /// <summary>
    /// 
    ///     <custom:UserControlACLList
    ///         dorlanix:ExtraConfig.DataContext="binding_to_UserACLList_instance"
    ///         ACLListName="WValueString_UserAccessList"
    ///         ItemsSource="binding_to_the_ACLList" or "{Binding ElementName=theExpander, Path=DataContext}">
    ///     </custom:UserControlACLList>
    ///
    ///     Note: the ItemsSource and ACLListName will be automatically handled by dorlanix.Info.UserACLList.
    ///
    ///	more usage of the custom control:
    ///     ************************************************
    ///     <custom:UserControlACLList
    ///        ACLListName="ACLListName"
    ///        ItemsSource="{Binding Path=SomeObjectsCollection}">
    ///        <custom:UserControlACLList.ExpanderContent>
    ///            <ListView
    ///                Height="200"
    ///                ItemsSource="{Binding ExpanderContent_ListViewItems}">
    ///                <ListView.View>
    ///                 
    ///                </ListView.View>
    ///            </ListView>
    ///        </custom:UserControlACLList.ExpanderContent
    ///    </custom:UserControlACLList>
    ///
    ///     ************************************************
    ///     the DataContext and the DataContext for the ListView, ExpanderContent_ListViewItems, should be something like this:
    ///
    ///     public class SomeObject
    ///     {
    /// *       ...
    /// *       more code, such as some constructor
    /// *       ...
    ///         public string SomeString{get;}	// will be displayed in the Expander header
    ///         public string AnotherString{get;}
    ///         public ACLEntry[] ExpanderContent_ListViewItems{get;}	// will be bond to the list view in it's Expander content
    ///     }
    ///     public class ACLEntry
    ///     {
    ///         public string Username{get;}
    ///         public string AccessOption{get;}
    ///     }
    ///     ************************************************
    ///
    /// 	Event ACLListSelectionChanged is the routed event to let the users know which ACLList has changed its selection.
    ///     the eventArgs' OriginalSource will linked to the ACLList as the Sender (make sure it's not null)
    /// </summary>

    public partial class UserControlACLList : UserControl
    {
        // Using a DependencyProperty as the backing store for ACLListName.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ACLListNameProperty =
            DependencyProperty.Register("ACLListName",
                                        typeof(string),
                                        typeof(UserControlACLList),
                                        new FrameworkPropertyMetadata("", new PropertyChangedCallback(OnACLListNameChanged)));

        // Common routed event to inform the upper layer that the selection in this listview has been changed.
        public static readonly RoutedEvent ACLListSelectionChangedEvent =
            EventManager.RegisterRoutedEvent("ACLListSelectionChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(UserControlACLList));

        // Specified routed event to inform the upper layer that the status has been changed on the request list.
        public delegate void ACLRequestAccessOptionChangedEventHandler(object sender, ACLEntryEventArgs e);

        // Custom event type.
        public static readonly RoutedEvent ACLRequestAccessOptionChangedEvent =
            EventManager.RegisterRoutedEvent("ACLRequestAccessOptionChanged", RoutingStrategy.Bubble, typeof(ACLRequestAccessOptionChangedEventHandler), typeof(UserControlACLList));

        /// <summary>
        /// True when the bound UserACLList holds requests. Only then are access option changes
        /// reported upward.
        /// </summary>
        private bool _bRequest;

        public UserControlACLList()
        {
            InitializeComponent();
            DataContextChanged += new DependencyPropertyChangedEventHandler(UserControlACLList_DataContextChanged);
        }

        /// <summary>
        /// Only a UserACLList data context updates _bRequest. Any other value leaves the previous
        /// setting in place.
        /// </summary>
        private void UserControlACLList_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (null == sender)
                return;

            if (!(sender is UserControl))
                return;

            UserControl control = sender as UserControl;
            if (null == control.DataContext || !(control.DataContext is UserACLList))
                return;

            UserACLList data = control.DataContext as UserACLList;
            if (null != data)
                _bRequest = data.IsRequest;
        }

        /// <summary>
        /// see ACLListNameProperty
        /// </summary>
        public string ACLListName
        {
            get { return (string)GetValue(ACLListNameProperty); }
            set { SetValue(ACLListNameProperty, value); }
        }

        private static void OnACLListNameChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // The callback is only registered for this type, so the cast always holds. The header
            // text follows the list name.
            UserControlACLList listControl = (UserControlACLList)obj;
            listControl.ACLListExpander.Header = args.NewValue as string;
        }

        /// <summary>
        /// 
        ///  Custom common routed event to inform the upper layer that the selection in this listview has been changed.
        /// 
        ///  To listen to this event, add code liks this:
        ///     AddHandler( UserControlACLList.ACLListSelectionChangedEvent, new RoutedEventHandler( Xxx_ACLControl_ACLListSelectionChanged));
        /// </summary>
        public event RoutedEventHandler ACLListSelectionChanged
        {
            // The event is routed and bubbles, so ancestors can listen through AddHandler without
            // a reference to this control.
            add { AddHandler(ACLListSelectionChangedEvent, value); }
            remove { RemoveHandler(ACLListSelectionChangedEvent, value); }
        }

        void RaiseACLListSelectionChangedEvent()
        {
            // The event is raised by this control, so OriginalSource identifies which list changed
            // its selection.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(ACLListSelectionChangedEvent);
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// 
        ///  Specified routed event to inform the upper layer that the status has been changed on the request list.
        /// 
        ///  To listen to this event, add code liks this:
        ///     AddHandler( UserControlACLList.ACLRequestAccessOptionChangedEvent, new ACLRequestAccessOptionChangedEventHandler(Xxx_ACLControl_ACLRequestAccessOptionChanged));
        /// </summary>
        public event ACLRequestAccessOptionChangedEventHandler ACLRequestAccessOptionChanged
        {
            add { AddHandler(ACLRequestAccessOptionChangedEvent, value); }
            remove { RemoveHandler(ACLRequestAccessOptionChangedEvent, value); }
        }

        void RaiseACLRequestAccessOptionChangedEvent(ACLEntry entry)
        {
            ACLEntryEventArgs newEventArgs = new ACLEntryEventArgs(entry);
            newEventArgs.RoutedEvent = UserControlACLList.ACLRequestAccessOptionChangedEvent;
            // Source is set to this list so listeners can tell which list the changed entry came
            // from, while the entry travels in the args.
            newEventArgs.Source = this;
            RaiseEvent(newEventArgs);
        }

        /// <summary>
        /// when stretched header template loaded, stretch it to be long enough, since it is a stackpanel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnStretchedHeaderTemplateLoaded(object sender, RoutedEventArgs e)
        {
            if (null == sender)
                return;
            if (!(sender is Border))
                return;

            Border border = sender as Border;
            // Only a header whose templated parent is a ContentPresenter is stretched. Other
            // templates are left alone.
            if (null == border.TemplatedParent || !(border.TemplatedParent is ContentPresenter))
                return;

            ContentPresenter content = border.TemplatedParent as ContentPresenter;
            // Stretching the presenter lets the header content fill the full expander width.
            content.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
        }


        /// <summary>
        /// Route the selection change event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserAccessList_SelectionChanged(object sender, RoutedEventArgs e)
        {
            RaiseACLListSelectionChangedEvent();
        }



        /// <summary>
        /// Route the changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (null == sender)
                return;

            // Selection changes in non-request lists are not reported.
            if (!_bRequest)
                return;

            ComboBox data = sender as ComboBox;
            if (null == data)
                return;

            // Each row's ComboBox has the row's ACLEntry as its DataContext. Other contexts are
            // ignored.
            ACLEntry entry = data.DataContext as ACLEntry;
            if (null == entry)
                return;

            // Entries freshly loaded by Update or copied start with IsChanged false. Only entries
            // whose access index has changed since then are reported.
            if (entry.IsChanged)
                RaiseACLRequestAccessOptionChangedEvent(entry);
        }

    }

    /// <summary>
    /// Routed event data naming the entry whose access option was changed.
    /// </summary>
    public class ACLEntryEventArgs : RoutedEventArgs
    {
        public ACLEntryEventArgs(ACLEntry entry)
        {
            TheEntry = entry;
        }

        public ACLEntry TheEntry { get; private set; }
    }
}
