/*
 * Keeps app-wide settings in one static class. The identity and connection values (service URL,
 * staff external id, participant id, username, configuration name, staff id and the staff flag)
 * are persisted through the Plugin.Settings store. Each read returns the stored value or the
 * field's default when the key was never written, and each write stores it at once. The
 * configuration object, the lookup lists and the user-defined fields live only in static fields
 * for the life of the process. Each of those getters creates an empty instance on first read, so
 * none of them returns null.
 */
using System;
using System.Collections.Generic;
using Ixvirio.Cmgr.Configuration;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace SmartTenancy.Configuration
{
    public static class Settings
    {
        /// <summary>
        /// These strings are the keys in the persistent store. Renaming one leaves any value saved
        /// under the old key unread, so the getter falls back to its default.
        /// </summary>
        private const string ServiceUrlKey = "service_url_key";
        private const string StaffExternalIdKey = "staff_external_id_key";
        private static readonly string ServiceUrlDefault = string.Empty;
        private static readonly string StaffExternalIdDefault = string.Empty;

        public static string ServiceUrl
        {
            get { return AppSettings.GetValueOrDefault(ServiceUrlKey, ServiceUrlDefault); }
            set { AppSettings.AddOrUpdateValue(ServiceUrlKey, value); }
        }
        public static string StaffExternalId
        {
            get { return AppSettings.GetValueOrDefault(StaffExternalIdKey, StaffExternalIdDefault); }
            set { AppSettings.AddOrUpdateValue(StaffExternalIdKey, value); }
        }

        private const string ParticipantIdKey = "participant_id_key";
        /// <summary>
        /// A participant id that was never stored reads back as Guid.Empty.
        /// </summary>
        private static readonly Guid ParticipantIdDefault = Guid.Empty;

        private const string UsernameKey = "username_key";
        private static readonly string UsernameDefault = string.Empty;

        private const string ConfigurationNameKey = "configuration_name_key";
        private static readonly string ConfigurationNameDefault = string.Empty;

        private const string StaffIdKey = "staff_id_key";
        private static readonly Guid StaffIdDefault = Guid.Empty;

        private const string IsStaffKey = "is_staff_key";
        private static readonly bool IsStaffDefault = false;

        /// <summary>
        /// Resolves CrossSettings.Current on every access instead of keeping it in a field. Every
        /// persisted property below goes through it.
        /// </summary>
        private static ISettings AppSettings
        {
            get { return CrossSettings.Current; }
        }

        public static Guid ParticipantId
        {
            get { return AppSettings.GetValueOrDefault(ParticipantIdKey, ParticipantIdDefault); }
            set { AppSettings.AddOrUpdateValue(ParticipantIdKey, value); }
        }

        public static string Username
        {
            get { return AppSettings.GetValueOrDefault(UsernameKey, UsernameDefault); }
            set { AppSettings.AddOrUpdateValue(UsernameKey, value); }
        }

        public static string ConfigurationName
        {
            get { return AppSettings.GetValueOrDefault(ConfigurationNameKey, ConfigurationNameDefault); }
            set { AppSettings.AddOrUpdateValue(ConfigurationNameKey, value); }
        }

        public static Guid StaffId
        {
            get { return AppSettings.GetValueOrDefault(StaffIdKey, StaffIdDefault); }
            set { AppSettings.AddOrUpdateValue(StaffIdKey, value); }
    }

        public static bool IsStaff
        {
            get { return AppSettings.GetValueOrDefault(IsStaffKey, IsStaffDefault); }
            set { AppSettings.AddOrUpdateValue(IsStaffKey, value); }
        }

        private static SmartphoneConfiguration configuration;
        /// <summary>
        /// Lazily created on first read. Setting null makes the next read build a fresh default
        /// instance instead of returning null.
        /// </summary>
        public static SmartphoneConfiguration Configuration
        {
            get
            {
                if (configuration == null)
                {
                    configuration = GetDefaultConfiguration();
                }
                return configuration;
            }

            set { configuration = value; }
        }

        /// <summary>
        /// Returns a new SmartphoneConfiguration built with its parameterless constructor, so its
        /// members hold whatever that constructor gives them.
        /// </summary>
        private static SmartphoneConfiguration GetDefaultConfiguration()
        {
            return new SmartphoneConfiguration();
        }

        static List<string> languages;
        /// <summary>
        /// Every read returns the same list instance, so callers that add to it change the shared
        /// list. Assigning null makes the next read create a new empty list.
        /// </summary>
        public static List<string> Languages
        {
            get
            {
                if (languages == null)
                    languages = new List<string>();

                return languages;
            }
            set { languages = value; }
        }

        static List<string> dissabilities;
        public static List<string> Dissabilities
        {
            get
            {
                if (dissabilities == null)
                    dissabilities = new List<string>();

                return dissabilities;
            }
            set { dissabilities = value; }
        }

        static List<string> ethnicities;
        public static List<string> Ethnicities
        {
            get
            {
                if (ethnicities == null)
                    ethnicities = new List<string>();

                return ethnicities;
            }
            set { ethnicities = value; }
        }

        static List<string> participantTypes;
        public static List<string> ParticipantTypes
        {
            get
            {
                if (participantTypes == null)
                    participantTypes = new List<string>();

                return participantTypes;
            }
            set { participantTypes = value; }
        }

        static List<CmgrWcfService.PropertyField> userdefinedfields;
        /// <summary>
        /// Follows the same lazy pattern as the string lists above, but holds
        /// CmgrWcfService.PropertyField items.
        /// </summary>
        public static List<CmgrWcfService.PropertyField> UserDefinedFields
        {
            get
            {
                if (userdefinedfields == null)
                    userdefinedfields = new List<CmgrWcfService.PropertyField>();

                return userdefinedfields;
            }
            set { userdefinedfields = value; }
        }
    }
}
