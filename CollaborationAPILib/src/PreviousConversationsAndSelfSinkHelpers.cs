/*
 * Two COM event sink classes relay callbacks from the previous-conversations manager and from the
 * Self object to managed delegates. Each class implements an event interface and has one public
 * delegate field per callback. Each callback method checks its field and, if it is set, forwards
 * the source and event data unchanged. Both classes also keep an integer cookie that starts at 0
 * and is not read inside these classes.
 */
namespace CollaborationAPILib
{
	using System.Runtime.InteropServices;

	/// <summary>
	/// FHidden hides the type from type library browsers, and ClassInterfaceType.None means COM
	/// sees only the implemented event interface.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class _IPreviousConversationsManagerEvents_SinkHelper : _IPreviousConversationsManagerEvents
	{
		
		/// <summary>
		/// A null field means no subscriber, so the matching callback is silently dropped.
		/// </summary>
		public _IPreviousConversationsManagerEvents_OnConnectionStateChangedEventHandler m_OnConnectionStateChangedDelegate;
		
		public _IPreviousConversationsManagerEvents_OnNewItemCountSinceLastResetChangedEventHandler m_OnNewItemCountSinceLastResetChangedDelegate;
		
		public _IPreviousConversationsManagerEvents_OnItemsAddedEventHandler m_OnItemsAddedDelegate;
		
		public _IPreviousConversationsManagerEvents_OnItemsRemovedEventHandler m_OnItemsRemovedDelegate;
		
		public _IPreviousConversationsManagerEvents_OnItemsModifiedEventHandler m_OnItemsModifiedDelegate;
		
		/// <summary>
		/// The cookie stays 0 from the constructor and nothing in this class changes it.
		/// </summary>
		public int m_dwCookie;

		public void OnConnectionStateChanged(PreviousConversationsManager source, PreviousConversationsManagerConnectionStateChangedEventData eventData)
		{
			// Without this check, a callback arriving with no subscriber would throw a
			// NullReferenceException back toward the COM caller.
			if ((this.m_OnConnectionStateChangedDelegate != null))
			{
				this.m_OnConnectionStateChangedDelegate(source, eventData);
			}
		}

		public void OnNewItemCountSinceLastResetChanged(PreviousConversationsManager source, PreviousConversationsManagerNewItemCountChangedEventData eventData)
		{
			if ((this.m_OnNewItemCountSinceLastResetChangedDelegate != null))
			{
				this.m_OnNewItemCountSinceLastResetChangedDelegate(source, eventData);
			}
		}

		public void OnItemsAdded(PreviousConversationsManager source, PreviousConversationBatchEventData eventData)
		{
			if ((this.m_OnItemsAddedDelegate != null))
			{
				this.m_OnItemsAddedDelegate(source, eventData);
			}
		}

		public void OnItemsRemoved(PreviousConversationsManager source, PreviousConversationBatchEventData eventData)
		{
			if ((this.m_OnItemsRemovedDelegate != null))
			{
				this.m_OnItemsRemovedDelegate(source, eventData);
			}
		}

		public void OnItemsModified(PreviousConversationsManager source, PreviousConversationBatchEventData eventData)
		{
			if ((this.m_OnItemsModifiedDelegate != null))
			{
				this.m_OnItemsModifiedDelegate(source, eventData);
			}
		}

		/// <summary>
		/// The constructor is internal, so only this assembly can create sinks; the explicit zero
		/// and null assignments match the field defaults.
		/// </summary>
		internal _IPreviousConversationsManagerEvents_SinkHelper()
		{
			this.m_dwCookie = 0;
			this.m_OnConnectionStateChangedDelegate = null;
			this.m_OnNewItemCountSinceLastResetChangedDelegate = null;
			this.m_OnItemsAddedDelegate = null;
			this.m_OnItemsRemovedDelegate = null;
			this.m_OnItemsModifiedDelegate = null;
		}
	}

	/// <summary>
	/// This class uses the same forwarding pattern for the two Self callbacks.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class _ISelfEvents_SinkHelper : _ISelfEvents
	{
		
		public _ISelfEvents_OnPhonesChangedEventHandler m_OnPhonesChangedDelegate;
		
		public _ISelfEvents_OnResiliencyModeChangedEventHandler m_OnResiliencyModeChangedDelegate;
		
		public int m_dwCookie;

		public void OnPhonesChanged(Self source, PhonesChangedEventData eventData)
		{
			if ((this.m_OnPhonesChangedDelegate != null))
			{
				this.m_OnPhonesChangedDelegate(source, eventData);
			}
		}

		public void OnResiliencyModeChanged(Self source, ResiliencyModeChangedEventData eventData)
		{
			// As with phone changes, a resiliency callback with no subscriber is ignored.
			if ((this.m_OnResiliencyModeChangedDelegate != null))
			{
				this.m_OnResiliencyModeChangedDelegate(source, eventData);
			}
		}

		internal _ISelfEvents_SinkHelper()
		{
			this.m_dwCookie = 0;
			this.m_OnPhonesChangedDelegate = null;
			this.m_OnResiliencyModeChangedDelegate = null;
		}
	}
}
