/*
 * A WPF button that, in Dropdown mode, opens or closes its context menu on click instead of
 * raising Click. The constructor builds a menu placed below the button, and its Opened and Closed
 * handlers keep IsContextMenuOpen current. OnDropdownClick reads that flag to decide whether to
 * open or close the menu. Callers fill the menu with AddContextMenuItem and can swap it for an
 * empty one with ResetContextMenu. The button also exposes an image source dependency property.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;


namespace VALTETIA.UserControls
{
    /// <summary>
    /// SplitButtonWpf.xaml에 대한 상호 작용 논리
    /// </summary>
    /// 
    [TemplatePart(Name = "PART_DropDown", Type = typeof(Button))]
    public partial class SplitButtonWpf : Button
    {
        //PartImageSource 속성
        public static readonly DependencyProperty ConfImageSourceProperty =
         DependencyProperty.Register(
              "PartImageSource"
              , typeof(ImageSource)
              , typeof(SplitButtonWpf)
              , new PropertyMetadata(null,
               new PropertyChangedCallback(DefaultImageSourceChangedCallback))
            );


        /// <summary>
        /// Defaults to None, so clicks act as ordinary button clicks until Mode is set to Dropdown.
        /// </summary>
        public static readonly DependencyProperty ModeProperty =
           DependencyProperty.Register("Mode",
              typeof(SplitButtonWpfMode),
              typeof(SplitButtonWpf),
             new FrameworkPropertyMetadata(SplitButtonWpfMode.None));

        public SplitButtonWpf()
        {
            this.InitializeComponent();
            // If InitializeComponent has already assigned a ContextMenu, CreateContextMenu leaves
            // it as is and hooks no handlers to it.
            CreateContextMenu();
        }


        /// <summary>
        /// 콜백
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void DefaultImageSourceChangedCallback(
           Object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender != null && sender is SplitButtonWpf)
            {
                SplitButtonWpf sb = sender as SplitButtonWpf;
                sb.OnDefaultImageSourceChanged(
                   e.OldValue, e.NewValue);
            }
        }
        public void OnDefaultImageSourceChanged(Object oldValue, Object newValue)
        {
            // Writes the new value back into the same property whose change raised the callback.
            PartImageSource = newValue as ImageSource;
            
            
        }

        protected override void OnClick()
        {
            if (Mode == SplitButtonWpfMode.Dropdown)
            {
                OnDropdownClick();
            }
            else
            {
                base.OnClick();
            }
        }

        private void OnDropdownClick()
        {
            if (this.ContextMenu == null || !this.ContextMenu.HasItems)
                return;

            // Closes an open menu and opens a closed one. Nothing happens when there is no menu or
            // it has no items.
            this.ContextMenu.IsOpen = !this.IsContextMenuOpen;
        }

      

        /// <summary>
        /// Only the handlers attached in CreateContextMenu keep this in step with the menu.
        /// </summary>
        public bool IsContextMenuOpen { get; set; }

        public ImageSource PartImageSource
        {
            get { return (ImageSource)GetValue(ConfImageSourceProperty); }
            set { SetValue(ConfImageSourceProperty, value); }
        }

   
        public SplitButtonWpfMode Mode
        {
            get { return (SplitButtonWpfMode)GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }


        private void CreateContextMenu()
        {
            if (this.ContextMenu == null)
            {
                this.ContextMenu = new ContextMenu();
                this.ContextMenu.PlacementTarget = this;
                this.ContextMenu.Placement = PlacementMode.Bottom;

                this.ContextMenu.Opened += (sender, routedEventArgs) => IsContextMenuOpen = true;
                this.ContextMenu.Closed += (sender, routedEventArgs) => IsContextMenuOpen = false;
            }
        }

        public void ResetContextMenu()
        {
            // Clearing the menu first makes CreateContextMenu build a new empty menu with its own
            // handlers instead of keeping the old one.
            this.ContextMenu = null;
            CreateContextMenu();
        }

        public void AddContextMenuItem(MenuItem mi)
        {
            // Without a menu the item is silently dropped.
            if (this.ContextMenu != null)
            {
                this.ContextMenu.Items.Add(mi);
            }
        }
    }
}
