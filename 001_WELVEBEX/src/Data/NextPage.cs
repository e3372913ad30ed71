/*
 * Which page to go to next: none set, upload or download.
 */
namespace WELVEBEX.Data
{
	public enum NextPage
	{
		Unspecified,
		Upload,
		Download
	}
}
