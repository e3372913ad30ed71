namespace WELVEBEX.ViewModel
{
    /// <summary>
    /// The EULA that the first start asks the user to accept.
    /// </summary>
    public class EulaPrivacyPageViewModel : BaseViewModel
    {
        public string EulaContentPage { get; } = "Eula.html";
    }
}
