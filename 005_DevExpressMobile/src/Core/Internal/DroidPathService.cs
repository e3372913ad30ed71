namespace DevExpress.Mobile.Core.Internal {
	/// <summary>
	/// The platform's path service; the grid asks it for nothing yet.
	/// </summary>
	public class DroidPathService : IPathService {
		public DroidPathService() {
		}
	}
}
