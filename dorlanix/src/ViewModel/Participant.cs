/*
 * Wraps one chat participant for data binding: a contact, a user id and an instant-message session
 * state, each raising a change notification when set. The constructor rejects an empty id or a
 * null contact and stores the id as returned by Utility.GetXMPPBaseUserId. Setting SessionState
 * also derives IsTyping, which is true only for COMPOSING.
 */
using System;
using dorlanix.Info.Contacts;
using Galdevia.UCA.SparkManager;
using Contact = dorlanix.Info.Contacts.Contact;

namespace dorlanix.ViewModel
{
	public class Participant:ViewModelBase
	{
		private Contact contact;
        private bool isOnlyParticipant;
		private bool isTyping;
		private InstantMessageSessionState.TYPE sessionState;
		private string userId = string.Empty;
		private bool wasOffline;

		public Contact Contact{ get { return this.contact; } set { this.contact = value; this.OnPropertyChanged("Contact"); } }
		public string UserId{ get { return this.userId; } set { this.userId = value; this.OnPropertyChanged("UserId"); } }
        public bool IsOnlyParticipant { get { return this.isOnlyParticipant; } set { this.isOnlyParticipant = value; this.OnPropertyChanged("IsOnlyParticipant"); } }

        public bool IsTyping { get { return this.isTyping; } set { this.isTyping = value; this.OnPropertyChanged("IsTyping"); } }

		/// <summary>
		/// IsTyping is set and notified before SessionState, so listeners on IsTyping see the new
		/// value first; any state other than COMPOSING clears it.
		/// </summary>
		public InstantMessageSessionState.TYPE SessionState { get { return this.sessionState;} set { this.sessionState = value; this.IsTyping = this.sessionState == InstantMessageSessionState.TYPE.COMPOSING? true:false; this.OnPropertyChanged("SessionState"); } }

		/// <summary>
		/// Unlike the other properties, this setter raises no change notification, so bindings on
		/// WasOffline are not refreshed when it changes.
		/// </summary>
		public bool WasOffline { get { return this.wasOffline; } set { this.wasOffline = value; } }

		public Participant(string userId, Contact contact)
		{
			if (string.IsNullOrEmpty(userId))
			{
				throw new ArgumentException("userId is null or empty");
			}
			if (contact == null)
			{
				throw new ArgumentNullException("contact");
			}
			// The id is stored in the form returned by Utility.GetXMPPBaseUserId, not as it was
			// passed in.
			this.UserId = Utility.GetXMPPBaseUserId(userId);
			this.Contact = contact;
			// Starting as ACTIVE also leaves IsTyping false through the SessionState setter.
			this.SessionState = InstantMessageSessionState.TYPE.ACTIVE;
			this.IsOnlyParticipant = false;
		}
	}
}
