/*
 * Reasons a login attempt can fail, from bad input to connection trouble.
 */
namespace WELVEBEX.Data.CustomResults
{
	public enum LoginError
	{
		Unknown,
		ValidationError,
		InvalidCredentials,
		NoJobsConnected,
		HttpErrorCode,
		Exception,
		ConnectionProblem
	}
}
