// The completion arguments the generated CmgrServiceClient raises, one per operation with a result.

/// <summary>
/// Result is the operation's return value; reading it rethrows the call's error.
/// </summary>
public class CmgrServiceCompletedEventArgs<T> : System.ComponentModel.AsyncCompletedEventArgs
{
	/// <summary>
	/// Holds the operation's outputs in order, and only element 0 is ever read, as the operation's
	/// return value.
	/// </summary>
	private object[] results;

	/// <summary>
	/// Error, cancellation and the caller's state go to the base class. The results array is kept
	/// by reference exactly as given, and it is never read when the call failed or was cancelled.
	/// </summary>
	public CmgrServiceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
		: base(exception, cancelled, userState)
	{
		this.results = results;
	}

	/// <summary>
	/// The getter repeats the error and cancellation check on every read. A handler can therefore
	/// read Result straight away and let it throw, or test Error and Cancelled first to avoid the
	/// exception.
	/// </summary>
	public T Result
	{
		get
		{
			// Throws a TargetInvocationException that wraps Error when the call failed, or an
			// InvalidOperationException when it was cancelled. Either way a failed or cancelled
			// call never reaches the array.
			base.RaiseExceptionIfNecessary();
			// For value types the cast unboxes. For example, GetBalance with results { 12.50m }
			// yields 12.50. A null element with a value-type T such as bool, int or decimal throws
			// NullReferenceException, while array and class types simply yield null.
			return ((T)(this.results[0]));
		}
	}
}

/// <summary>
/// Each subclass below only fixes T for one operation, so a handler gets a typed Result without
/// casting. The constructors pass every argument through unchanged.
/// </summary>
public class GetConfigurationCompletedEventArgs : CmgrServiceCompletedEventArgs<CmgrWcfService.SmartConfiguration>
{
	public GetConfigurationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
		: base(results, exception, cancelled, userState) { }
}

public class IsValidUserCompletedEventArgs : CmgrServiceCompletedEventArgs<CmgrWcfService.ParticipantValidation>
{
	public IsValidUserCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
		: base(results, exception, cancelled, userState) { }
}

/// <summary>
/// The bool results of UpdateProfile, LogoutParticipant, TriggerWorkflow and the
/// device-registration calls arrive boxed in element 0 and are unboxed by the Result getter.
/// </summary>
public class UpdateProfileCompletedEventArgs : CmgrServiceCompletedEventArgs<bool>
{
	public UpdateProfileCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
		: base(results, exception, cancelled, userState) { }
}

public class LogoutParticipantCompletedEventArgs : CmgrServiceCompletedEventArgs<bool>
{
	public LogoutParticipantCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
		: base(results, exception, cancelled, userState) { }
}

/// <summary>
/// Arrays such as this ParticipantField list come back exactly as deserialized. Nothing here
/// replaces a null array with an empty one, so handlers must allow for null.
/// </summary>
public class GetServiceParticipantCompletedEventArgs : CmgrServiceCompletedEventArgs<CmgrWcfService.ParticipantField[]>
{
	public GetServiceParticipantCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
		: base(results, exception, cancelled, userState) { }
}

/// <summary>
/// For this int count, a null element 0 throws on read rather than giving zero.
/// </summary>
public class GetUnreadMessageCountCompletedEventArgs : CmgrServiceCompletedEventArgs<int>
{
	public GetUnreadMessageCountCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
		: base(results, exception, cancelled, userState) { }
}

public class GetMessagesCompletedEventArgs : CmgrServiceCompletedEventArgs<CmgrWcfService.SmartPhoneMessage[]>
{
	public GetMessagesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
		: base(results, exception, cancelled, userState) { }
}

public class GetUnReadMessagesCompletedEventArgs : CmgrServiceCompletedEventArgs<CmgrWcfService.SmartPhoneMessage[]>
{
	public GetUnReadMessagesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
		: base(results, exception, cancelled, userState) { }
}

public class GetMessageCompletedEventArgs : CmgrServiceCompletedEventArgs<CmgrWcfService.SmartPhoneMessageExtended>
{
	public GetMessageCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
		: base(results, exception, cancelled, userState) { }
}

public class TriggerWorkflowCompletedEventArgs : CmgrServiceCompletedEventArgs<bool>
{
	public TriggerWorkflowCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
		: base(results, exception, cancelled, userState) { }
}

public class CheckIfDeviceRegisteredCompletedEventArgs : CmgrServiceCompletedEventArgs<bool>
{
	public CheckIfDeviceRegisteredCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
		: base(results, exception, cancelled, userState) { }
}

public class RegisterDeviceCompletedEventArgs : CmgrServiceCompletedEventArgs<bool>
{
	public RegisterDeviceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
		: base(results, exception, cancelled, userState) { }
}

public class UnRegisterDeviceCompletedEventArgs : CmgrServiceCompletedEventArgs<bool>
{
	public UnRegisterDeviceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
		: base(results, exception, cancelled, userState) { }
}

/// <summary>
/// A decimal keeps the balance exact in base ten, so a value such as 0.10 stays 0.10 without binary
/// rounding.
/// </summary>
public class GetBalanceCompletedEventArgs : CmgrServiceCompletedEventArgs<decimal>
{
	public GetBalanceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
		: base(results, exception, cancelled, userState) { }
}

/// <summary>
/// Each call yields a single Document, whereas GetDocumentWithoutData below yields an array of the
/// same type.
/// </summary>
public class DownloadDocumentCompletedEventArgs : CmgrServiceCompletedEventArgs<CmgrWcfService.Document>
{
	public DownloadDocumentCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
		: base(results, exception, cancelled, userState) { }
}

public class GetDocumentWithoutDataCompletedEventArgs : CmgrServiceCompletedEventArgs<CmgrWcfService.Document[]>
{
	public GetDocumentWithoutDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
		: base(results, exception, cancelled, userState) { }
}

public class GetTransactionsCompletedEventArgs : CmgrServiceCompletedEventArgs<CmgrWcfService.Transaction[]>
{
	public GetTransactionsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
		: base(results, exception, cancelled, userState) { }
}

public class GetRepairsCompletedEventArgs : CmgrServiceCompletedEventArgs<CmgrWcfService.Repair[]>
{
	public GetRepairsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
		: base(results, exception, cancelled, userState) { }
}

public class SetMessageFromResponseCompletedEventArgs : CmgrServiceCompletedEventArgs<bool>
{
	public SetMessageFromResponseCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
		: base(results, exception, cancelled, userState) { }
}

public class GetParticipantsAsStaffCompletedEventArgs : CmgrServiceCompletedEventArgs<CmgrWcfService.SmallParticipant[]>
{
	public GetParticipantsAsStaffCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
		: base(results, exception, cancelled, userState) { }
}

public class GetHouseholdParticipantsCompletedEventArgs : CmgrServiceCompletedEventArgs<CmgrWcfService.HouseHoldParticipant[]>
{
	public GetHouseholdParticipantsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
		: base(results, exception, cancelled, userState) { }
}

/// <summary>
/// Plain string names, one per available configuration. The array may be empty or null, as
/// delivered.
/// </summary>
public class GetConfigurationNamesCompletedEventArgs : CmgrServiceCompletedEventArgs<string[]>
{
	public GetConfigurationNamesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
		: base(results, exception, cancelled, userState) { }
}

/// <summary>
/// This is the only result type here from the logging namespace. Its elements follow the
/// ContactLogEntry contract.
/// </summary>
public class GetAllContactLogEntriesCompletedEventArgs : CmgrServiceCompletedEventArgs<Ixvirio.Cmgr.Logging.ContactLogEntry[]>
{
	public GetAllContactLogEntriesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState)
		: base(results, exception, cancelled, userState) { }
}
