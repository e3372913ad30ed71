/*
 * Holds the busy flag and two message lines for a page's overlay. Every set raises a change
 * notification, even when the new value equals the old one.
 */
namespace WELVEBEX.ViewModel
{
    /// <summary>
    /// A view model whose page shows a busy overlay with up to two lines of text.
    /// </summary>
    public class BusyViewModel : BaseViewModel
    {
        protected bool _isBusy;
        protected string _message;
        private string _message2;

        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            set
            {
                _isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }

        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
                RaisePropertyChanged(nameof(Message));
            }
        }

        public string Message2
        {
            get
            {
                return _message2;
            }
            set
            {
                _message2 = value;
                RaisePropertyChanged(nameof(Message2));
            }
        }

        /// <summary>
        /// Resets the flag first and then the texts, which become empty strings rather than null.
        /// </summary>
        public void ClearStatus()
        {
            IsBusy = false;
            Message = string.Empty;
            Message2 = string.Empty;
        }
    }
}
