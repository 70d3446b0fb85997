/*
 * Shows a button for one contact and opens that contact's details window when clicked. Setting
 * Contact runs OnContactChanged, which shows or hides the control. A click reuses the single
 * details window if one exists, and outside OneX mode it also asks the engine for the contact
 * before showing the window.
 */
using System;
using System.Windows;
using Unity;
using CommonServiceLocator;

using Galdevia.UCA.SparkManager;
using dorlanix.Info;
using dorlanix.Info.Contacts;
using Contact = dorlanix.Info.Contacts.Contact;
using dorlanix.Log;

namespace dorlanix
{
  /// <summary>
  /// Interaction logic for UserControlButtonContact.xaml
  /// </summary>
  public partial class UserControlButtonContact
  {
    /// <summary>
    /// The default is a shared new Contact, and every later value change goes through
    /// OnContactChanged.
    /// </summary>
    public static readonly DependencyProperty ContactProperty =
      DependencyProperty.Register(
      "Contact",
      typeof (Contact),
      typeof (UserControlButtonContact),
      new FrameworkPropertyMetadata(new Contact(), OnContactChanged));
    /// <summary>
    /// Creates container.
    /// </summary>
    public UserControlButtonContact ()
    {
      InitializeComponent();
    }
    ///<summary>
    /// Contact attached to button.
    ///</summary>
    public Contact Contact
    {
      get { return (Contact) GetValue(ContactProperty); }
      set { SetValue(ContactProperty, value); }
    }

    private static void OnContactChanged (
      DependencyObject obj, DependencyPropertyChangedEventArgs args)
    {
      // Any exception from the cast or from UpdateContact is logged instead of escaping the
      // setter, including a null contact reaching contact.Id.
      try
      {
        var button = (UserControlButtonContact) obj;
        button.UpdateContact((Contact) args.NewValue);
      }
       catch (Exception ex)
      {
        DorlaNixLogger.LoggerInstance.LogException(ex);
      }
    }
    /// <summary>
    /// Updates IM/audio buttons.
    /// </summary>
    /// <param name="contact"></param>
    private void UpdateContact (Contact contact)
      {
      // Hidden keeps the button's layout space. In OneX mode, visibility follows IsOneXContact.
      // Otherwise only an Id above zero shows the button, so Id 0 hides it.
      if (EndpointManager.IsOneXpsUsed)
        {
      Visibility = Contact.IsOneXContact(contact)
                   ? Visibility.Visible
                   : Visibility.Hidden;
        }
        else
        {
          Visibility = (contact.Id > 0)
                       ? Visibility.Visible
                       : Visibility.Hidden;
      }
    }
    #region Events handling

    private void Button_Click (object sender, RoutedEventArgs e)
    {
      if (Contact == null)
        return;

      // If GetInstance returns an open window, it is reloaded with this contact. Otherwise a new
      // window is created with the launch pad window.
      var dlg = WindowContactDetails.GetInstance();
      if (dlg == null)
      {
        dlg = WindowContactDetails.Create(Contact, WindowLaunchPad.GetInstance());
      }
      else
      {
        dlg.LoadInfo(Contact);
      }
      
      //Request Contact details from the server when 1XP is not used.
      if (!EndpointManager.IsOneXpsUsed)
      {
      ServiceLocator.Current.GetInstance<IEngine>().
        RequestGetContact(Contact.Id, true);
      }
      dlg.Show();
    }

    #endregion
  }
}
