using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using dorlanix.Info;
using dorlanix.Info.Contacts;
using Galdevia.UCA.Logger;
using Galdevia.UCA.SparkManager;
using dorlanix.Config;
using System.Windows;
using Contact = dorlanix.Info.Contacts.Contact;

namespace dorlanix.ViewModel
{
	/// <summary>
	/// Defines a viewmodel for the WindowContactDetails class.
	/// </summary>
	public class WindowContactDetailsViewModel : ViewModelBase
	{
		#region Fields

		private ActionType actionType = ActionType.Update;
		private string business = string.Empty;
		private Contact contact;
		private Contact contactOriginal;
		private IContactsManager contactsManager;
		private string email = string.Empty;
		private string fax = string.Empty;
		private string handle = string.Empty;
		private string home = string.Empty;
		private string home2 = string.Empty;
		private string imaddress = string.Empty;
		private bool isEnterprise;
		private bool isFavorite;
		private bool isFavoriteAllowed;
		private bool isReadOnly;
		private bool isVip;
		private bool isVipAllowed;
		private string mobile = string.Empty;
		private bool showActions;
		private bool showBusiness = true;
		private bool showEmail = true;
		private bool showExtra;
		private bool showFax = true;
		private bool showHandle = true;
		private bool showHome = true;
		private bool showHome2 = true;
		private bool showMobile = true;
		private bool showUserId;
		private bool showWork = true;
		private string title = string.Empty;
		private bool trackPresence;
		private bool trackPresenceAllowed;
		private string windowTitle = string.Empty;
		private string work = string.Empty;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor of WindowContactDetailsViewModel class.
		/// </summary>
		/// <param name="contactsManager">Abstract manager for contacts.</param>
		public WindowContactDetailsViewModel(IContactsManager contactsManager)
		{
			if (contactsManager == null)
			{
				throw new ArgumentNullException("contactsManager");
			}

			this.contactsManager = contactsManager;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets Contact.
		/// </summary>
		public Contact Contact
		{
			get
			{
				return contact;
			}

			set
			{
				contact = value;
				OnPropertyChanged("Contact");
			}
		}

		/// <summary>
		/// Gets or sets ContactOriginal.
		/// </summary>
		public Contact ContactOriginal
		{
			get
			{
				return contactOriginal;
			}

			set
			{
				contactOriginal = value;
				OnPropertyChanged("ContactOriginal");
			}
		}
		/// <summary>
		/// Gets or sets action type.
		/// </summary>
		private ActionType Action
		{
			get
			{
				return actionType;
			}

			set
			{
				actionType = value;
				OnPropertyChanged("IsUpdateAction");
				OnPropertyChanged("ShowDisplayName");
			}
		}
		/// <summary>
		/// Gets is Update Action.
		/// </summary>
		public bool IsUpdateAction
		{
			get
			{
				return Action == ActionType.Update;
			}
		}

		/// <summary>
		/// Gets or sets is readonly.
		/// </summary>
		public bool IsReadOnly
		{
			get { return isReadOnly; }

			set
			{
				isReadOnly = value;
				OnPropertyChanged("IsReadOnly");
			}
		}

		/// <summary>
		/// Gets or sets show work.
		/// </summary>
		public bool ShowWork
		{
			get
			{
				return showWork;
			}

			set
			{
				showWork = value;
				OnPropertyChanged("ShowWork");
			}
		}

		/// <summary>
		/// Gets or sets show mobile.
		/// </summary>
		public bool ShowMobile
		{
			get
			{
				return showMobile;
			}

			set
			{
				showMobile = value;
				OnPropertyChanged("ShowMobile");
			}
		}

		/// <summary>
		/// Gets or sets show home.
		/// </summary>
		public bool ShowHome
		{
			get
			{
				return showHome;
			}

			set
			{
				showHome = value;
				OnPropertyChanged("ShowHome");
			}
		}

		/// <summary>
		/// Gets or sets show home2.
		/// </summary>
		public bool ShowHome2
		{
			get
			{
				return showHome2;
			}

			set
			{
				showHome2 = value;
				OnPropertyChanged("ShowHome2");
			}
		}

		/// <summary>
		/// Gets or sets show fax.
		/// </summary>
		public bool ShowFax
		{
			get
			{
				return showFax;
			}

			set
			{
				showFax = value;
				OnPropertyChanged("ShowFax");
			}
		}

		/// <summary>
		/// Gets or sets show business.
		/// </summary>
		public bool ShowBusiness
		{
			get
			{
				return showBusiness;
			}

			set
			{
				showBusiness = value;
				OnPropertyChanged("ShowBusiness");
			}
		}

		/// <summary>
		/// Gets or sets show email.
		/// </summary>
		public bool ShowEmail
		{
			get
			{
				return showEmail;
			}

			set
			{
				showEmail = value;
				OnPropertyChanged("ShowEmail");
			}
		}

		/// <summary>
		/// Gets or sets show handle.
		/// </summary>
		public bool ShowHandle
		{
			get
			{
				return showHandle;
			}

			set
			{
				showHandle = value;
				OnPropertyChanged("ShowHandle");
			}
		}

		/// <summary>
		/// Gets or sets show extra.
		/// </summary>
		public bool ShowExtra
		{
			get
			{
				return showExtra;
			}

			set
			{
				showExtra = value;
				OnPropertyChanged("ShowExtra");
				OnPropertyChanged("ShowDisplayName");
			}
		}

		/// <summary>
		/// Gets or sets is enterprise contact.
		/// </summary>
		public bool IsEnterprise
		{
			get
			{
				return isEnterprise;
			}

			set
			{
				isEnterprise = value;
				OnPropertyChanged("IsEnterprise");
			}
		}

		/// <summary>
		/// Gets or sets show actions.
		/// </summary>
		public bool ShowActions
		{
			get
			{
				return showActions;
			}

			set
			{
				showActions = value;
				OnPropertyChanged("ShowActions");
			}
		}

		/// <summary>
		/// Gets or sets show user id.
		/// </summary>
		public bool ShowUserId
		{
			get
			{
				return showUserId;
			}

			set
			{
				showUserId = value;
				OnPropertyChanged("ShowUserId");
			}
		}

		/// <summary>
		/// Gets or sets show display name.
		/// </summary>
		public bool ShowDisplayName
		{
			get
			{
				return ShowExtra && IsUpdateAction;
			}
		}

		/// <summary>
		/// Gets or sets title.
		/// </summary>
		public string Title
		{
			get
			{
				return title;
			}

			set
			{
				title = value;
				OnPropertyChanged("Title");
			}
		}

		/// <summary>
		/// Gets or sets primary work number.
		/// </summary>
		public string PrimaryWorkNumber
		{
			get
			{
				// A work number is preferred. A generic number is used only when it still reads as
				// a number after cleaning, so a generic entry holding text is never shown as work.
				string result = GetPrimaryNumber(ContactNumberType.TYPE.PHONE);
				if (string.IsNullOrEmpty(result))
				{
					string data = GetPrimaryNumber(ContactNumberType.TYPE.OTHER);
					if (Utility.IsNumber(Utility.CleanNumber(data)))
					{
						result = data;
					}
				}

				return result;
			}

			// These setters keep no value. They only raise PropertyChanged so bindings re-read the
			// value from the current contact.
			set
			{
				OnPropertyChanged("PrimaryWorkNumber");
			}
		}

		/// <summary>
		/// Gets or sets primary mobile number.
		/// </summary>
		public string PrimaryMobileNumber
		{
			get
			{
				return GetPrimaryNumber(ContactNumberType.TYPE.MOBILE);
			}

			set
			{
				OnPropertyChanged("PrimaryMobileNumber");
			}
		}

		/// <summary>
		/// Gets or sets primary home number.
		/// </summary>
		public string PrimaryHomeNumber
		{
			get
			{
				return GetPrimaryNumber(ContactNumberType.TYPE.HomeHandle);
			}

			set
			{
				OnPropertyChanged("PrimaryHomeNumber");
			}
		}

		/// <summary>
		/// Gets or sets primary email.
		/// </summary>
		public string PrimaryEmail
		{
			get
			{
				return GetPrimaryNumber(ContactNumberType.TYPE.EMailAddress);
			}

			set
			{
				OnPropertyChanged("PrimaryEmail");
			}
		}

		/// <summary>
		/// Gets or sets work number.
		/// </summary>
		public string Work
		{
			get
			{
				return work;
			}

			set
			{
				work = value;
				OnPropertyChanged("Work");
			}
		}

		/// <summary>
		/// Gets or sets mobile number.
		/// </summary>
		public string Mobile
		{
			get
			{
				return mobile;
			}

			set
			{
				mobile = value;
				OnPropertyChanged("Mobile");
			}
		}

		/// <summary>
		/// Gets or sets home number.
		/// </summary>
		public string Home
		{
			get
			{
				return home;
			}

			set
			{
				home = value;
				OnPropertyChanged("Home");
			}
		}

		/// <summary>
		/// Gets or sets home number.
		/// </summary>
		public string Home2
		{
			get
			{
				return home2;
			}

			set
			{
				home2 = value;
				OnPropertyChanged("Home2");
			}
		}

		/// <summary>
		/// Gets or sets fax number.
		/// </summary>
		public string Fax
		{
			get
			{
				return fax;
			}

			set
			{
				fax = value;
				OnPropertyChanged("Fax");
			}
		}

		/// <summary>
		/// Gets or sets business number.
		/// </summary>
		public string Business
		{
			get
			{
				return business;
			}

			set
			{
				business = value;
				OnPropertyChanged("Business");
			}
		}

		/// <summary>
		/// Gets or sets email address.
		/// </summary>
		public string Email
		{
			get
			{
				return email;
			}

			set
			{
				email = value;
				OnPropertyChanged("Email");
			}
		}

		/// <summary>
		/// Gets or sets handle address.
		/// </summary>
		public string Handle
		{
			get
			{
				return handle;
			}

			set
			{
				handle = value;
				OnPropertyChanged("Handle");
			}
		}

		/// <summary>
		/// Gets or sets IM address.
		/// </summary>
		public string IMAddress
		{
			get { return imaddress; }

			set
			{
				imaddress = value;
				Handle = imaddress;
				OnPropertyChanged("IMAddress");
			}
		}

		/// <summary>
		/// Gets or sets VIP indicator.
		/// </summary>
		public bool IsVIP
		{
			get
			{
				return isVip;
			}

			set
			{
				isVip = value;
				OnPropertyChanged("IsVIP");
			}
		}

		/// <summary>
		/// Gets or sets VIP allowed.
		/// </summary>
		public bool IsVIPAllowed
		{
			get
			{
				return isVipAllowed;
			}

			set
			{
				isVipAllowed = value;
				OnPropertyChanged("IsVIPAllowed");
				OnPropertyChanged("ShowOptions");
			}
		}

		/// <summary>
		/// Gets or sets favor indicator.
		/// </summary>
		public bool IsFavorite
		{
			get
			{
				return isFavorite;
			}

			set
			{
				isFavorite = value;
				OnPropertyChanged("IsFavorite");
			}
		}

		/// <summary>
		/// Gets or sets favoring is allowed.
		/// </summary>
		public bool IsFavoriteAllowed
		{
			get
			{
				return isFavoriteAllowed;
			}

			set
			{
				isFavoriteAllowed = value;
				OnPropertyChanged("IsFavoriteAllowed");
				OnPropertyChanged("ShowOptions");
			}
		}

		/// <summary>
		/// Gets choice is allowed.
		/// </summary>
		public bool ShowOptions
		{ 
			get 
			{ 
				return isVipAllowed || IsFavoriteAllowed;
			} 
		}

		/// <summary>
		/// Gets or sets tracking presence is allowed.
		/// </summary>
		public bool TrackPresence
		{
			get
			{
				return trackPresence;
			}

			set
			{
				trackPresence = value;
				OnPropertyChanged("TrackPresence");
			}
		}

		/// <summary>
		/// Gets or sets track presence allowed.
		/// </summary>
		public bool TrackPresenceAllowed
		{
			get
			{
				return trackPresenceAllowed;
			}

			set
			{
				trackPresenceAllowed = value;
				OnPropertyChanged("TrackPresenceAllowed");
			}
		}

		/// <summary>
		/// Gets or sets window title.
		/// </summary>
		public string WindowTitle
		{
			get
			{
				return windowTitle;
			}

			set
			{
				windowTitle = value;
				OnPropertyChanged("WindowTitle");
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Initializes the viewmodel.
		/// </summary>
		/// <returns>True if viewmodel was initialized. False otherwise.</returns>
		public bool Initialize()
		{
			bool result = true;
			contactsManager.ContactsUpdated += ContactsManager_ContactsUpdated;

			return result;
		}

		/// <summary>
		/// Un-initializes the viewmodel.
		/// </summary>
		public void Terminate()
		{
			contactsManager.ContactsUpdated -= ContactsManager_ContactsUpdated;
		}

		/// <summary>
		/// Loads contact to view model.
		/// </summary>
		/// <param name="contact">Contact to load.</param>
		public void LoadInfo(Contact contact)
		{
			if (contact != null)
			{
				Action = ActionType.Update;
				if(EndpointManager.SignalProtocol == etSignalProtocol.SIP && contact.HasHandle)
                    ShowHandle = true;

				//Contacts from My contacts section can be updated
				ShowActions = true;
				// One-X contacts can be favorited only when they are enterprise contacts. Every
				// other loaded contact, and any new contact, can be favorited.
				if (Contact.IsOneXContact(contact))
				{
					if (!contact.IsEnterprise)
					{
						//Non-enterprise contacts can't be favorited
						IsFavoriteAllowed = false;
					}
					else
					{
						//Enterprise contacts can be favorited
						IsFavoriteAllowed = true;
					}
				}
				else
				{
					//Other contacts can be favorited
					IsFavoriteAllowed = true;
				}

				//Update title
				Title = Utility.GetResourceString("String_LabelContactDetails");

				//Update window data
				Update(contact);
			}
			else
			{
				Action = ActionType.Add;
				ShowActions = false;
				IsFavoriteAllowed = true;

				Title = Utility.GetResourceString("String_LabelAddContact");
				Update(null);

				IsReadOnly = false;
			}

			// This runs for both Add and Update, so ShowDisplayName is recalculated after Action
			// is set.
			ShowExtra = Contact.IsOneXContact(contact);

			// This reads the Contact property set by Update, not the parameter. In Add mode the
			// parameter is null, so contact.Handle on the next lines would only be reached if the
			// new empty Contact reported HasHandle.
			if (Contact.HasHandle)
			{
				Title = Utility.GetResourceString("String_LabelAddFavoriteContact");
				Handle = contact.Handle;
				ShowHandle = true;
				ShowEmail = true;
			}
			else
			{
				ShowHandle = true;
				// These fields are already set in Update. The reassignment keeps them consistent
				// after the title and handle changes above.
				Work = PrimaryWorkNumber;
				Home = PrimaryHomeNumber;
				Mobile = PrimaryMobileNumber;
				Email = PrimaryEmail;
			}
		}

		/// <summary>
		/// Updates contact.
		/// </summary>
		/// <param name="contact">Contact to update.</param>
		public void UpdateInfo(Contact contact)
		{
			if (contact == null)
			{
				return;
			}

			if (Contact == null)
			{
				return;
			}

			// Only an open existing contact is refreshed. Enterprise contacts (Id above 0) are
			// matched by Id, all others by OneXId.
			if (actionType == ActionType.Update)
			{
				if (Contact.Id > 0)
				{
					// enterprise contacts in My Contacts
					if (contact.Id != Contact.Id)
					{
						return;
					}
				}
				else if (Contact.OneXId != contact.OneXId)
				{
					return;
				}

				Update(contact);
			}
		}

		/// <summary>
		/// Checks if list of contact ids contains current contact.
		/// </summary>
		/// <param name="idList">List of contact ids.</param>
		/// <returns>True if list contains current contact. False otherwise.</returns>
		public bool IsDeleted(int[] idList)
		{
			// In Add mode the window never counts as deleted. Only contacts with a positive Id are
			// matched against the list, so contacts known only by OneXId never match here.
			bool result = false;
			if (Action != ActionType.Add)
			{
				if (idList != null)
				{
					foreach (int id in idList)
					{
						if (Contact.Id > 0)
						{
							// enterprise contacts in My Contacts
							if (Contact.Id == id)
							{
								result = true;
							}
						}
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Checks if list of contact ids contains current contact.
		/// </summary>
		/// <param name="contact">Contact to check.</param>
		/// <returns>True if list contains current contact. False otherwise.</returns>
		public bool IsDeleted(Contact contact)
		{
			bool result = false;
			if (contact != null && IsUpdateAction)
			{
				if (Contact.Id > 0)
				{
					// enterprise contacts in My Contacts
					if (Contact.Id == contact.Id)
					{
						result = true;
					}
				}
				else if (Contact.OneXId.Equals(contact.OneXId))
				{
					result = true;
				}
			}

			return result;
		}

		/// <summary>
		/// Checks if contact from search results.
		/// </summary>
		/// <returns>True if contact from search results. False otherwise.</returns>
		public bool IsSearchResult()
		{
			// An Id of -1 marks a contact that came from search results rather than the stored
			// list.
			return Contact.Id == -1;
		}

		/// <summary>
		/// Saves the changes.
		/// </summary>
		public void Save()
		{
			// Update passes the edited contact together with the original so the manager can
			// compare them. Add has no original to pass.
			if (actionType == ActionType.Update)
			{
				contactsManager.UpdateContact(contact, contactOriginal, true,
					IsFavorite,
					IsVIP,
					null,
					Handle, Home, Email, Work, Mobile,
					UserConfigManager.Display.ContactDisplayNameFormatFirstLast);
			}
			else
			{
				contactsManager.AddContact(contact, IsFavorite,
					Handle, Home, Email, Work, Mobile,
					UserConfigManager.Display.ContactDisplayNameFormatFirstLast);
			}
		}

		/// <summary>
		/// Updates properties.
		/// </summary>
		/// <param name="contact">Contact to update.</param>
		public void Update(Contact contact)
		{
			// Enterprise contacts are edited in place, other contacts are edited on a copy so that
			// ContactOriginal keeps the values passed to UpdateContact on save.
			ContactOriginal = contact;

			if (ContactOriginal == null)
			{
				// A null contact means Add mode, so editing starts from an empty Contact.
				Contact = new Contact();
			}
			else if (ContactOriginal.IsEnterprise)
			{
				Contact = contact;
			}
			else if (ContactOriginal != null)
			{
				Contact = Contact.Copy(contactOriginal);
			}

			// The handle falls back to the screen-name number when the contact has no Handle set.
			Handle = Contact.Handle;
			if (string.IsNullOrEmpty(Handle))
			{
				Handle = Contact.GetPrimaryNumber(ContactNumberType.TYPE.IMHandle);
			}

			// A PPM handle is not shown as an IM address, so IMAddress stays empty for it. Setting
			// IMAddress also overwrites Handle.
			if (Utility.IsPPMHandle(Handle))
			{
				IMAddress = string.Empty;
			}
			else
			{
				IMAddress = Handle;
			}

			Work = PrimaryWorkNumber;
			Mobile = PrimaryMobileNumber;
			Home = PrimaryHomeNumber;
			Email = PrimaryEmail;

			IsVIPAllowed = Contact.IsOneXContact(Contact)
				&& Contact.IsEnterprise;

			IsVIP = Contact.IsVIP;

			// Outlook contacts are never shown as favorites, whatever their own flag says.
			if (Contact.DataSource == ContactDataSource.TYPE.TYPE_OUTLOOK_CONTACT)
			{
				IsFavorite = false;
			}
			else
			{
				IsFavorite = Contact.IsFavorite;
			}

			// Contacts from the one-X directory, server directory contacts, and, when updating,
			// contacts without a positive Id (search results use -1) are shown read-only.
			IsReadOnly = Contact.IsOneXContact(Contact)
				|| ((actionType != ActionType.Add)
				&& Contact.Id < 1)
				|| Contact.DataSource == ContactDataSource.TYPE.TYPE_SERVER_DIR;
		}

		/// <summary>
		/// This starts as Update and is switched to Add in LoadInfo when a null contact is loaded.
		/// </summary>
		private enum ActionType : int
		{
			Add = 0,
			Update = 1
		}
		#endregion

		#region Methods

		/// <summary>
		/// The loop skips updated contacts that do not match the open one, so a matching contact
		/// later in the batch is still applied.
		/// </summary>
		private void UpdateInfo(IEnumerable<Contact> contacts)
		{
			foreach (Contact updatedContact in contacts)
			{
				if (updatedContact != null)
				{
					if (Contact != null)
					{
						if (actionType == ActionType.Update)
						{
							if (Contact.Id > 0)
							{
								// enterprise contacts in My Contacts
								if (updatedContact.Id != Contact.Id)
								{
									continue;
								}
							}
							else if (updatedContact.OneXId != Contact.OneXId)
							{
								continue;
							}

							// The window switches to the updated instance, then Update makes its
							// own copy or reference from it.
							Contact = updatedContact;

							Update(Contact);
						}
					}
				}
			}
		}

		/// <summary>
		/// This reads the field, not the property, and returns an empty string while no contact is
		/// loaded.
		/// </summary>
		private string GetPrimaryNumber(ContactNumberType.TYPE numberType)
		{
			string result = string.Empty;
			if (contact != null)
			{
				result = contact.GetPrimaryNumber(numberType);
			}

			return result;
		}

		private void UpdateNumberList()
		{
			if (contact == null)
			{
				return;
			}

			bool workUpdated = false;
			bool mobileUpdated = false;
			bool homeUpdated = false;
			bool emailUpdated = false;
			bool handleUpdated = false;

			Collection<ContactNumber> numbers = new Collection<ContactNumber>();
			if (contact.Numbers != null)
			{
				foreach (ContactNumber number in contact.Numbers)
				{
					switch (number.type)
					{
						case ContactNumberType.TYPE.IMHandle:
							handleUpdated = true;
							if (Contact.IsImHandle(number)
								&& !Handle.Contains<char>('@')
								&& number.data.Contains<char>('@')
								&& !string.IsNullOrEmpty(Handle))
							{
								// use service number as domain for IM Address
								number.data = Handle + number.data.Substring(number.data.IndexOf('@'));
							}
							else
							{
								number.data = Format(Handle);
							}

							break;

						case ContactNumberType.TYPE.PHONE:
							workUpdated = true;
							number.data = Format(Work);
							break;

						case ContactNumberType.TYPE.MOBILE:
							mobileUpdated = true;
							number.data = Format(Mobile);
							break;

						case ContactNumberType.TYPE.HomeHandle:
							homeUpdated = true;
							number.data = Format(Home);
							break;

						case ContactNumberType.TYPE.EMailAddress:
							emailUpdated = true;
							number.data = Format(Email);
							break;
						// TYPE_NONE entries are dropped from the rebuilt list because continue
						// skips the add below.
						case ContactNumberType.TYPE.UNKNOWN:
							continue;
					}

					// Any field cleared by the user drops its existing entry, so an empty value
					// removes the number.
					if (number.data != "")
					{
						numbers.Add(number);
					}
				}
			}

			// Fields that had no existing entry of their type are appended as new entries, but
			// only when they are not empty after formatting.
			if (!workUpdated && Work != "")
			{
				ContactNumber number = new ContactNumber();
				number.type = ContactNumberType.TYPE.PHONE;
				number.data = Format(Work);
				if (number.data != "")
				{
					numbers.Add(number);
				}
			}

			if (!mobileUpdated && Mobile != "")
			{
				ContactNumber number = new ContactNumber();
				number.type = ContactNumberType.TYPE.MOBILE;
				number.data = Format(Mobile);
				if (number.data != "")
				{
					numbers.Add(number);
				}
			}

			if (!homeUpdated && Home != "")
			{
				ContactNumber number = new ContactNumber();
				number.type = ContactNumberType.TYPE.HomeHandle;
				number.data = Format(Home);
				if (number.data != "")
				{
					numbers.Add(number);
				}
			}

			if (!emailUpdated && Email != "")
			{
				ContactNumber number = new ContactNumber();
				number.type = ContactNumberType.TYPE.EMailAddress;
				number.data = Format(Email);
				if (number.data != "")
				{
					numbers.Add(number);
				}
			}

			if (!handleUpdated && Handle != "")
			{
				ContactNumber number = new ContactNumber();
				number.type = ContactNumberType.TYPE.IMHandle;
				number.data = Format(Handle);
				if (number.data != "")
				{
					numbers.Add(number);
				}

				// The contact is marked as having a handle only when a new screen-name entry is
				// created here, not when an existing one is rewritten.
				contact.Handle = Handle;
				contact.HasHandle = true;
			}

			// This replaces the whole number list, including entries of types the switch leaves
			// unchanged.
			contact.Numbers = numbers;
		}

		private string Format(string data)
		{
			return Contact.FormatData(data);
		}

		private void ContactsManager_ContactsUpdated(object source, ContactsUpdatedEventArgs e)
		{
			// In Add mode there is no stored contact to match, so server updates are ignored.
			if (actionType != ActionType.Add)
			{
				UpdateInfo(e.Contacts);
			}
		}

		#endregion
	}
}
