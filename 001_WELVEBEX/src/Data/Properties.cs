/*
 * Typed static accessors over the running Application's property dictionary, each backed by a
 * private string key. Getters check that the key is present first and fall back to a default when
 * it is absent; enums are stored as their names and parsed back, and the user session is stored as
 * a Base64 string. Setters change only the in-memory dictionary, so Save must be called to persist
 * them, while SaveUserSession and RemoveUserSession persist on their own.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WELVEBEX.Model;
using Xamarin.Forms;

namespace WELVEBEX.Data
{
    public class Properties
    {
        /// <summary>
        /// The property store of the running application (a new App, e.g. after the activity was
        /// started again, has its own).
        /// </summary>
        public static IDictionary<string, object> AppProperties
            => Application.Current.Properties;

        private const string userSessionKey = "UserSessionKey";
        private const string unitsSystemKey = "UnitsSystemKey";
        private const string allowToSendReportsKey = "AllowToSendReportsKey";
        private const string cloudEnvironmentKey = "CloudEnvironmentKey";
        private const string testDeviceEnabledKey = "TestDeviceEnabledKey";
        private const string localTimeEnabledKey = "LocalTimeEnabledKey";

        /// <summary>
        /// Stores the session serialized with ToBase64 and writes the properties to storage
        /// immediately.
        /// </summary>
        public static async Task SaveUserSession(UserSession userSession)
        {
            AppProperties[userSessionKey] = userSession.ToBase64();
            await Application.Current.SavePropertiesAsync();
        }

        public static bool ContainsUserSession
        {
            get { return AppProperties.ContainsKey(userSessionKey); }
        }

        public static bool ContainsUnitsSystem
        {
            get { return AppProperties.ContainsKey(unitsSystemKey); }
        }

        public static bool ContainsAllowToSendReports
        {
            get { return AppProperties.ContainsKey(allowToSendReportsKey); }
        }

        public static bool ContainsCloudEnvironment
        {
            get { return AppProperties.ContainsKey(cloudEnvironmentKey); }
        }

        public static bool ContainsTestDeviceEnabled
        {
            get { return AppProperties.ContainsKey(testDeviceEnabledKey); }
        }

        public static bool ContainsLocalTimeEnabled
        {
            get { return AppProperties.ContainsKey(localTimeEnabledKey); }
        }

        /// <summary>
        /// Deserializes a fresh UserSession from the stored Base64 text on every read; returns null
        /// when no session has been saved.
        /// </summary>
        public static UserSession UserSession
        {
            get
            {
                if (ContainsUserSession)
                {
                    return UserSession
                        .FromBase64(
                            AppProperties[userSessionKey].ToString());
                }

                return null;
            }
        }

        public static UnitsSystem UnitsSystem
        {
            get
            {
                if (ContainsUnitsSystem)
                {
                    var res = UnitsSystem.Default;

                    // The setter writes the value with ToString, so the stored text is the enum
                    // member's name.
                    Enum.TryParse<UnitsSystem>(AppProperties[unitsSystemKey]?.ToString(), out res);
                    return res;
                }

                return UnitsSystem.Default;
            }

            set
            {
                // Stored by name; the getter falls back to UnitsSystem.Default when the key is
                // absent.
                AppProperties[unitsSystemKey] = value.ToString();
            }
        }

        public static bool AllowToSendUsageReports
        {
            get
            {
                // An absent key means false here, whereas TestDeviceEnabled and LocalTimeEnabled
                // treat an absent key as true. The stored object is cast to bool, so the key must
                // hold a boxed bool.
                return ContainsAllowToSendReports &&
                    (bool)AppProperties[allowToSendReportsKey];
            }

            set
            {
                AppProperties[allowToSendReportsKey] = value;
            }
        }

        public static bool TestDeviceEnabled
        {
            get
            {
                return !ContainsTestDeviceEnabled ||
                    (bool)AppProperties[testDeviceEnabledKey];
            }

            set
            {
                AppProperties[testDeviceEnabledKey] = value;
            }
        }

        public static CloudEnvironment CloudEnvironment
        {
            get
            {
                if (ContainsCloudEnvironment)
                {
                    var res = CloudEnvironment.Prod;

                    Enum.TryParse<CloudEnvironment>(AppProperties[cloudEnvironmentKey]?.ToString(), out res);
                    return res;
                }

                return CloudEnvironment.Prod;
            }

            set
            {
                AppProperties[cloudEnvironmentKey] = value.ToString();
            }
        }

        public static bool LocalTimeEnabled
        {
            get
            {
                return !ContainsLocalTimeEnabled ||
                    (bool)AppProperties[localTimeEnabledKey];
            }

            set
            {
                AppProperties[localTimeEnabledKey] = value;
            }
        }

        /// <summary>
        /// Persists the property dictionary, including changes made through the setters above.
        /// </summary>
        public static async Task Save()
        {
            await Application.Current.SavePropertiesAsync();
        }

        /// <summary>
        /// Declared async void, so callers cannot await it; the key is removed synchronously before
        /// the save starts.
        /// </summary>
        public static async void RemoveUserSession()
        {
            AppProperties.Remove(userSessionKey);

            await Save();
        }
    }
}
