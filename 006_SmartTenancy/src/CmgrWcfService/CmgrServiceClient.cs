namespace CmgrWcfService
{
	using System.ServiceModel;
	using System = global::System;

	/// <summary>
	/// CmgrService
	/// </summary>
	[System.Diagnostics.DebuggerStepThroughAttribute]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
	public class CmgrServiceClient : System.ServiceModel.ClientBase<ICmgrService>, ICmgrService
	{
		private BeginOperationDelegate onBeginGetConfigurationDelegate;
		private EndOperationDelegate onEndGetConfigurationDelegate;
		private System.Threading.SendOrPostCallback onGetConfigurationCompletedDelegate;
		private BeginOperationDelegate onBeginIsValidUserDelegate;
		private EndOperationDelegate onEndIsValidUserDelegate;
		private System.Threading.SendOrPostCallback onIsValidUserCompletedDelegate;
		private BeginOperationDelegate onBeginUpdateProfileDelegate;
		private EndOperationDelegate onEndUpdateProfileDelegate;
		private System.Threading.SendOrPostCallback onUpdateProfileCompletedDelegate;
		private BeginOperationDelegate onBeginLogoutParticipantDelegate;
		private EndOperationDelegate onEndLogoutParticipantDelegate;
		private System.Threading.SendOrPostCallback onLogoutParticipantCompletedDelegate;
		private BeginOperationDelegate onBeginGetServiceParticipantDelegate;
		private EndOperationDelegate onEndGetServiceParticipantDelegate;
		private System.Threading.SendOrPostCallback onGetServiceParticipantCompletedDelegate;
		private BeginOperationDelegate onBeginGetUnreadMessageCountDelegate;
		private EndOperationDelegate onEndGetUnreadMessageCountDelegate;
		private System.Threading.SendOrPostCallback onGetUnreadMessageCountCompletedDelegate;
		private BeginOperationDelegate onBeginGetMessagesDelegate;
		private EndOperationDelegate onEndGetMessagesDelegate;
		private System.Threading.SendOrPostCallback onGetMessagesCompletedDelegate;
		private BeginOperationDelegate onBeginGetUnReadMessagesDelegate;
		private EndOperationDelegate onEndGetUnReadMessagesDelegate;
		private System.Threading.SendOrPostCallback onGetUnReadMessagesCompletedDelegate;
		private BeginOperationDelegate onBeginGetMessageDelegate;
		private EndOperationDelegate onEndGetMessageDelegate;
		private System.Threading.SendOrPostCallback onGetMessageCompletedDelegate;
		private BeginOperationDelegate onBeginTriggerWorkflowDelegate;
		private EndOperationDelegate onEndTriggerWorkflowDelegate;
		private System.Threading.SendOrPostCallback onTriggerWorkflowCompletedDelegate;
		private BeginOperationDelegate onBeginCheckIfDeviceRegisteredDelegate;
		private EndOperationDelegate onEndCheckIfDeviceRegisteredDelegate;
		private System.Threading.SendOrPostCallback onCheckIfDeviceRegisteredCompletedDelegate;
		private BeginOperationDelegate onBeginRegisterDeviceDelegate;
		private EndOperationDelegate onEndRegisterDeviceDelegate;
		private System.Threading.SendOrPostCallback onRegisterDeviceCompletedDelegate;
		private BeginOperationDelegate onBeginUnRegisterDeviceDelegate;
		private EndOperationDelegate onEndUnRegisterDeviceDelegate;
		private System.Threading.SendOrPostCallback onUnRegisterDeviceCompletedDelegate;
		private BeginOperationDelegate onBeginGetBalanceDelegate;
		private EndOperationDelegate onEndGetBalanceDelegate;
		private System.Threading.SendOrPostCallback onGetBalanceCompletedDelegate;
		private BeginOperationDelegate onBeginDownloadDocumentDelegate;
		private EndOperationDelegate onEndDownloadDocumentDelegate;
		private System.Threading.SendOrPostCallback onDownloadDocumentCompletedDelegate;
		private BeginOperationDelegate onBeginGetDocumentWithoutDataDelegate;
		private EndOperationDelegate onEndGetDocumentWithoutDataDelegate;
		private System.Threading.SendOrPostCallback onGetDocumentWithoutDataCompletedDelegate;
		private BeginOperationDelegate onBeginGetTransactionsDelegate;
		private EndOperationDelegate onEndGetTransactionsDelegate;
		private System.Threading.SendOrPostCallback onGetTransactionsCompletedDelegate;
		private BeginOperationDelegate onBeginGetRepairsDelegate;
		private EndOperationDelegate onEndGetRepairsDelegate;
		private System.Threading.SendOrPostCallback onGetRepairsCompletedDelegate;
		private BeginOperationDelegate onBeginSetMessageFromResponseDelegate;
		private EndOperationDelegate onEndSetMessageFromResponseDelegate;
		private System.Threading.SendOrPostCallback onSetMessageFromResponseCompletedDelegate;
		private BeginOperationDelegate onBeginGetParticipantsAsStaffDelegate;
		private EndOperationDelegate onEndGetParticipantsAsStaffDelegate;
		private System.Threading.SendOrPostCallback onGetParticipantsAsStaffCompletedDelegate;
		private BeginOperationDelegate onBeginGetHouseholdParticipantsDelegate;
		private EndOperationDelegate onEndGetHouseholdParticipantsDelegate;
		private System.Threading.SendOrPostCallback onGetHouseholdParticipantsCompletedDelegate;
		private BeginOperationDelegate onBeginGetConfigurationNamesDelegate;
		private EndOperationDelegate onEndGetConfigurationNamesDelegate;
		private System.Threading.SendOrPostCallback onGetConfigurationNamesCompletedDelegate;
		private BeginOperationDelegate onBeginAddContactLogDelegate;
		private EndOperationDelegate onEndAddContactLogDelegate;
		private System.Threading.SendOrPostCallback onAddContactLogCompletedDelegate;
		private BeginOperationDelegate onBeginGetAllContactLogEntriesDelegate;
		private EndOperationDelegate onEndGetAllContactLogEntriesDelegate;
		private System.Threading.SendOrPostCallback onGetAllContactLogEntriesCompletedDelegate;
		private BeginOperationDelegate onBeginOpenDelegate;
		private EndOperationDelegate onEndOpenDelegate;
		private System.Threading.SendOrPostCallback onOpenCompletedDelegate;
		private BeginOperationDelegate onBeginCloseDelegate;
		private EndOperationDelegate onEndCloseDelegate;
		private System.Threading.SendOrPostCallback onCloseCompletedDelegate;

		public CmgrServiceClient()
		{
		}
		public CmgrServiceClient(string endpointConfigurationName)
			: base(endpointConfigurationName)
		{
		}
		public CmgrServiceClient(string endpointConfigurationName, string remoteAddress)
			: base(endpointConfigurationName, remoteAddress)
		{
		}
		public CmgrServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress)
			: base(endpointConfigurationName, remoteAddress)
		{
		}
		public CmgrServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress)
			: base(binding, remoteAddress)
		{
		}

		public System.Net.CookieContainer CookieContainer 
		{
			get 
			{
				System.ServiceModel.Channels.IHttpCookieContainerManager httpCookieContainerManager = this.InnerChannel.GetProperty<System.ServiceModel.Channels.IHttpCookieContainerManager>();
				return (null != httpCookieContainerManager) ? httpCookieContainerManager.CookieContainer : null;
			}
			set
			{
				System.ServiceModel.Channels.IHttpCookieContainerManager httpCookieContainerManager = this.InnerChannel.GetProperty<System.ServiceModel.Channels.IHttpCookieContainerManager>();
				if (null != httpCookieContainerManager)
					httpCookieContainerManager.CookieContainer = value;
				else
					throw new System.InvalidOperationException("Unable to set the CookieContainer. Please make sure the binding contains an HttpCookieContainerBindingElement.");
			}
		}

		public event System.EventHandler<GetConfigurationCompletedEventArgs> GetConfigurationCompleted;
		public event System.EventHandler<IsValidUserCompletedEventArgs> IsValidUserCompleted;
		public event System.EventHandler<UpdateProfileCompletedEventArgs> UpdateProfileCompleted;
		public event System.EventHandler<LogoutParticipantCompletedEventArgs> LogoutParticipantCompleted;
		public event System.EventHandler<GetServiceParticipantCompletedEventArgs> GetServiceParticipantCompleted;
		public event System.EventHandler<GetUnreadMessageCountCompletedEventArgs> GetUnreadMessageCountCompleted;
		public event System.EventHandler<GetMessagesCompletedEventArgs> GetMessagesCompleted;
		public event System.EventHandler<GetUnReadMessagesCompletedEventArgs> GetUnReadMessagesCompleted;
		public event System.EventHandler<GetMessageCompletedEventArgs> GetMessageCompleted;
		public event System.EventHandler<TriggerWorkflowCompletedEventArgs> TriggerWorkflowCompleted;
		public event System.EventHandler<CheckIfDeviceRegisteredCompletedEventArgs> CheckIfDeviceRegisteredCompleted;
		public event System.EventHandler<RegisterDeviceCompletedEventArgs> RegisterDeviceCompleted;
		public event System.EventHandler<UnRegisterDeviceCompletedEventArgs> UnRegisterDeviceCompleted;
		public event System.EventHandler<GetBalanceCompletedEventArgs> GetBalanceCompleted;
		public event System.EventHandler<DownloadDocumentCompletedEventArgs> DownloadDocumentCompleted;
		public event System.EventHandler<GetDocumentWithoutDataCompletedEventArgs> GetDocumentWithoutDataCompleted;
		public event System.EventHandler<GetTransactionsCompletedEventArgs> GetTransactionsCompleted;
		public event System.EventHandler<GetRepairsCompletedEventArgs> GetRepairsCompleted;
		public event System.EventHandler<SetMessageFromResponseCompletedEventArgs> SetMessageFromResponseCompleted;
		public event System.EventHandler<GetParticipantsAsStaffCompletedEventArgs> GetParticipantsAsStaffCompleted;
		public event System.EventHandler<GetHouseholdParticipantsCompletedEventArgs> GetHouseholdParticipantsCompleted;
		public event System.EventHandler<GetConfigurationNamesCompletedEventArgs> GetConfigurationNamesCompleted;
		public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> AddContactLogCompleted;
		public event System.EventHandler<GetAllContactLogEntriesCompletedEventArgs> GetAllContactLogEntriesCompleted;
		public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> OpenCompleted;
		public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> CloseCompleted;

		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.IAsyncResult ICmgrService.BeginGetConfiguration(string refernce, System.AsyncCallback callback, object asyncState)
		{
			return base.Channel.BeginGetConfiguration(refernce, callback, asyncState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		CmgrWcfService.SmartConfiguration ICmgrService.EndGetConfiguration(System.IAsyncResult result)
		{
			return base.Channel.EndGetConfiguration(result);
		}
		
		private System.IAsyncResult OnBeginGetConfiguration(object[] inValues, System.AsyncCallback callback, object asyncState)
		{
			string refernce = ((string)(inValues[0]));
			return ((ICmgrService)(this)).BeginGetConfiguration(refernce, callback, asyncState);
		}

		private object[] OnEndGetConfiguration(System.IAsyncResult result)
		{
			CmgrWcfService.SmartConfiguration retVal = ((ICmgrService)(this)).EndGetConfiguration(result);
			return new object[] {
			        retVal};
		}

		private void OnGetConfigurationCompleted(object state)
		{
			if ((this.GetConfigurationCompleted != null))
			{
				ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs e = ((ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs)(state));
				this.GetConfigurationCompleted(this, new GetConfigurationCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
			}
		}
		
		public void GetConfigurationAsync(string refernce)
		{
			this.GetConfigurationAsync(refernce, ((object)(null)));
		}

		public void GetConfigurationAsync(string refernce, object userState)
		{
			if ((this.onBeginGetConfigurationDelegate == null))
			{
				this.onBeginGetConfigurationDelegate = new BeginOperationDelegate(this.OnBeginGetConfiguration);
			}
			if ((this.onEndGetConfigurationDelegate == null))
			{
				this.onEndGetConfigurationDelegate = new EndOperationDelegate(this.OnEndGetConfiguration);
			}
			if ((this.onGetConfigurationCompletedDelegate == null))
			{
				this.onGetConfigurationCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetConfigurationCompleted);
			}
			base.InvokeAsync(this.onBeginGetConfigurationDelegate, new object[] {
			            refernce}, this.onEndGetConfigurationDelegate, this.onGetConfigurationCompletedDelegate, userState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.IAsyncResult ICmgrService.BeginIsValidUser(string TenancyRef, string Password, string configname, System.AsyncCallback callback, object asyncState)
		{
			return base.Channel.BeginIsValidUser(TenancyRef, Password, configname, callback, asyncState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		CmgrWcfService.ParticipantValidation ICmgrService.EndIsValidUser(System.IAsyncResult result)
		{
			return base.Channel.EndIsValidUser(result);
		}
		
		private System.IAsyncResult OnBeginIsValidUser(object[] inValues, System.AsyncCallback callback, object asyncState)
		{
			string TenancyRef = ((string)(inValues[0]));
			string Password = ((string)(inValues[1]));
			string configname = ((string)(inValues[2]));
			return ((ICmgrService)(this)).BeginIsValidUser(TenancyRef, Password, configname, callback, asyncState);
		}

		private object[] OnEndIsValidUser(System.IAsyncResult result)
		{
			CmgrWcfService.ParticipantValidation retVal = ((ICmgrService)(this)).EndIsValidUser(result);
			return new object[] {
			        retVal};
		}

		private void OnIsValidUserCompleted(object state)
		{
			if ((this.IsValidUserCompleted != null))
			{
				ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs e = ((ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs)(state));
				this.IsValidUserCompleted(this, new IsValidUserCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
			}
		}
		
		public void IsValidUserAsync(string TenancyRef, string Password, string configname)
		{
			this.IsValidUserAsync(TenancyRef, Password, configname, ((object)(null)));
		}

		public void IsValidUserAsync(string TenancyRef, string Password, string configname, object userState)
		{
			if ((this.onBeginIsValidUserDelegate == null))
			{
				this.onBeginIsValidUserDelegate = new BeginOperationDelegate(this.OnBeginIsValidUser);
			}
			if ((this.onEndIsValidUserDelegate == null))
			{
				this.onEndIsValidUserDelegate = new EndOperationDelegate(this.OnEndIsValidUser);
			}
			if ((this.onIsValidUserCompletedDelegate == null))
			{
				this.onIsValidUserCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnIsValidUserCompleted);
			}
			base.InvokeAsync(this.onBeginIsValidUserDelegate, new object[] {
			            TenancyRef,
			            Password,
			            configname}, this.onEndIsValidUserDelegate, this.onIsValidUserCompletedDelegate, userState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.IAsyncResult ICmgrService.BeginUpdateProfile(CmgrWcfService.ParticipantField[] fields, System.Guid id, bool isStaff, System.AsyncCallback callback, object asyncState)
		{
			return base.Channel.BeginUpdateProfile(fields, id, isStaff, callback, asyncState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		bool ICmgrService.EndUpdateProfile(System.IAsyncResult result)
		{
			return base.Channel.EndUpdateProfile(result);
		}
		
		private System.IAsyncResult OnBeginUpdateProfile(object[] inValues, System.AsyncCallback callback, object asyncState)
		{
			CmgrWcfService.ParticipantField[] fields = ((CmgrWcfService.ParticipantField[])(inValues[0]));
			System.Guid id = ((System.Guid)(inValues[1]));
			bool isStaff = ((bool)(inValues[2]));
			return ((ICmgrService)(this)).BeginUpdateProfile(fields, id, isStaff, callback, asyncState);
		}

		private object[] OnEndUpdateProfile(System.IAsyncResult result)
		{
			bool retVal = ((ICmgrService)(this)).EndUpdateProfile(result);
			return new object[] {
			        retVal};
		}

		private void OnUpdateProfileCompleted(object state)
		{
			if ((this.UpdateProfileCompleted != null))
			{
				ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs e = ((ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs)(state));
				this.UpdateProfileCompleted(this, new UpdateProfileCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
			}
		}
		
		public void UpdateProfileAsync(CmgrWcfService.ParticipantField[] fields, System.Guid id, bool isStaff)
		{
			this.UpdateProfileAsync(fields, id, isStaff, ((object)(null)));
		}

		public void UpdateProfileAsync(CmgrWcfService.ParticipantField[] fields, System.Guid id, bool isStaff, object userState)
		{
			if ((this.onBeginUpdateProfileDelegate == null))
			{
				this.onBeginUpdateProfileDelegate = new BeginOperationDelegate(this.OnBeginUpdateProfile);
			}
			if ((this.onEndUpdateProfileDelegate == null))
			{
				this.onEndUpdateProfileDelegate = new EndOperationDelegate(this.OnEndUpdateProfile);
			}
			if ((this.onUpdateProfileCompletedDelegate == null))
			{
				this.onUpdateProfileCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUpdateProfileCompleted);
			}
			base.InvokeAsync(this.onBeginUpdateProfileDelegate, new object[] {
			            fields,
			            id,
			            isStaff}, this.onEndUpdateProfileDelegate, this.onUpdateProfileCompletedDelegate, userState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.IAsyncResult ICmgrService.BeginLogoutParticipant(System.Guid participantId, System.AsyncCallback callback, object asyncState)
		{
			return base.Channel.BeginLogoutParticipant(participantId, callback, asyncState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		bool ICmgrService.EndLogoutParticipant(System.IAsyncResult result)
		{
			return base.Channel.EndLogoutParticipant(result);
		}
		
		private System.IAsyncResult OnBeginLogoutParticipant(object[] inValues, System.AsyncCallback callback, object asyncState)
		{
			System.Guid participantId = ((System.Guid)(inValues[0]));
			return ((ICmgrService)(this)).BeginLogoutParticipant(participantId, callback, asyncState);
		}

		private object[] OnEndLogoutParticipant(System.IAsyncResult result)
		{
			bool retVal = ((ICmgrService)(this)).EndLogoutParticipant(result);
			return new object[] {
			        retVal};
		}

		private void OnLogoutParticipantCompleted(object state)
		{
			if ((this.LogoutParticipantCompleted != null))
			{
				ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs e = ((ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs)(state));
				this.LogoutParticipantCompleted(this, new LogoutParticipantCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
			}
		}
		
		public void LogoutParticipantAsync(System.Guid participantId)
		{
			this.LogoutParticipantAsync(participantId, ((object)(null)));
		}

		public void LogoutParticipantAsync(System.Guid participantId, object userState)
		{
			if ((this.onBeginLogoutParticipantDelegate == null))
			{
				this.onBeginLogoutParticipantDelegate = new BeginOperationDelegate(this.OnBeginLogoutParticipant);
			}
			if ((this.onEndLogoutParticipantDelegate == null))
			{
				this.onEndLogoutParticipantDelegate = new EndOperationDelegate(this.OnEndLogoutParticipant);
			}
			if ((this.onLogoutParticipantCompletedDelegate == null))
			{
				this.onLogoutParticipantCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnLogoutParticipantCompleted);
			}
			base.InvokeAsync(this.onBeginLogoutParticipantDelegate, new object[] {
			            participantId}, this.onEndLogoutParticipantDelegate, this.onLogoutParticipantCompletedDelegate, userState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.IAsyncResult ICmgrService.BeginGetServiceParticipant(System.Guid id, System.AsyncCallback callback, object asyncState)
		{
			return base.Channel.BeginGetServiceParticipant(id, callback, asyncState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		CmgrWcfService.ParticipantField[] ICmgrService.EndGetServiceParticipant(System.IAsyncResult result)
		{
			return base.Channel.EndGetServiceParticipant(result);
		}
		
		private System.IAsyncResult OnBeginGetServiceParticipant(object[] inValues, System.AsyncCallback callback, object asyncState)
		{
			System.Guid id = ((System.Guid)(inValues[0]));
			return ((ICmgrService)(this)).BeginGetServiceParticipant(id, callback, asyncState);
		}

		private object[] OnEndGetServiceParticipant(System.IAsyncResult result)
		{
			CmgrWcfService.ParticipantField[] retVal = ((ICmgrService)(this)).EndGetServiceParticipant(result);
			return new object[] {
			        retVal};
		}

		private void OnGetServiceParticipantCompleted(object state)
		{
			if ((this.GetServiceParticipantCompleted != null))
			{
				ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs e = ((ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs)(state));
				this.GetServiceParticipantCompleted(this, new GetServiceParticipantCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
			}
		}
		
		public void GetServiceParticipantAsync(System.Guid id)
		{
			this.GetServiceParticipantAsync(id, ((object)(null)));
		}

		public void GetServiceParticipantAsync(System.Guid id, object userState)
		{
			if ((this.onBeginGetServiceParticipantDelegate == null))
			{
				this.onBeginGetServiceParticipantDelegate = new BeginOperationDelegate(this.OnBeginGetServiceParticipant);
			}
			if ((this.onEndGetServiceParticipantDelegate == null))
			{
				this.onEndGetServiceParticipantDelegate = new EndOperationDelegate(this.OnEndGetServiceParticipant);
			}
			if ((this.onGetServiceParticipantCompletedDelegate == null))
			{
				this.onGetServiceParticipantCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetServiceParticipantCompleted);
			}
			base.InvokeAsync(this.onBeginGetServiceParticipantDelegate, new object[] {
			            id}, this.onEndGetServiceParticipantDelegate, this.onGetServiceParticipantCompletedDelegate, userState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.IAsyncResult ICmgrService.BeginGetUnreadMessageCount(System.Guid participantId, System.AsyncCallback callback, object asyncState)
		{
			return base.Channel.BeginGetUnreadMessageCount(participantId, callback, asyncState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		int ICmgrService.EndGetUnreadMessageCount(System.IAsyncResult result)
		{
			return base.Channel.EndGetUnreadMessageCount(result);
		}
		
		private System.IAsyncResult OnBeginGetUnreadMessageCount(object[] inValues, System.AsyncCallback callback, object asyncState)
		{
			System.Guid participantId = ((System.Guid)(inValues[0]));
			return ((ICmgrService)(this)).BeginGetUnreadMessageCount(participantId, callback, asyncState);
		}

		private object[] OnEndGetUnreadMessageCount(System.IAsyncResult result)
		{
			int retVal = ((ICmgrService)(this)).EndGetUnreadMessageCount(result);
			return new object[] {
			        retVal};
		}

		private void OnGetUnreadMessageCountCompleted(object state)
		{
			if ((this.GetUnreadMessageCountCompleted != null))
			{
				ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs e = ((ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs)(state));
				this.GetUnreadMessageCountCompleted(this, new GetUnreadMessageCountCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
			}
		}
		
		public void GetUnreadMessageCountAsync(System.Guid participantId)
		{
			this.GetUnreadMessageCountAsync(participantId, ((object)(null)));
		}

		public void GetUnreadMessageCountAsync(System.Guid participantId, object userState)
		{
			if ((this.onBeginGetUnreadMessageCountDelegate == null))
			{
				this.onBeginGetUnreadMessageCountDelegate = new BeginOperationDelegate(this.OnBeginGetUnreadMessageCount);
			}
			if ((this.onEndGetUnreadMessageCountDelegate == null))
			{
				this.onEndGetUnreadMessageCountDelegate = new EndOperationDelegate(this.OnEndGetUnreadMessageCount);
			}
			if ((this.onGetUnreadMessageCountCompletedDelegate == null))
			{
				this.onGetUnreadMessageCountCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetUnreadMessageCountCompleted);
			}
			base.InvokeAsync(this.onBeginGetUnreadMessageCountDelegate, new object[] {
			            participantId}, this.onEndGetUnreadMessageCountDelegate, this.onGetUnreadMessageCountCompletedDelegate, userState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.IAsyncResult ICmgrService.BeginGetMessages(System.Guid participantId, System.AsyncCallback callback, object asyncState)
		{
			return base.Channel.BeginGetMessages(participantId, callback, asyncState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		CmgrWcfService.SmartPhoneMessage[] ICmgrService.EndGetMessages(System.IAsyncResult result)
		{
			return base.Channel.EndGetMessages(result);
		}
		
		private System.IAsyncResult OnBeginGetMessages(object[] inValues, System.AsyncCallback callback, object asyncState)
		{
			System.Guid participantId = ((System.Guid)(inValues[0]));
			return ((ICmgrService)(this)).BeginGetMessages(participantId, callback, asyncState);
		}

		private object[] OnEndGetMessages(System.IAsyncResult result)
		{
			CmgrWcfService.SmartPhoneMessage[] retVal = ((ICmgrService)(this)).EndGetMessages(result);
			return new object[] {
			        retVal};
		}

		private void OnGetMessagesCompleted(object state)
		{
			if ((this.GetMessagesCompleted != null))
			{
				ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs e = ((ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs)(state));
				this.GetMessagesCompleted(this, new GetMessagesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
			}
		}
		
		public void GetMessagesAsync(System.Guid participantId)
		{
			this.GetMessagesAsync(participantId, ((object)(null)));
		}

		public void GetMessagesAsync(System.Guid participantId, object userState)
		{
			if ((this.onBeginGetMessagesDelegate == null))
			{
				this.onBeginGetMessagesDelegate = new BeginOperationDelegate(this.OnBeginGetMessages);
			}
			if ((this.onEndGetMessagesDelegate == null))
			{
				this.onEndGetMessagesDelegate = new EndOperationDelegate(this.OnEndGetMessages);
			}
			if ((this.onGetMessagesCompletedDelegate == null))
			{
				this.onGetMessagesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetMessagesCompleted);
			}
			base.InvokeAsync(this.onBeginGetMessagesDelegate, new object[] {
			            participantId}, this.onEndGetMessagesDelegate, this.onGetMessagesCompletedDelegate, userState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.IAsyncResult ICmgrService.BeginGetUnReadMessages(System.Guid participantId, System.AsyncCallback callback, object asyncState)
		{
			return base.Channel.BeginGetUnReadMessages(participantId, callback, asyncState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		CmgrWcfService.SmartPhoneMessage[] ICmgrService.EndGetUnReadMessages(System.IAsyncResult result)
		{
			return base.Channel.EndGetUnReadMessages(result);
		}
		
		private System.IAsyncResult OnBeginGetUnReadMessages(object[] inValues, System.AsyncCallback callback, object asyncState)
		{
			System.Guid participantId = ((System.Guid)(inValues[0]));
			return ((ICmgrService)(this)).BeginGetUnReadMessages(participantId, callback, asyncState);
		}

		private object[] OnEndGetUnReadMessages(System.IAsyncResult result)
		{
			CmgrWcfService.SmartPhoneMessage[] retVal = ((ICmgrService)(this)).EndGetUnReadMessages(result);
			return new object[] {
			        retVal};
		}

		private void OnGetUnReadMessagesCompleted(object state)
		{
			if ((this.GetUnReadMessagesCompleted != null))
			{
				ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs e = ((ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs)(state));
				this.GetUnReadMessagesCompleted(this, new GetUnReadMessagesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
			}
		}
		
		public void GetUnReadMessagesAsync(System.Guid participantId)
		{
			this.GetUnReadMessagesAsync(participantId, ((object)(null)));
		}

		public void GetUnReadMessagesAsync(System.Guid participantId, object userState)
		{
			if ((this.onBeginGetUnReadMessagesDelegate == null))
			{
				this.onBeginGetUnReadMessagesDelegate = new BeginOperationDelegate(this.OnBeginGetUnReadMessages);
			}
			if ((this.onEndGetUnReadMessagesDelegate == null))
			{
				this.onEndGetUnReadMessagesDelegate = new EndOperationDelegate(this.OnEndGetUnReadMessages);
			}
			if ((this.onGetUnReadMessagesCompletedDelegate == null))
			{
				this.onGetUnReadMessagesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetUnReadMessagesCompleted);
			}
			base.InvokeAsync(this.onBeginGetUnReadMessagesDelegate, new object[] {
			            participantId}, this.onEndGetUnReadMessagesDelegate, this.onGetUnReadMessagesCompletedDelegate, userState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.IAsyncResult ICmgrService.BeginGetMessage(System.Guid participantId, System.Guid MessageId, System.AsyncCallback callback, object asyncState)
		{
			return base.Channel.BeginGetMessage(participantId, MessageId, callback, asyncState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		CmgrWcfService.SmartPhoneMessageExtended ICmgrService.EndGetMessage(System.IAsyncResult result)
		{
			return base.Channel.EndGetMessage(result);
		}
		
		private System.IAsyncResult OnBeginGetMessage(object[] inValues, System.AsyncCallback callback, object asyncState)
		{
			System.Guid participantId = ((System.Guid)(inValues[0]));
			System.Guid MessageId = ((System.Guid)(inValues[1]));
			return ((ICmgrService)(this)).BeginGetMessage(participantId, MessageId, callback, asyncState);
		}

		private object[] OnEndGetMessage(System.IAsyncResult result)
		{
			CmgrWcfService.SmartPhoneMessageExtended retVal = ((ICmgrService)(this)).EndGetMessage(result);
			return new object[] {
			        retVal};
		}

		private void OnGetMessageCompleted(object state)
		{
			if ((this.GetMessageCompleted != null))
			{
				ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs e = ((ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs)(state));
				this.GetMessageCompleted(this, new GetMessageCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
			}
		}
		
		public void GetMessageAsync(System.Guid participantId, System.Guid MessageId)
		{
			this.GetMessageAsync(participantId, MessageId, ((object)(null)));
		}

		public void GetMessageAsync(System.Guid participantId, System.Guid MessageId, object userState)
		{
			if ((this.onBeginGetMessageDelegate == null))
			{
				this.onBeginGetMessageDelegate = new BeginOperationDelegate(this.OnBeginGetMessage);
			}
			if ((this.onEndGetMessageDelegate == null))
			{
				this.onEndGetMessageDelegate = new EndOperationDelegate(this.OnEndGetMessage);
			}
			if ((this.onGetMessageCompletedDelegate == null))
			{
				this.onGetMessageCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetMessageCompleted);
			}
			base.InvokeAsync(this.onBeginGetMessageDelegate, new object[] {
			            participantId,
			            MessageId}, this.onEndGetMessageDelegate, this.onGetMessageCompletedDelegate, userState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.IAsyncResult ICmgrService.BeginTriggerWorkflow(System.Guid participantId, CmgrWcfService.WorkflowType type, CmgrWcfService.DictionaryValue[] parameters, System.AsyncCallback callback, object asyncState)
		{
			return base.Channel.BeginTriggerWorkflow(participantId, type, parameters, callback, asyncState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		bool ICmgrService.EndTriggerWorkflow(System.IAsyncResult result)
		{
			return base.Channel.EndTriggerWorkflow(result);
		}
		
		private System.IAsyncResult OnBeginTriggerWorkflow(object[] inValues, System.AsyncCallback callback, object asyncState)
		{
			System.Guid participantId = ((System.Guid)(inValues[0]));
			CmgrWcfService.WorkflowType type = ((CmgrWcfService.WorkflowType)(inValues[1]));
			CmgrWcfService.DictionaryValue[] parameters = ((CmgrWcfService.DictionaryValue[])(inValues[2]));
			return ((ICmgrService)(this)).BeginTriggerWorkflow(participantId, type, parameters, callback, asyncState);
		}

		private object[] OnEndTriggerWorkflow(System.IAsyncResult result)
		{
			bool retVal = ((ICmgrService)(this)).EndTriggerWorkflow(result);
			return new object[] {
			        retVal};
		}

		private void OnTriggerWorkflowCompleted(object state)
		{
			if ((this.TriggerWorkflowCompleted != null))
			{
				ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs e = ((ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs)(state));
				this.TriggerWorkflowCompleted(this, new TriggerWorkflowCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
			}
		}
		
		public void TriggerWorkflowAsync(System.Guid participantId, CmgrWcfService.WorkflowType type, CmgrWcfService.DictionaryValue[] parameters)
		{
			this.TriggerWorkflowAsync(participantId, type, parameters, ((object)(null)));
		}

		public void TriggerWorkflowAsync(System.Guid participantId, CmgrWcfService.WorkflowType type, CmgrWcfService.DictionaryValue[] parameters, object userState)
		{
			if ((this.onBeginTriggerWorkflowDelegate == null))
			{
				this.onBeginTriggerWorkflowDelegate = new BeginOperationDelegate(this.OnBeginTriggerWorkflow);
			}
			if ((this.onEndTriggerWorkflowDelegate == null))
			{
				this.onEndTriggerWorkflowDelegate = new EndOperationDelegate(this.OnEndTriggerWorkflow);
			}
			if ((this.onTriggerWorkflowCompletedDelegate == null))
			{
				this.onTriggerWorkflowCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnTriggerWorkflowCompleted);
			}
			base.InvokeAsync(this.onBeginTriggerWorkflowDelegate, new object[] {
			            participantId,
			            type,
			            parameters}, this.onEndTriggerWorkflowDelegate, this.onTriggerWorkflowCompletedDelegate, userState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.IAsyncResult ICmgrService.BeginCheckIfDeviceRegistered(System.Guid participantId, string device_id, System.AsyncCallback callback, object asyncState)
		{
			return base.Channel.BeginCheckIfDeviceRegistered(participantId, device_id, callback, asyncState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		bool ICmgrService.EndCheckIfDeviceRegistered(System.IAsyncResult result)
		{
			return base.Channel.EndCheckIfDeviceRegistered(result);
		}
		
		private System.IAsyncResult OnBeginCheckIfDeviceRegistered(object[] inValues, System.AsyncCallback callback, object asyncState)
		{
			System.Guid participantId = ((System.Guid)(inValues[0]));
			string device_id = ((string)(inValues[1]));
			return ((ICmgrService)(this)).BeginCheckIfDeviceRegistered(participantId, device_id, callback, asyncState);
		}

		private object[] OnEndCheckIfDeviceRegistered(System.IAsyncResult result)
		{
			bool retVal = ((ICmgrService)(this)).EndCheckIfDeviceRegistered(result);
			return new object[] {
			        retVal};
		}

		private void OnCheckIfDeviceRegisteredCompleted(object state)
		{
			if ((this.CheckIfDeviceRegisteredCompleted != null))
			{
				ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs e = ((ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs)(state));
				this.CheckIfDeviceRegisteredCompleted(this, new CheckIfDeviceRegisteredCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
			}
		}
		
		public void CheckIfDeviceRegisteredAsync(System.Guid participantId, string device_id)
		{
			this.CheckIfDeviceRegisteredAsync(participantId, device_id, ((object)(null)));
		}

		public void CheckIfDeviceRegisteredAsync(System.Guid participantId, string device_id, object userState)
		{
			if ((this.onBeginCheckIfDeviceRegisteredDelegate == null))
			{
				this.onBeginCheckIfDeviceRegisteredDelegate = new BeginOperationDelegate(this.OnBeginCheckIfDeviceRegistered);
			}
			if ((this.onEndCheckIfDeviceRegisteredDelegate == null))
			{
				this.onEndCheckIfDeviceRegisteredDelegate = new EndOperationDelegate(this.OnEndCheckIfDeviceRegistered);
			}
			if ((this.onCheckIfDeviceRegisteredCompletedDelegate == null))
			{
				this.onCheckIfDeviceRegisteredCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCheckIfDeviceRegisteredCompleted);
			}
			base.InvokeAsync(this.onBeginCheckIfDeviceRegisteredDelegate, new object[] {
			            participantId,
			            device_id}, this.onEndCheckIfDeviceRegisteredDelegate, this.onCheckIfDeviceRegisteredCompletedDelegate, userState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.IAsyncResult ICmgrService.BeginRegisterDevice(System.Guid participantId, string device_registration, string device_id, string provider, System.AsyncCallback callback, object asyncState)
		{
			return base.Channel.BeginRegisterDevice(participantId, device_registration, device_id, provider, callback, asyncState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		bool ICmgrService.EndRegisterDevice(System.IAsyncResult result)
		{
			return base.Channel.EndRegisterDevice(result);
		}
		
		private System.IAsyncResult OnBeginRegisterDevice(object[] inValues, System.AsyncCallback callback, object asyncState)
		{
			System.Guid participantId = ((System.Guid)(inValues[0]));
			string device_registration = ((string)(inValues[1]));
			string device_id = ((string)(inValues[2]));
			string provider = ((string)(inValues[3]));
			return ((ICmgrService)(this)).BeginRegisterDevice(participantId, device_registration, device_id, provider, callback, asyncState);
		}

		private object[] OnEndRegisterDevice(System.IAsyncResult result)
		{
			bool retVal = ((ICmgrService)(this)).EndRegisterDevice(result);
			return new object[] {
			        retVal};
		}

		private void OnRegisterDeviceCompleted(object state)
		{
			if ((this.RegisterDeviceCompleted != null))
			{
				ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs e = ((ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs)(state));
				this.RegisterDeviceCompleted(this, new RegisterDeviceCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
			}
		}
		
		public void RegisterDeviceAsync(System.Guid participantId, string device_registration, string device_id, string provider)
		{
			this.RegisterDeviceAsync(participantId, device_registration, device_id, provider, ((object)(null)));
		}

		public void RegisterDeviceAsync(System.Guid participantId, string device_registration, string device_id, string provider, object userState)
		{
			if ((this.onBeginRegisterDeviceDelegate == null))
			{
				this.onBeginRegisterDeviceDelegate = new BeginOperationDelegate(this.OnBeginRegisterDevice);
			}
			if ((this.onEndRegisterDeviceDelegate == null))
			{
				this.onEndRegisterDeviceDelegate = new EndOperationDelegate(this.OnEndRegisterDevice);
			}
			if ((this.onRegisterDeviceCompletedDelegate == null))
			{
				this.onRegisterDeviceCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnRegisterDeviceCompleted);
			}
			base.InvokeAsync(this.onBeginRegisterDeviceDelegate, new object[] {
			            participantId,
			            device_registration,
			            device_id,
			            provider}, this.onEndRegisterDeviceDelegate, this.onRegisterDeviceCompletedDelegate, userState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.IAsyncResult ICmgrService.BeginUnRegisterDevice(System.Guid participantId, string device_registration, string device_id, string provider, System.AsyncCallback callback, object asyncState)
		{
			return base.Channel.BeginUnRegisterDevice(participantId, device_registration, device_id, provider, callback, asyncState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		bool ICmgrService.EndUnRegisterDevice(System.IAsyncResult result)
		{
			return base.Channel.EndUnRegisterDevice(result);
		}
		
		private System.IAsyncResult OnBeginUnRegisterDevice(object[] inValues, System.AsyncCallback callback, object asyncState)
		{
			System.Guid participantId = ((System.Guid)(inValues[0]));
			string device_registration = ((string)(inValues[1]));
			string device_id = ((string)(inValues[2]));
			string provider = ((string)(inValues[3]));
			return ((ICmgrService)(this)).BeginUnRegisterDevice(participantId, device_registration, device_id, provider, callback, asyncState);
		}

		private object[] OnEndUnRegisterDevice(System.IAsyncResult result)
		{
			bool retVal = ((ICmgrService)(this)).EndUnRegisterDevice(result);
			return new object[] {
			        retVal};
		}

		private void OnUnRegisterDeviceCompleted(object state)
		{
			if ((this.UnRegisterDeviceCompleted != null))
			{
				ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs e = ((ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs)(state));
				this.UnRegisterDeviceCompleted(this, new UnRegisterDeviceCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
			}
		}
		
		public void UnRegisterDeviceAsync(System.Guid participantId, string device_registration, string device_id, string provider)
		{
			this.UnRegisterDeviceAsync(participantId, device_registration, device_id, provider, ((object)(null)));
		}

		public void UnRegisterDeviceAsync(System.Guid participantId, string device_registration, string device_id, string provider, object userState)
		{
			if ((this.onBeginUnRegisterDeviceDelegate == null))
			{
				this.onBeginUnRegisterDeviceDelegate = new BeginOperationDelegate(this.OnBeginUnRegisterDevice);
			}
			if ((this.onEndUnRegisterDeviceDelegate == null))
			{
				this.onEndUnRegisterDeviceDelegate = new EndOperationDelegate(this.OnEndUnRegisterDevice);
			}
			if ((this.onUnRegisterDeviceCompletedDelegate == null))
			{
				this.onUnRegisterDeviceCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnUnRegisterDeviceCompleted);
			}
			base.InvokeAsync(this.onBeginUnRegisterDeviceDelegate, new object[] {
			            participantId,
			            device_registration,
			            device_id,
			            provider}, this.onEndUnRegisterDeviceDelegate, this.onUnRegisterDeviceCompletedDelegate, userState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.IAsyncResult ICmgrService.BeginGetBalance(System.Guid participantId, string fieldname, System.AsyncCallback callback, object asyncState)
		{
			return base.Channel.BeginGetBalance(participantId, fieldname, callback, asyncState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		decimal ICmgrService.EndGetBalance(System.IAsyncResult result)
		{
			return base.Channel.EndGetBalance(result);
		}
		
		private System.IAsyncResult OnBeginGetBalance(object[] inValues, System.AsyncCallback callback, object asyncState)
		{
			System.Guid participantId = ((System.Guid)(inValues[0]));
			string fieldname = ((string)(inValues[1]));
			return ((ICmgrService)(this)).BeginGetBalance(participantId, fieldname, callback, asyncState);
		}

		private object[] OnEndGetBalance(System.IAsyncResult result)
		{
			decimal retVal = ((ICmgrService)(this)).EndGetBalance(result);
			return new object[] {
			        retVal};
		}

		private void OnGetBalanceCompleted(object state)
		{
			if ((this.GetBalanceCompleted != null))
			{
				ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs e = ((ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs)(state));
				this.GetBalanceCompleted(this, new GetBalanceCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
			}
		}
		
		public void GetBalanceAsync(System.Guid participantId, string fieldname)
		{
			this.GetBalanceAsync(participantId, fieldname, ((object)(null)));
		}

		public void GetBalanceAsync(System.Guid participantId, string fieldname, object userState)
		{
			if ((this.onBeginGetBalanceDelegate == null))
			{
				this.onBeginGetBalanceDelegate = new BeginOperationDelegate(this.OnBeginGetBalance);
			}
			if ((this.onEndGetBalanceDelegate == null))
			{
				this.onEndGetBalanceDelegate = new EndOperationDelegate(this.OnEndGetBalance);
			}
			if ((this.onGetBalanceCompletedDelegate == null))
			{
				this.onGetBalanceCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetBalanceCompleted);
			}
			base.InvokeAsync(this.onBeginGetBalanceDelegate, new object[] {
			            participantId,
			            fieldname}, this.onEndGetBalanceDelegate, this.onGetBalanceCompletedDelegate, userState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.IAsyncResult ICmgrService.BeginDownloadDocument(System.Guid id, System.AsyncCallback callback, object asyncState)
		{
			return base.Channel.BeginDownloadDocument(id, callback, asyncState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		CmgrWcfService.Document ICmgrService.EndDownloadDocument(System.IAsyncResult result)
		{
			return base.Channel.EndDownloadDocument(result);
		}
		
		private System.IAsyncResult OnBeginDownloadDocument(object[] inValues, System.AsyncCallback callback, object asyncState)
		{
			System.Guid id = ((System.Guid)(inValues[0]));
			return ((ICmgrService)(this)).BeginDownloadDocument(id, callback, asyncState);
		}

		private object[] OnEndDownloadDocument(System.IAsyncResult result)
		{
			CmgrWcfService.Document retVal = ((ICmgrService)(this)).EndDownloadDocument(result);
			return new object[] {
			        retVal};
		}

		private void OnDownloadDocumentCompleted(object state)
		{
			if ((this.DownloadDocumentCompleted != null))
			{
				ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs e = ((ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs)(state));
				this.DownloadDocumentCompleted(this, new DownloadDocumentCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
			}
		}
		
		public void DownloadDocumentAsync(System.Guid id)
		{
			this.DownloadDocumentAsync(id, ((object)(null)));
		}

		public void DownloadDocumentAsync(System.Guid id, object userState)
		{
			if ((this.onBeginDownloadDocumentDelegate == null))
			{
				this.onBeginDownloadDocumentDelegate = new BeginOperationDelegate(this.OnBeginDownloadDocument);
			}
			if ((this.onEndDownloadDocumentDelegate == null))
			{
				this.onEndDownloadDocumentDelegate = new EndOperationDelegate(this.OnEndDownloadDocument);
			}
			if ((this.onDownloadDocumentCompletedDelegate == null))
			{
				this.onDownloadDocumentCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnDownloadDocumentCompleted);
			}
			base.InvokeAsync(this.onBeginDownloadDocumentDelegate, new object[] {
			            id}, this.onEndDownloadDocumentDelegate, this.onDownloadDocumentCompletedDelegate, userState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.IAsyncResult ICmgrService.BeginGetDocumentWithoutData(System.Guid participantId, System.AsyncCallback callback, object asyncState)
		{
			return base.Channel.BeginGetDocumentWithoutData(participantId, callback, asyncState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		CmgrWcfService.Document[] ICmgrService.EndGetDocumentWithoutData(System.IAsyncResult result)
		{
			return base.Channel.EndGetDocumentWithoutData(result);
		}
		
		private System.IAsyncResult OnBeginGetDocumentWithoutData(object[] inValues, System.AsyncCallback callback, object asyncState)
		{
			System.Guid participantId = ((System.Guid)(inValues[0]));
			return ((ICmgrService)(this)).BeginGetDocumentWithoutData(participantId, callback, asyncState);
		}

		private object[] OnEndGetDocumentWithoutData(System.IAsyncResult result)
		{
			CmgrWcfService.Document[] retVal = ((ICmgrService)(this)).EndGetDocumentWithoutData(result);
			return new object[] {
			        retVal};
		}

		private void OnGetDocumentWithoutDataCompleted(object state)
		{
			if ((this.GetDocumentWithoutDataCompleted != null))
			{
				ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs e = ((ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs)(state));
				this.GetDocumentWithoutDataCompleted(this, new GetDocumentWithoutDataCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
			}
		}
		
		public void GetDocumentWithoutDataAsync(System.Guid participantId)
		{
			this.GetDocumentWithoutDataAsync(participantId, ((object)(null)));
		}

		public void GetDocumentWithoutDataAsync(System.Guid participantId, object userState)
		{
			if ((this.onBeginGetDocumentWithoutDataDelegate == null))
			{
				this.onBeginGetDocumentWithoutDataDelegate = new BeginOperationDelegate(this.OnBeginGetDocumentWithoutData);
			}
			if ((this.onEndGetDocumentWithoutDataDelegate == null))
			{
				this.onEndGetDocumentWithoutDataDelegate = new EndOperationDelegate(this.OnEndGetDocumentWithoutData);
			}
			if ((this.onGetDocumentWithoutDataCompletedDelegate == null))
			{
				this.onGetDocumentWithoutDataCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetDocumentWithoutDataCompleted);
			}
			base.InvokeAsync(this.onBeginGetDocumentWithoutDataDelegate, new object[] {
			            participantId}, this.onEndGetDocumentWithoutDataDelegate, this.onGetDocumentWithoutDataCompletedDelegate, userState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.IAsyncResult ICmgrService.BeginGetTransactions(System.Guid participantId, System.AsyncCallback callback, object asyncState)
		{
			return base.Channel.BeginGetTransactions(participantId, callback, asyncState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		CmgrWcfService.Transaction[] ICmgrService.EndGetTransactions(System.IAsyncResult result)
		{
			return base.Channel.EndGetTransactions(result);
		}
		
		private System.IAsyncResult OnBeginGetTransactions(object[] inValues, System.AsyncCallback callback, object asyncState)
		{
			System.Guid participantId = ((System.Guid)(inValues[0]));
			return ((ICmgrService)(this)).BeginGetTransactions(participantId, callback, asyncState);
		}

		private object[] OnEndGetTransactions(System.IAsyncResult result)
		{
			CmgrWcfService.Transaction[] retVal = ((ICmgrService)(this)).EndGetTransactions(result);
			return new object[] {
			        retVal};
		}

		private void OnGetTransactionsCompleted(object state)
		{
			if ((this.GetTransactionsCompleted != null))
			{
				ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs e = ((ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs)(state));
				this.GetTransactionsCompleted(this, new GetTransactionsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
			}
		}
		
		public void GetTransactionsAsync(System.Guid participantId)
		{
			this.GetTransactionsAsync(participantId, ((object)(null)));
		}

		public void GetTransactionsAsync(System.Guid participantId, object userState)
		{
			if ((this.onBeginGetTransactionsDelegate == null))
			{
				this.onBeginGetTransactionsDelegate = new BeginOperationDelegate(this.OnBeginGetTransactions);
			}
			if ((this.onEndGetTransactionsDelegate == null))
			{
				this.onEndGetTransactionsDelegate = new EndOperationDelegate(this.OnEndGetTransactions);
			}
			if ((this.onGetTransactionsCompletedDelegate == null))
			{
				this.onGetTransactionsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetTransactionsCompleted);
			}
			base.InvokeAsync(this.onBeginGetTransactionsDelegate, new object[] {
			            participantId}, this.onEndGetTransactionsDelegate, this.onGetTransactionsCompletedDelegate, userState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.IAsyncResult ICmgrService.BeginGetRepairs(System.Guid participantId, System.AsyncCallback callback, object asyncState)
		{
			return base.Channel.BeginGetRepairs(participantId, callback, asyncState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		CmgrWcfService.Repair[] ICmgrService.EndGetRepairs(System.IAsyncResult result)
		{
			return base.Channel.EndGetRepairs(result);
		}
		
		private System.IAsyncResult OnBeginGetRepairs(object[] inValues, System.AsyncCallback callback, object asyncState)
		{
			System.Guid participantId = ((System.Guid)(inValues[0]));
			return ((ICmgrService)(this)).BeginGetRepairs(participantId, callback, asyncState);
		}

		private object[] OnEndGetRepairs(System.IAsyncResult result)
		{
			CmgrWcfService.Repair[] retVal = ((ICmgrService)(this)).EndGetRepairs(result);
			return new object[] {
			        retVal};
		}

		private void OnGetRepairsCompleted(object state)
		{
			if ((this.GetRepairsCompleted != null))
			{
				ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs e = ((ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs)(state));
				this.GetRepairsCompleted(this, new GetRepairsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
			}
		}
		
		public void GetRepairsAsync(System.Guid participantId)
		{
			this.GetRepairsAsync(participantId, ((object)(null)));
		}

		public void GetRepairsAsync(System.Guid participantId, object userState)
		{
			if ((this.onBeginGetRepairsDelegate == null))
			{
				this.onBeginGetRepairsDelegate = new BeginOperationDelegate(this.OnBeginGetRepairs);
			}
			if ((this.onEndGetRepairsDelegate == null))
			{
				this.onEndGetRepairsDelegate = new EndOperationDelegate(this.OnEndGetRepairs);
			}
			if ((this.onGetRepairsCompletedDelegate == null))
			{
				this.onGetRepairsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetRepairsCompleted);
			}
			base.InvokeAsync(this.onBeginGetRepairsDelegate, new object[] {
			            participantId}, this.onEndGetRepairsDelegate, this.onGetRepairsCompletedDelegate, userState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.IAsyncResult ICmgrService.BeginSetMessageFromResponse(System.Guid participantId, System.Guid MessageId, string Response, System.AsyncCallback callback, object asyncState)
		{
			return base.Channel.BeginSetMessageFromResponse(participantId, MessageId, Response, callback, asyncState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		bool ICmgrService.EndSetMessageFromResponse(System.IAsyncResult result)
		{
			return base.Channel.EndSetMessageFromResponse(result);
		}
		
		private System.IAsyncResult OnBeginSetMessageFromResponse(object[] inValues, System.AsyncCallback callback, object asyncState)
		{
			System.Guid participantId = ((System.Guid)(inValues[0]));
			System.Guid MessageId = ((System.Guid)(inValues[1]));
			string Response = ((string)(inValues[2]));
			return ((ICmgrService)(this)).BeginSetMessageFromResponse(participantId, MessageId, Response, callback, asyncState);
		}

		private object[] OnEndSetMessageFromResponse(System.IAsyncResult result)
		{
			bool retVal = ((ICmgrService)(this)).EndSetMessageFromResponse(result);
			return new object[] {
			        retVal};
		}

		private void OnSetMessageFromResponseCompleted(object state)
		{
			if ((this.SetMessageFromResponseCompleted != null))
			{
				ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs e = ((ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs)(state));
				this.SetMessageFromResponseCompleted(this, new SetMessageFromResponseCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
			}
		}
		
		public void SetMessageFromResponseAsync(System.Guid participantId, System.Guid MessageId, string Response)
		{
			this.SetMessageFromResponseAsync(participantId, MessageId, Response, ((object)(null)));
		}

		public void SetMessageFromResponseAsync(System.Guid participantId, System.Guid MessageId, string Response, object userState)
		{
			if ((this.onBeginSetMessageFromResponseDelegate == null))
			{
				this.onBeginSetMessageFromResponseDelegate = new BeginOperationDelegate(this.OnBeginSetMessageFromResponse);
			}
			if ((this.onEndSetMessageFromResponseDelegate == null))
			{
				this.onEndSetMessageFromResponseDelegate = new EndOperationDelegate(this.OnEndSetMessageFromResponse);
			}
			if ((this.onSetMessageFromResponseCompletedDelegate == null))
			{
				this.onSetMessageFromResponseCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnSetMessageFromResponseCompleted);
			}
			base.InvokeAsync(this.onBeginSetMessageFromResponseDelegate, new object[] {
			            participantId,
			            MessageId,
			            Response}, this.onEndSetMessageFromResponseDelegate, this.onSetMessageFromResponseCompletedDelegate, userState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.IAsyncResult ICmgrService.BeginGetParticipantsAsStaff(System.AsyncCallback callback, object asyncState)
		{
			return base.Channel.BeginGetParticipantsAsStaff(callback, asyncState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		CmgrWcfService.SmallParticipant[] ICmgrService.EndGetParticipantsAsStaff(System.IAsyncResult result)
		{
			return base.Channel.EndGetParticipantsAsStaff(result);
		}
		
		private System.IAsyncResult OnBeginGetParticipantsAsStaff(object[] inValues, System.AsyncCallback callback, object asyncState)
		{
			return ((ICmgrService)(this)).BeginGetParticipantsAsStaff(callback, asyncState);
		}

		private object[] OnEndGetParticipantsAsStaff(System.IAsyncResult result)
		{
			CmgrWcfService.SmallParticipant[] retVal = ((ICmgrService)(this)).EndGetParticipantsAsStaff(result);
			return new object[] {
			        retVal};
		}

		private void OnGetParticipantsAsStaffCompleted(object state)
		{
			if ((this.GetParticipantsAsStaffCompleted != null))
			{
				ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs e = ((ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs)(state));
				this.GetParticipantsAsStaffCompleted(this, new GetParticipantsAsStaffCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
			}
		}
		
		public void GetParticipantsAsStaffAsync()
		{
			this.GetParticipantsAsStaffAsync(((object)(null)));
		}

		public void GetParticipantsAsStaffAsync(object userState)
		{
			if ((this.onBeginGetParticipantsAsStaffDelegate == null))
			{
				this.onBeginGetParticipantsAsStaffDelegate = new BeginOperationDelegate(this.OnBeginGetParticipantsAsStaff);
			}
			if ((this.onEndGetParticipantsAsStaffDelegate == null))
			{
				this.onEndGetParticipantsAsStaffDelegate = new EndOperationDelegate(this.OnEndGetParticipantsAsStaff);
			}
			if ((this.onGetParticipantsAsStaffCompletedDelegate == null))
			{
				this.onGetParticipantsAsStaffCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetParticipantsAsStaffCompleted);
			}
			base.InvokeAsync(this.onBeginGetParticipantsAsStaffDelegate, null, this.onEndGetParticipantsAsStaffDelegate, this.onGetParticipantsAsStaffCompletedDelegate, userState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.IAsyncResult ICmgrService.BeginGetHouseholdParticipants(string fieldname, string querystring, System.Guid participantid, System.AsyncCallback callback, object asyncState)
		{
			return base.Channel.BeginGetHouseholdParticipants(fieldname, querystring, participantid, callback, asyncState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		CmgrWcfService.HouseHoldParticipant[] ICmgrService.EndGetHouseholdParticipants(System.IAsyncResult result)
		{
			return base.Channel.EndGetHouseholdParticipants(result);
		}
		
		private System.IAsyncResult OnBeginGetHouseholdParticipants(object[] inValues, System.AsyncCallback callback, object asyncState)
		{
			string fieldname = ((string)(inValues[0]));
			string querystring = ((string)(inValues[1]));
			System.Guid participantid = ((System.Guid)(inValues[2]));
			return ((ICmgrService)(this)).BeginGetHouseholdParticipants(fieldname, querystring, participantid, callback, asyncState);
		}

		private object[] OnEndGetHouseholdParticipants(System.IAsyncResult result)
		{
			CmgrWcfService.HouseHoldParticipant[] retVal = ((ICmgrService)(this)).EndGetHouseholdParticipants(result);
			return new object[] {
			        retVal};
		}

		private void OnGetHouseholdParticipantsCompleted(object state)
		{
			if ((this.GetHouseholdParticipantsCompleted != null))
			{
				ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs e = ((ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs)(state));
				this.GetHouseholdParticipantsCompleted(this, new GetHouseholdParticipantsCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
			}
		}
		
		public void GetHouseholdParticipantsAsync(string fieldname, string querystring, System.Guid participantid)
		{
			this.GetHouseholdParticipantsAsync(fieldname, querystring, participantid, ((object)(null)));
		}

		public void GetHouseholdParticipantsAsync(string fieldname, string querystring, System.Guid participantid, object userState)
		{
			if ((this.onBeginGetHouseholdParticipantsDelegate == null))
			{
				this.onBeginGetHouseholdParticipantsDelegate = new BeginOperationDelegate(this.OnBeginGetHouseholdParticipants);
			}
			if ((this.onEndGetHouseholdParticipantsDelegate == null))
			{
				this.onEndGetHouseholdParticipantsDelegate = new EndOperationDelegate(this.OnEndGetHouseholdParticipants);
			}
			if ((this.onGetHouseholdParticipantsCompletedDelegate == null))
			{
				this.onGetHouseholdParticipantsCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetHouseholdParticipantsCompleted);
			}
			base.InvokeAsync(this.onBeginGetHouseholdParticipantsDelegate, new object[] {
			            fieldname,
			            querystring,
			            participantid}, this.onEndGetHouseholdParticipantsDelegate, this.onGetHouseholdParticipantsCompletedDelegate, userState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.IAsyncResult ICmgrService.BeginGetConfigurationNames(System.AsyncCallback callback, object asyncState)
		{
			return base.Channel.BeginGetConfigurationNames(callback, asyncState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		string[] ICmgrService.EndGetConfigurationNames(System.IAsyncResult result)
		{
			return base.Channel.EndGetConfigurationNames(result);
		}
		
		private System.IAsyncResult OnBeginGetConfigurationNames(object[] inValues, System.AsyncCallback callback, object asyncState)
		{
			return ((ICmgrService)(this)).BeginGetConfigurationNames(callback, asyncState);
		}

		private object[] OnEndGetConfigurationNames(System.IAsyncResult result)
		{
			string[] retVal = ((ICmgrService)(this)).EndGetConfigurationNames(result);
			return new object[] {
			        retVal};
		}

		private void OnGetConfigurationNamesCompleted(object state)
		{
			if ((this.GetConfigurationNamesCompleted != null))
			{
				ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs e = ((ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs)(state));
				this.GetConfigurationNamesCompleted(this, new GetConfigurationNamesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
			}
		}
		
		public void GetConfigurationNamesAsync()
		{
			this.GetConfigurationNamesAsync(((object)(null)));
		}

		public void GetConfigurationNamesAsync(object userState)
		{
			if ((this.onBeginGetConfigurationNamesDelegate == null))
			{
				this.onBeginGetConfigurationNamesDelegate = new BeginOperationDelegate(this.OnBeginGetConfigurationNames);
			}
			if ((this.onEndGetConfigurationNamesDelegate == null))
			{
				this.onEndGetConfigurationNamesDelegate = new EndOperationDelegate(this.OnEndGetConfigurationNames);
			}
			if ((this.onGetConfigurationNamesCompletedDelegate == null))
			{
				this.onGetConfigurationNamesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetConfigurationNamesCompleted);
			}
			base.InvokeAsync(this.onBeginGetConfigurationNamesDelegate, null, this.onEndGetConfigurationNamesDelegate, this.onGetConfigurationNamesCompletedDelegate, userState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.IAsyncResult ICmgrService.BeginAddContactLog(Ixvirio.Cmgr.Logging.ContactLogEntry log, System.Guid id, System.AsyncCallback callback, object asyncState)
		{
			return base.Channel.BeginAddContactLog(log, id, callback, asyncState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		void ICmgrService.EndAddContactLog(System.IAsyncResult result)
		{
			base.Channel.EndAddContactLog(result);
		}
		
		private System.IAsyncResult OnBeginAddContactLog(object[] inValues, System.AsyncCallback callback, object asyncState)
		{
			Ixvirio.Cmgr.Logging.ContactLogEntry log = ((Ixvirio.Cmgr.Logging.ContactLogEntry)(inValues[0]));
			System.Guid id = ((System.Guid)(inValues[1]));
			return ((ICmgrService)(this)).BeginAddContactLog(log, id, callback, asyncState);
		}

		private object[] OnEndAddContactLog(System.IAsyncResult result)
		{
			((ICmgrService)(this)).EndAddContactLog(result);
			return null;
		}

		private void OnAddContactLogCompleted(object state)
		{
			if ((this.AddContactLogCompleted != null))
			{
				ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs e = ((ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs)(state));
				this.AddContactLogCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
			}
		}
		
		public void AddContactLogAsync(Ixvirio.Cmgr.Logging.ContactLogEntry log, System.Guid id)
		{
			this.AddContactLogAsync(log, id, ((object)(null)));
		}

		public void AddContactLogAsync(Ixvirio.Cmgr.Logging.ContactLogEntry log, System.Guid id, object userState)
		{
			if ((this.onBeginAddContactLogDelegate == null))
			{
				this.onBeginAddContactLogDelegate = new BeginOperationDelegate(this.OnBeginAddContactLog);
			}
			if ((this.onEndAddContactLogDelegate == null))
			{
				this.onEndAddContactLogDelegate = new EndOperationDelegate(this.OnEndAddContactLog);
			}
			if ((this.onAddContactLogCompletedDelegate == null))
			{
				this.onAddContactLogCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnAddContactLogCompleted);
			}
			base.InvokeAsync(this.onBeginAddContactLogDelegate, new object[] {
			            log,
			            id}, this.onEndAddContactLogDelegate, this.onAddContactLogCompletedDelegate, userState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		System.IAsyncResult ICmgrService.BeginGetAllContactLogEntries(System.Guid id, System.AsyncCallback callback, object asyncState)
		{
			return base.Channel.BeginGetAllContactLogEntries(id, callback, asyncState);
		}
		
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		Ixvirio.Cmgr.Logging.ContactLogEntry[] ICmgrService.EndGetAllContactLogEntries(System.IAsyncResult result)
		{
			return base.Channel.EndGetAllContactLogEntries(result);
		}
		
		private System.IAsyncResult OnBeginGetAllContactLogEntries(object[] inValues, System.AsyncCallback callback, object asyncState)
		{
			System.Guid id = ((System.Guid)(inValues[0]));
			return ((ICmgrService)(this)).BeginGetAllContactLogEntries(id, callback, asyncState);
		}

		private object[] OnEndGetAllContactLogEntries(System.IAsyncResult result)
		{
			Ixvirio.Cmgr.Logging.ContactLogEntry[] retVal = ((ICmgrService)(this)).EndGetAllContactLogEntries(result);
			return new object[] {
			        retVal};
		}

		private void OnGetAllContactLogEntriesCompleted(object state)
		{
			if ((this.GetAllContactLogEntriesCompleted != null))
			{
				ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs e = ((ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs)(state));
				this.GetAllContactLogEntriesCompleted(this, new GetAllContactLogEntriesCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
			}
		}
		
		public void GetAllContactLogEntriesAsync(System.Guid id)
		{
			this.GetAllContactLogEntriesAsync(id, ((object)(null)));
		}

		public void GetAllContactLogEntriesAsync(System.Guid id, object userState)
		{
			if ((this.onBeginGetAllContactLogEntriesDelegate == null))
			{
				this.onBeginGetAllContactLogEntriesDelegate = new BeginOperationDelegate(this.OnBeginGetAllContactLogEntries);
			}
			if ((this.onEndGetAllContactLogEntriesDelegate == null))
			{
				this.onEndGetAllContactLogEntriesDelegate = new EndOperationDelegate(this.OnEndGetAllContactLogEntries);
			}
			if ((this.onGetAllContactLogEntriesCompletedDelegate == null))
			{
				this.onGetAllContactLogEntriesCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetAllContactLogEntriesCompleted);
			}
			base.InvokeAsync(this.onBeginGetAllContactLogEntriesDelegate, new object[] {
			            id}, this.onEndGetAllContactLogEntriesDelegate, this.onGetAllContactLogEntriesCompletedDelegate, userState);
		}

		private System.IAsyncResult OnBeginOpen(object[] inValues, System.AsyncCallback callback, object asyncState)
		{
			return ((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(callback, asyncState);
		}

		private object[] OnEndOpen(System.IAsyncResult result)
		{
			((System.ServiceModel.ICommunicationObject)(this)).EndOpen(result);
			return null;
		}

		private void OnOpenCompleted(object state)
		{
			if ((this.OpenCompleted != null))
			{
				ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs e = ((ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs)(state));
				this.OpenCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
			}
		}
		
		public void OpenAsync()
		{
			this.OpenAsync(((object)(null)));
		}

		public void OpenAsync(object userState)
		{
			if ((this.onBeginOpenDelegate == null))
			{
				this.onBeginOpenDelegate = new BeginOperationDelegate(this.OnBeginOpen);
			}
			if ((this.onEndOpenDelegate == null))
			{
				this.onEndOpenDelegate = new EndOperationDelegate(this.OnEndOpen);
			}
			if ((this.onOpenCompletedDelegate == null))
			{
				this.onOpenCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnOpenCompleted);
			}
			base.InvokeAsync(this.onBeginOpenDelegate, null, this.onEndOpenDelegate, this.onOpenCompletedDelegate, userState);
		}

		private System.IAsyncResult OnBeginClose(object[] inValues, System.AsyncCallback callback, object asyncState)
		{
			return ((System.ServiceModel.ICommunicationObject)(this)).BeginClose(callback, asyncState);
		}

		private object[] OnEndClose(System.IAsyncResult result)
		{
			((System.ServiceModel.ICommunicationObject)(this)).EndClose(result);
			return null;
		}

		private void OnCloseCompleted(object state)
		{
			if ((this.CloseCompleted != null))
			{
				ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs e = ((ClientBase<ICmgrService>.InvokeAsyncCompletedEventArgs)(state));
				this.CloseCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
			}
		}
		
		public void CloseAsync()
		{
			this.CloseAsync(((object)(null)));
		}

		public void CloseAsync(object userState)
		{
			if ((this.onBeginCloseDelegate == null))
			{
				this.onBeginCloseDelegate = new BeginOperationDelegate(this.OnBeginClose);
			}
			if ((this.onEndCloseDelegate == null))
			{
				this.onEndCloseDelegate = new EndOperationDelegate(this.OnEndClose);
			}
			if ((this.onCloseCompletedDelegate == null))
			{
				this.onCloseCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCloseCompleted);
			}
			base.InvokeAsync(this.onBeginCloseDelegate, null, this.onEndCloseDelegate, this.onCloseCompletedDelegate, userState);
		}

		protected override ICmgrService CreateChannel()
		{
			return new CmgrServiceClientChannel(this);
		}
		
		private class CmgrServiceClientChannel : ClientBase<ICmgrService>.ChannelBase<ICmgrService>, ICmgrService
		{
			
			public CmgrServiceClientChannel(ClientBase<ICmgrService> client) : base(client)
			{
			}

			public System.IAsyncResult BeginGetConfiguration(string refernce, System.AsyncCallback callback, object asyncState)
			{
				object[] _args = new object[1];
				_args[0] = refernce;
				return base.BeginInvoke("GetConfiguration", _args, callback, asyncState);
			}
			
			public CmgrWcfService.SmartConfiguration EndGetConfiguration(System.IAsyncResult result)
			{
				object[] _args = new object[0];
				return (CmgrWcfService.SmartConfiguration)(base.EndInvoke("GetConfiguration", _args, result));
			}

			public System.IAsyncResult BeginIsValidUser(string TenancyRef, string Password, string configname, System.AsyncCallback callback, object asyncState)
			{
				object[] _args = new object[3];
				_args[0] = TenancyRef;
				_args[1] = Password;
				_args[2] = configname;
				return base.BeginInvoke("IsValidUser", _args, callback, asyncState);
			}
			
			public CmgrWcfService.ParticipantValidation EndIsValidUser(System.IAsyncResult result)
			{
				object[] _args = new object[0];
				return (CmgrWcfService.ParticipantValidation)(base.EndInvoke("IsValidUser", _args, result));
			}

			public System.IAsyncResult BeginUpdateProfile(CmgrWcfService.ParticipantField[] fields, System.Guid id, bool isStaff, System.AsyncCallback callback, object asyncState)
			{
				object[] _args = new object[3];
				_args[0] = fields;
				_args[1] = id;
				_args[2] = isStaff;
				return base.BeginInvoke("UpdateProfile", _args, callback, asyncState);
			}
			
			public bool EndUpdateProfile(System.IAsyncResult result)
			{
				object[] _args = new object[0];
				return (bool)(base.EndInvoke("UpdateProfile", _args, result));
			}

			public System.IAsyncResult BeginLogoutParticipant(System.Guid participantId, System.AsyncCallback callback, object asyncState)
			{
				object[] _args = new object[1];
				_args[0] = participantId;
				return base.BeginInvoke("LogoutParticipant", _args, callback, asyncState);
			}
			
			public bool EndLogoutParticipant(System.IAsyncResult result)
			{
				object[] _args = new object[0];
				return (bool)(base.EndInvoke("LogoutParticipant", _args, result));
			}

			public System.IAsyncResult BeginGetServiceParticipant(System.Guid id, System.AsyncCallback callback, object asyncState)
			{
				object[] _args = new object[1];
				_args[0] = id;
				return base.BeginInvoke("GetServiceParticipant", _args, callback, asyncState);
			}
			
			public CmgrWcfService.ParticipantField[] EndGetServiceParticipant(System.IAsyncResult result)
			{
				object[] _args = new object[0];
				return (CmgrWcfService.ParticipantField[])(base.EndInvoke("GetServiceParticipant", _args, result));
			}

			public System.IAsyncResult BeginGetUnreadMessageCount(System.Guid participantId, System.AsyncCallback callback, object asyncState)
			{
				object[] _args = new object[1];
				_args[0] = participantId;
				return base.BeginInvoke("GetUnreadMessageCount", _args, callback, asyncState);
			}
			
			public int EndGetUnreadMessageCount(System.IAsyncResult result)
			{
				object[] _args = new object[0];
				return (int)(base.EndInvoke("GetUnreadMessageCount", _args, result));
			}

			public System.IAsyncResult BeginGetMessages(System.Guid participantId, System.AsyncCallback callback, object asyncState)
			{
				object[] _args = new object[1];
				_args[0] = participantId;
				return base.BeginInvoke("GetMessages", _args, callback, asyncState);
			}
			
			public CmgrWcfService.SmartPhoneMessage[] EndGetMessages(System.IAsyncResult result)
			{
				object[] _args = new object[0];
				return (CmgrWcfService.SmartPhoneMessage[])(base.EndInvoke("GetMessages", _args, result));
			}

			public System.IAsyncResult BeginGetUnReadMessages(System.Guid participantId, System.AsyncCallback callback, object asyncState)
			{
				object[] _args = new object[1];
				_args[0] = participantId;
				return base.BeginInvoke("GetUnReadMessages", _args, callback, asyncState);
			}
			
			public CmgrWcfService.SmartPhoneMessage[] EndGetUnReadMessages(System.IAsyncResult result)
			{
				object[] _args = new object[0];
				return (CmgrWcfService.SmartPhoneMessage[])(base.EndInvoke("GetUnReadMessages", _args, result));
			}

			public System.IAsyncResult BeginGetMessage(System.Guid participantId, System.Guid MessageId, System.AsyncCallback callback, object asyncState)
			{
				object[] _args = new object[2];
				_args[0] = participantId;
				_args[1] = MessageId;
				return base.BeginInvoke("GetMessage", _args, callback, asyncState);
			}
			
			public CmgrWcfService.SmartPhoneMessageExtended EndGetMessage(System.IAsyncResult result)
			{
				object[] _args = new object[0];
				return (CmgrWcfService.SmartPhoneMessageExtended)(base.EndInvoke("GetMessage", _args, result));
			}

			public System.IAsyncResult BeginTriggerWorkflow(System.Guid participantId, CmgrWcfService.WorkflowType type, CmgrWcfService.DictionaryValue[] parameters, System.AsyncCallback callback, object asyncState)
			{
				object[] _args = new object[3];
				_args[0] = participantId;
				_args[1] = type;
				_args[2] = parameters;
				return base.BeginInvoke("TriggerWorkflow", _args, callback, asyncState);
			}
			
			public bool EndTriggerWorkflow(System.IAsyncResult result)
			{
				object[] _args = new object[0];
				return (bool)(base.EndInvoke("TriggerWorkflow", _args, result));
			}

			public System.IAsyncResult BeginCheckIfDeviceRegistered(System.Guid participantId, string device_id, System.AsyncCallback callback, object asyncState)
			{
				object[] _args = new object[2];
				_args[0] = participantId;
				_args[1] = device_id;
				return base.BeginInvoke("CheckIfDeviceRegistered", _args, callback, asyncState);
			}
			
			public bool EndCheckIfDeviceRegistered(System.IAsyncResult result)
			{
				object[] _args = new object[0];
				return (bool)(base.EndInvoke("CheckIfDeviceRegistered", _args, result));
			}

			public System.IAsyncResult BeginRegisterDevice(System.Guid participantId, string device_registration, string device_id, string provider, System.AsyncCallback callback, object asyncState)
			{
				object[] _args = new object[4];
				_args[0] = participantId;
				_args[1] = device_registration;
				_args[2] = device_id;
				_args[3] = provider;
				return base.BeginInvoke("RegisterDevice", _args, callback, asyncState);
			}
			
			public bool EndRegisterDevice(System.IAsyncResult result)
			{
				object[] _args = new object[0];
				return (bool)(base.EndInvoke("RegisterDevice", _args, result));
			}

			public System.IAsyncResult BeginUnRegisterDevice(System.Guid participantId, string device_registration, string device_id, string provider, System.AsyncCallback callback, object asyncState)
			{
				object[] _args = new object[4];
				_args[0] = participantId;
				_args[1] = device_registration;
				_args[2] = device_id;
				_args[3] = provider;
				return base.BeginInvoke("UnRegisterDevice", _args, callback, asyncState);
			}
			
			public bool EndUnRegisterDevice(System.IAsyncResult result)
			{
				object[] _args = new object[0];
				return (bool)(base.EndInvoke("UnRegisterDevice", _args, result));
			}

			public System.IAsyncResult BeginGetBalance(System.Guid participantId, string fieldname, System.AsyncCallback callback, object asyncState)
			{
				object[] _args = new object[2];
				_args[0] = participantId;
				_args[1] = fieldname;
				return base.BeginInvoke("GetBalance", _args, callback, asyncState);
			}
			
			public decimal EndGetBalance(System.IAsyncResult result)
			{
				object[] _args = new object[0];
				return (decimal)(base.EndInvoke("GetBalance", _args, result));
			}

			public System.IAsyncResult BeginDownloadDocument(System.Guid id, System.AsyncCallback callback, object asyncState)
			{
				object[] _args = new object[1];
				_args[0] = id;
				return base.BeginInvoke("DownloadDocument", _args, callback, asyncState);
			}
			
			public CmgrWcfService.Document EndDownloadDocument(System.IAsyncResult result)
			{
				object[] _args = new object[0];
				return (CmgrWcfService.Document)(base.EndInvoke("DownloadDocument", _args, result));
			}

			public System.IAsyncResult BeginGetDocumentWithoutData(System.Guid participantId, System.AsyncCallback callback, object asyncState)
			{
				object[] _args = new object[1];
				_args[0] = participantId;
				return base.BeginInvoke("GetDocumentWithoutData", _args, callback, asyncState);
			}
			
			public CmgrWcfService.Document[] EndGetDocumentWithoutData(System.IAsyncResult result)
			{
				object[] _args = new object[0];
				return (CmgrWcfService.Document[])(base.EndInvoke("GetDocumentWithoutData", _args, result));
			}

			public System.IAsyncResult BeginGetTransactions(System.Guid participantId, System.AsyncCallback callback, object asyncState)
			{
				object[] _args = new object[1];
				_args[0] = participantId;
				return base.BeginInvoke("GetTransactions", _args, callback, asyncState);
			}
			
			public CmgrWcfService.Transaction[] EndGetTransactions(System.IAsyncResult result)
			{
				object[] _args = new object[0];
				return (CmgrWcfService.Transaction[])(base.EndInvoke("GetTransactions", _args, result));
			}

			public System.IAsyncResult BeginGetRepairs(System.Guid participantId, System.AsyncCallback callback, object asyncState)
			{
				object[] _args = new object[1];
				_args[0] = participantId;
				return base.BeginInvoke("GetRepairs", _args, callback, asyncState);
			}
			
			public CmgrWcfService.Repair[] EndGetRepairs(System.IAsyncResult result)
			{
				object[] _args = new object[0];
				return (CmgrWcfService.Repair[])(base.EndInvoke("GetRepairs", _args, result));
			}

			public System.IAsyncResult BeginSetMessageFromResponse(System.Guid participantId, System.Guid MessageId, string Response, System.AsyncCallback callback, object asyncState)
			{
				object[] _args = new object[3];
				_args[0] = participantId;
				_args[1] = MessageId;
				_args[2] = Response;
				return base.BeginInvoke("SetMessageFromResponse", _args, callback, asyncState);
			}
			
			public bool EndSetMessageFromResponse(System.IAsyncResult result)
			{
				object[] _args = new object[0];
				return (bool)(base.EndInvoke("SetMessageFromResponse", _args, result));
			}

			public System.IAsyncResult BeginGetParticipantsAsStaff(System.AsyncCallback callback, object asyncState)
			{
				object[] _args = new object[0];
				return base.BeginInvoke("GetParticipantsAsStaff", _args, callback, asyncState);
			}
			
			public CmgrWcfService.SmallParticipant[] EndGetParticipantsAsStaff(System.IAsyncResult result)
			{
				object[] _args = new object[0];
				return (CmgrWcfService.SmallParticipant[])(base.EndInvoke("GetParticipantsAsStaff", _args, result));
			}

			public System.IAsyncResult BeginGetHouseholdParticipants(string fieldname, string querystring, System.Guid participantid, System.AsyncCallback callback, object asyncState)
			{
				object[] _args = new object[3];
				_args[0] = fieldname;
				_args[1] = querystring;
				_args[2] = participantid;
				return base.BeginInvoke("GetHouseholdParticipants", _args, callback, asyncState);
			}
			
			public CmgrWcfService.HouseHoldParticipant[] EndGetHouseholdParticipants(System.IAsyncResult result)
			{
				object[] _args = new object[0];
				return (CmgrWcfService.HouseHoldParticipant[])(base.EndInvoke("GetHouseholdParticipants", _args, result));
			}

			public System.IAsyncResult BeginGetConfigurationNames(System.AsyncCallback callback, object asyncState)
			{
				object[] _args = new object[0];
				return base.BeginInvoke("GetConfigurationNames", _args, callback, asyncState);
			}
			
			public string[] EndGetConfigurationNames(System.IAsyncResult result)
			{
				object[] _args = new object[0];
				return (string[])(base.EndInvoke("GetConfigurationNames", _args, result));
			}

			public System.IAsyncResult BeginAddContactLog(Ixvirio.Cmgr.Logging.ContactLogEntry log, System.Guid id, System.AsyncCallback callback, object asyncState)
			{
				object[] _args = new object[2];
				_args[0] = log;
				_args[1] = id;
				return base.BeginInvoke("AddContactLog", _args, callback, asyncState);
			}
			
			public void EndAddContactLog(System.IAsyncResult result)
			{
				object[] _args = new object[0];
				base.EndInvoke("AddContactLog", _args, result);
			}

			public System.IAsyncResult BeginGetAllContactLogEntries(System.Guid id, System.AsyncCallback callback, object asyncState)
			{
				object[] _args = new object[1];
				_args[0] = id;
				return base.BeginInvoke("GetAllContactLogEntries", _args, callback, asyncState);
			}
			
			public Ixvirio.Cmgr.Logging.ContactLogEntry[] EndGetAllContactLogEntries(System.IAsyncResult result)
			{
				object[] _args = new object[0];
				return (Ixvirio.Cmgr.Logging.ContactLogEntry[])(base.EndInvoke("GetAllContactLogEntries", _args, result));
			}
		}
	}
}
