/*
 * Bindable view of the current user and store name for display. Construction only stores settings.
 * SetProperties must be called to load UserDetails and StoreName from app state, and it does
 * nothing when getCurrentUser is false. Initials and Username are derived from UserDetails, so its
 * setter re-raises their change events.
 */
using System.Text;
using SelfServiceMonitor.Infrastructure.AppState;
using SelfServiceMonitor.Models.Authentication;
using Xamarin.CommunityToolkit.ObjectModel;

namespace SelfServiceMonitor.Models
{
    public class UserInfoModel : ObservableObject
    {
        private string _storeName;
        private UserDetails _userDetails;
        private bool _isStoreVisible;
        private readonly bool _getCurrentUser;
        private readonly IAppState _appState;

        public UserInfoModel(bool getCurrentUser, IAppState appState, bool showStoreName = true)
        {
            _getCurrentUser = getCurrentUser;
            _appState = appState;
            IsStoreVisible = showStoreName;
        }

        public UserDetails UserDetails
        {
            get => _userDetails;
            set
            {
                // The two extra notifications fire even when SetProperty finds the value
                // unchanged.
                SetProperty(ref _userDetails, value);
                OnPropertyChanged(nameof(Initials));
                OnPropertyChanged(nameof(Username));
            }
        }

        public string StoreName
        {
            get => _storeName;
            set => SetProperty(ref _storeName, value);
        }

        public bool IsStoreVisible
        {
            get => _isStoreVisible;
            set => SetProperty(ref _isStoreVisible, value);
        }

        public string Initials
        {
            get
            {
                if (UserDetails == null)
                {
                    return string.Empty;
                }

                var sb = new StringBuilder();
                // Unlike UserDetails.Initials, a missing name adds nothing: "Ada" with a null last
                // name gives "A", and two empty names give "".
                if (UserDetails.FirstName?.Length > 0)
                    sb.Append(UserDetails.FirstName.Substring(0, 1));

                if (UserDetails.LastName?.Length > 0)
                    sb.Append(UserDetails.LastName.Substring(0, 1));

                return sb.ToString().ToUpper();
            }
        }

        public string Username
        {
            get
            {
                if (UserDetails == null)
                {
                    return string.Empty;
                }
                
                // Null parts concatenate as empty and Trim drops the spare space, so "Ada" plus
                // null gives "Ada".
                return (UserDetails.FirstName + " " + UserDetails.LastName).Trim();
            }
        }

        public void SetProperties()
        {
            if (_getCurrentUser)
            {
                UserDetails = _appState.UserDetails.Get();
                // A missing current store leaves StoreName null.
                StoreName = _appState.CurrentStore.Get()?.Name;
            }
        }
    }
}
