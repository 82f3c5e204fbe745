/*
 * Defines the data shapes that travel as XML between this program and a SOAP web service, so that
 * XmlSerializer can turn each one into elements and read it back. Every class is a plain bag of
 * private fields behind public get/set properties, with no logic and no declared constructor. Each
 * carries the same XmlType namespace, and only the public properties take part in serialization.
 * The types nest into trees. Subscription holds super-channel subscriptions, which hold channel
 * subscriptions, which hold topic subscriptions; a parallel tree adds an adult flag at the channel
 * level. The XmlInclude attributes on SuperChannel, Channel and Topic let a derived instance stand
 * in a base-typed slot and come back as the derived type.
 */
namespace Evvaro.EvvaroWS {
    using System.Diagnostics;
    using System.Web.Services;
    using System.ComponentModel;
    using System.Web.Services.Protocols;
    using System;
    using System.Xml.Serialization;
    
    
    /// <summary>
    /// Pairs a device name with a count. DebuggerStepThrough makes the debugger step over these
    /// accessors, and DesignerCategory("code") keeps the class in the code view. Since no
    /// constructor is declared, the implicit parameterless one is what XmlSerializer uses to create
    /// instances. Adding a constructor with parameters and no parameterless one would stop
    /// deserialization of this type and of every type that nests it.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class DeviceEntry {
        
        private string deviceNameField;
        
        private int entryCountField;
        
        /// <summary>
        /// XmlSerializer names the element after the property exactly, so this lowercase name is
        /// part of the wire format. Changing it to DeviceName would write a different element and
        /// stop matching what the other side sends.
        /// </summary>
        public string deviceName {
            get {
                return this.deviceNameField;
            }
            set {
                this.deviceNameField = value;
            }
        }
        
        /// <summary>
        /// An int is a value type, so it is always written and reads as 0 when the element is
        /// absent. A sent 0 and a missing value cannot be told apart.
        /// </summary>
        public int entryCount {
            get {
                return this.entryCountField;
            }
            set {
                this.entryCountField = value;
            }
        }
    }
    
    /// <summary>
    /// Carries four channel counts as independent values. Nothing here checks that
    /// TotalOfNewChannelsToday is at most TotalOfNewChannelsInTheLast30Days, or that either is at
    /// most TotalOfChannels.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class ChannelTotalStats {
        
        private int totalOfChannelsField;
        
        private int totalOfNewChannelsTodayField;
        
        private int totalOfNewChannelsInTheLast30DaysField;
        
        private int[] newChannelsPerDayInTheLast30DaysField;
        
        public int TotalOfChannels {
            get {
                return this.totalOfChannelsField;
            }
            set {
                this.totalOfChannelsField = value;
            }
        }
        
        public int TotalOfNewChannelsToday {
            get {
                return this.totalOfNewChannelsTodayField;
            }
            set {
                this.totalOfNewChannelsTodayField = value;
            }
        }
        
        public int TotalOfNewChannelsInTheLast30Days {
            get {
                return this.totalOfNewChannelsInTheLast30DaysField;
            }
            set {
                this.totalOfNewChannelsInTheLast30DaysField = value;
            }
        }
        
        /// <summary>
        /// An array property becomes a wrapper element holding one child per item. An absent
        /// wrapper leaves null, while a present but empty one gives a zero-length array, so readers
        /// must handle both. Nothing fixes the length at 30 or ties the items to the 30-day total.
        /// </summary>
        public int[] NewChannelsPerDayInTheLast30Days {
            get {
                return this.newChannelsPerDayInTheLast30DaysField;
            }
            set {
                this.newChannelsPerDayInTheLast30DaysField = value;
            }
        }
    }
    
    /// <summary>
    /// Carries the same four-count shape as ChannelTotalStats, for users. Because it is a separate
    /// XML type, it is not interchangeable with ChannelTotalStats.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class UserTotalStats {
        
        private int totalOfUsersField;
        
        private int totalOfNewUsersTodayField;
        
        private int totalOfNewUsersInTheLast30DaysField;
        
        private int[] newUsersPerDayInTheLast30DaysField;
        
        public int TotalOfUsers {
            get {
                return this.totalOfUsersField;
            }
            set {
                this.totalOfUsersField = value;
            }
        }
        
        public int TotalOfNewUsersToday {
            get {
                return this.totalOfNewUsersTodayField;
            }
            set {
                this.totalOfNewUsersTodayField = value;
            }
        }
        
        public int TotalOfNewUsersInTheLast30Days {
            get {
                return this.totalOfNewUsersInTheLast30DaysField;
            }
            set {
                this.totalOfNewUsersInTheLast30DaysField = value;
            }
        }
        
        /// <summary>
        /// The sum of these items is not checked against TotalOfNewUsersInTheLast30Days. For
        /// example, items of 3, 0 and 5 alongside a total of 10 deserialize without complaint, and
        /// any reconciliation is left to the caller.
        /// </summary>
        public int[] NewUsersPerDayInTheLast30Days {
            get {
                return this.newUsersPerDayInTheLast30DaysField;
            }
            set {
                this.newUsersPerDayInTheLast30DaysField = value;
            }
        }
    }
    
    /// <summary>
    /// Groups unrelated site-wide counters into one message. Each is an int that defaults to 0 when
    /// missing.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class OtherStats {
        
        private int totalOfUsersField;
        
        private int totalOfEmailsSentField;
        
        private int totalOfArchivedItemsField;
        
        private int downloadCountField;
        
        /// <summary>
        /// The name is used as it stands for the element. Being an int, the value carries no
        /// fractional part, so any averaging must round before it is set.
        /// </summary>
        private int averageTimePassedInNHMField;
        
        /// <summary>
        /// This is stored separately from UserTotalStats.TotalOfUsers. The two can hold different
        /// numbers, and nothing here makes them agree.
        /// </summary>
        public int TotalOfUsers {
            get {
                return this.totalOfUsersField;
            }
            set {
                this.totalOfUsersField = value;
            }
        }
        
        public int TotalOfEmailsSent {
            get {
                return this.totalOfEmailsSentField;
            }
            set {
                this.totalOfEmailsSentField = value;
            }
        }
        
        public int TotalOfArchivedItems {
            get {
                return this.totalOfArchivedItemsField;
            }
            set {
                this.totalOfArchivedItemsField = value;
            }
        }
        
        public int DownloadCount {
            get {
                return this.downloadCountField;
            }
            set {
                this.downloadCountField = value;
            }
        }
        
        public int AverageTimePassedInNHM {
            get {
                return this.averageTimePassedInNHMField;
            }
            set {
                this.averageTimePassedInNHMField = value;
            }
        }
    }
    
    /// <summary>
    /// Nothing requires TotalOfJournalChannelsCreated plus TotalOfImageChannelsCreated to be at
    /// most TotalOfChannelsCreated. For example, 10 and 5 against a total of 12 would pass through
    /// unchanged.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class ChannelTypesTotalStats {
        
        private int totalOfChannelsCreatedField;
        
        private int totalOfJournalChannelsCreatedField;
        
        private int totalOfImageChannelsCreatedField;
        
        public int TotalOfChannelsCreated {
            get {
                return this.totalOfChannelsCreatedField;
            }
            set {
                this.totalOfChannelsCreatedField = value;
            }
        }
        
        public int TotalOfJournalChannelsCreated {
            get {
                return this.totalOfJournalChannelsCreatedField;
            }
            set {
                this.totalOfJournalChannelsCreatedField = value;
            }
        }
        
        public int TotalOfImageChannelsCreated {
            get {
                return this.totalOfImageChannelsCreatedField;
            }
            set {
                this.totalOfImageChannelsCreatedField = value;
            }
        }
    }
    
    /// <summary>
    /// Per-channel counters keyed by ChannelName, a string, rather than by a numeric channel ID. A
    /// null name serializes without error, so callers that look stats up by name must allow for
    /// that.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class ChannelStats {
        
        private string channelNameField;
        
        private int totalOfRefreshesField;
        
        private int totalOfSubscriptionsField;
        
        private int totalTimesOpenedField;
        
        /// <summary>
        /// The unit of this time value is not fixed by this type. It is a whole-number int like the
        /// counters beside it.
        /// </summary>
        private int totalTimeConsumedField;
        
        public string ChannelName {
            get {
                return this.channelNameField;
            }
            set {
                this.channelNameField = value;
            }
        }
        
        public int TotalOfRefreshes {
            get {
                return this.totalOfRefreshesField;
            }
            set {
                this.totalOfRefreshesField = value;
            }
        }
        
        public int TotalOfSubscriptions {
            get {
                return this.totalOfSubscriptionsField;
            }
            set {
                this.totalOfSubscriptionsField = value;
            }
        }
        
        public int TotalTimesOpened {
            get {
                return this.totalTimesOpenedField;
            }
            set {
                this.totalTimesOpenedField = value;
            }
        }
        
        public int TotalTimeConsumed {
            get {
                return this.totalTimeConsumedField;
            }
            set {
                this.totalTimeConsumedField = value;
            }
        }
    }
    
    /// <summary>
    /// Each of RssFeedStats, KeywordStats and TopicSearchEngineStats is a name-and-Count pair of
    /// the same shape. Each has its own XML type name, so one cannot be sent where another is
    /// expected.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class RssFeedStats {
        
        private string rSSFeedNameField;
        
        private int countField;
        
        /// <summary>
        /// The leading lowercase letter in the backing field only mirrors the property. The element
        /// name on the wire is RSSFeedName, taken from the property.
        /// </summary>
        public string RSSFeedName {
            get {
                return this.rSSFeedNameField;
            }
            set {
                this.rSSFeedNameField = value;
            }
        }
        
        public int Count {
            get {
                return this.countField;
            }
            set {
                this.countField = value;
            }
        }
    }
    
    /// <summary>
    /// A keyword string with its Count. Duplicate keywords in one array are not merged here.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class KeywordStats {
        
        private string keywordField;
        
        private int countField;
        
        public string Keyword {
            get {
                return this.keywordField;
            }
            set {
                this.keywordField = value;
            }
        }
        
        public int Count {
            get {
                return this.countField;
            }
            set {
                this.countField = value;
            }
        }
    }
    
    /// <summary>
    /// Like the other name-and-count pairs, it relies on callers to keep the name and Count
    /// together. No validation runs when either is set.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class TopicSearchEngineStats {
        
        private string topicSearchEngineField;
        
        private int countField;
        
        public string TopicSearchEngine {
            get {
                return this.topicSearchEngineField;
            }
            set {
                this.topicSearchEngineField = value;
            }
        }
        
        public int Count {
            get {
                return this.countField;
            }
            set {
                this.countField = value;
            }
        }
    }
    
    /// <summary>
    /// Holds a labelled count with a share. It is the item type of both arrays in UserProfileStats.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class Statistic {
        
        private string identifierField;
        
        private int countField;
        
        /// <summary>
        /// A float is the only non-integer member in these statistics types. It serializes as an
        /// XML float.
        /// </summary>
        private float percentageField;
        
        public string Identifier {
            get {
                return this.identifierField;
            }
            set {
                this.identifierField = value;
            }
        }
        
        public int Count {
            get {
                return this.countField;
            }
            set {
                this.countField = value;
            }
        }
        
        /// <summary>
        /// The scale is not fixed here, and nothing checks Percentage against Count. A count of 25
        /// out of 200 could arrive as 12.5 or as 0.125, so producer and consumer must agree on
        /// which.
        /// </summary>
        public float Percentage {
            get {
                return this.percentageField;
            }
            set {
                this.percentageField = value;
            }
        }
    }
    
    /// <summary>
    /// Two arrays of Statistic, one for all users and one for active users. Either may be null when
    /// its wrapper element is missing, and they are not required to share identifiers or length.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class UserProfileStats {
        
        private Statistic[] allUsersStatsField;
        
        private Statistic[] activeUsersStatsField;
        
        public Statistic[] AllUsersStats {
            get {
                return this.allUsersStatsField;
            }
            set {
                this.allUsersStatsField = value;
            }
        }
        
        public Statistic[] ActiveUsersStats {
            get {
                return this.activeUsersStatsField;
            }
            set {
                this.activeUsersStatsField = value;
            }
        }
    }
    
    /// <summary>
    /// Per-user activity figures, attached to a user through User.Stats. Every int member defaults
    /// to 0 when its element is missing.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class UserStats {
        
        private int totalUpTimeField;
        
        /// <summary>
        /// The spelling here is the element name on the wire. Correcting it would change the XML
        /// and stop this member from matching incoming data.
        /// </summary>
        private int avrerageUpTimeField;
        
        private int totalEmailsSentField;
        
        private int totalArchivedItemsField;
        
        private int totalOfSubscriptionsField;
        
        private int totalOfRefreshesField;
        
        /// <summary>
        /// DateTime is a value type. It is always written, and it stays DateTime.MinValue when the
        /// element is absent, which callers may need to treat as "never".
        /// </summary>
        private System.DateTime lastTimeUsedField;
        
        public int TotalUpTime {
            get {
                return this.totalUpTimeField;
            }
            set {
                this.totalUpTimeField = value;
            }
        }
        
        public int AvrerageUpTime {
            get {
                return this.avrerageUpTimeField;
            }
            set {
                this.avrerageUpTimeField = value;
            }
        }
        
        public int TotalEmailsSent {
            get {
                return this.totalEmailsSentField;
            }
            set {
                this.totalEmailsSentField = value;
            }
        }
        
        public int TotalArchivedItems {
            get {
                return this.totalArchivedItemsField;
            }
            set {
                this.totalArchivedItemsField = value;
            }
        }
        
        public int TotalOfSubscriptions {
            get {
                return this.totalOfSubscriptionsField;
            }
            set {
                this.totalOfSubscriptionsField = value;
            }
        }
        
        public int TotalOfRefreshes {
            get {
                return this.totalOfRefreshesField;
            }
            set {
                this.totalOfRefreshesField = value;
            }
        }
        
        public System.DateTime LastTimeUsed {
            get {
                return this.lastTimeUsedField;
            }
            set {
                this.lastTimeUsedField = value;
            }
        }
    }
    
    /// <summary>
    /// Account and profile fields for one user, reached through User.PersonalInfos. Strings left
    /// unset serialize as absent elements and come back null.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class UserPersonalInfos {
        
        private string usernameField;
        
        private string passwordField;
        
        private string firstNameField;
        
        private string lastNameField;
        
        /// <summary>
        /// BirthDate and Age are stored independently and nothing derives one from the other. A
        /// BirthDate that implies 30 can sit beside an Age of 25.
        /// </summary>
        private System.DateTime birthDateField;
        
        /// <summary>
        /// Defaults to 0 when missing, which is also a valid-looking age. A 0 here therefore does
        /// not prove the value was sent.
        /// </summary>
        private int ageField;
        
        /// <summary>
        /// XmlSerializer writes an enum by member name, so renaming a UserSex member changes the
        /// XML. A missing element leaves default(UserSex).
        /// </summary>
        private UserSex sexField;
        
        private string streetField;
        
        private string cityField;
        
        private string stateField;
        
        private string countryField;
        
        private string postalCodeField;
        
        private string emailField;
        
        /// <summary>
        /// A single string, unlike DeviceEntry, which pairs a device name with a count. No list of
        /// devices is held here.
        /// </summary>
        private string deviceField;
        
        private System.DateTime registrationDateField;
        
        /// <summary>
        /// Active and Activated are separate flags with no rule linking them. Both are false on a
        /// freshly created instance and when their elements are missing.
        /// </summary>
        private bool activeField;
        
        private bool activatedField;
        
        public string Username {
            get {
                return this.usernameField;
            }
            set {
                this.usernameField = value;
            }
        }
        
        public string Password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        public string FirstName {
            get {
                return this.firstNameField;
            }
            set {
                this.firstNameField = value;
            }
        }
        
        public string LastName {
            get {
                return this.lastNameField;
            }
            set {
                this.lastNameField = value;
            }
        }
        
        public System.DateTime BirthDate {
            get {
                return this.birthDateField;
            }
            set {
                this.birthDateField = value;
            }
        }
        
        public int Age {
            get {
                return this.ageField;
            }
            set {
                this.ageField = value;
            }
        }
        
        public UserSex Sex {
            get {
                return this.sexField;
            }
            set {
                this.sexField = value;
            }
        }
        
        public string Street {
            get {
                return this.streetField;
            }
            set {
                this.streetField = value;
            }
        }
        
        public string City {
            get {
                return this.cityField;
            }
            set {
                this.cityField = value;
            }
        }
        
        public string State {
            get {
                return this.stateField;
            }
            set {
                this.stateField = value;
            }
        }
        
        public string Country {
            get {
                return this.countryField;
            }
            set {
                this.countryField = value;
            }
        }
        
        public string PostalCode {
            get {
                return this.postalCodeField;
            }
            set {
                this.postalCodeField = value;
            }
        }
        
        public string Email {
            get {
                return this.emailField;
            }
            set {
                this.emailField = value;
            }
        }
        
        public string Device {
            get {
                return this.deviceField;
            }
            set {
                this.deviceField = value;
            }
        }
        
        /// <summary>
        /// Like BirthDate, this is a DateTime that reads as DateTime.MinValue if the element is
        /// absent.
        /// </summary>
        public System.DateTime RegistrationDate {
            get {
                return this.registrationDateField;
            }
            set {
                this.registrationDateField = value;
            }
        }
        
        public bool Active {
            get {
                return this.activeField;
            }
            set {
                this.activeField = value;
            }
        }
        
        public bool Activated {
            get {
                return this.activatedField;
            }
            set {
                this.activatedField = value;
            }
        }
    }
    
    /// <summary>
    /// Composes a user from an ID, a UserPersonalInfos and a UserStats. Either nested object may be
    /// null after deserialization if its element was not sent, so PersonalInfos and Stats need null
    /// checks before use.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class User {
        
        /// <summary>
        /// An int ID that defaults to 0 when missing. Nothing here rejects 0 or duplicate IDs
        /// across users.
        /// </summary>
        private int userIDField;
        
        private UserPersonalInfos personalInfosField;
        
        private UserStats statsField;
        
        public int UserID {
            get {
                return this.userIDField;
            }
            set {
                this.userIDField = value;
            }
        }
        
        public UserPersonalInfos PersonalInfos {
            get {
                return this.personalInfosField;
            }
            set {
                this.personalInfosField = value;
            }
        }
        
        public UserStats Stats {
            get {
                return this.statsField;
            }
            set {
                this.statsField = value;
            }
        }
    }
    
    /// <summary>
    /// A lighter channel record than Channel. Its property names are mostly lowercase, so its
    /// element names differ from Channel's even where the meaning looks shared.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class ChannelBasicInfo {
        
        private string nameField;
        
        /// <summary>
        /// Metadata is an opaque string here and is not parsed by these types.
        /// </summary>
        private string metadataField;
        
        private int channelIDField;
        
        private string channelCreationDateField;
        
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public string metadata {
            get {
                return this.metadataField;
            }
            set {
                this.metadataField = value;
            }
        }
        
        public int channelID {
            get {
                return this.channelIDField;
            }
            set {
                this.channelIDField = value;
            }
        }
        
        /// <summary>
        /// Unlike Channel.CreationDate, this is a string. XmlSerializer does no date parsing on it,
        /// and any format conversion falls to the caller.
        /// </summary>
        public string ChannelCreationDate {
            get {
                return this.channelCreationDateField;
            }
            set {
                this.channelCreationDateField = value;
            }
        }
    }
    
    /// <summary>
    /// Pairs a channel ID with a bool, and both default (0 and false) when absent. A false Refresh
    /// is indistinguishable from one never sent.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class ChannelRefresh {
        
        private int channelIDField;
        
        private bool refreshField;
        
        public int ChannelID {
            get {
                return this.channelIDField;
            }
            set {
                this.channelIDField = value;
            }
        }
        
        public bool Refresh {
            get {
                return this.refreshField;
            }
            set {
                this.refreshField = value;
            }
        }
    }
    
    /// <summary>
    /// A lowercase-named pair of channel ID and hit count. These element names differ from
    /// ChannelRefresh's ChannelID.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class ChannelHitCount {
        
        private int channelIDField;
        
        private int hitCountField;
        
        public int channelID {
            get {
                return this.channelIDField;
            }
            set {
                this.channelIDField = value;
            }
        }
        
        public int hitCount {
            get {
                return this.hitCountField;
            }
            set {
                this.hitCountField = value;
            }
        }
    }
    
    /// <summary>
    /// Root of the adult-flag subscription tree: SuperChannelSubscriptionWithAdultFlag items hold
    /// ChannelSubscriptionWithAdultFlag items, which hold TopicSubscription items. It has no link
    /// to the Subscription type.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class SubscriptionWithAdultFlag {
        
        private SuperChannelSubscriptionWithAdultFlag[] superChannelSubscriptionArrayField;
        
        public SuperChannelSubscriptionWithAdultFlag[] superChannelSubscriptionArray {
            get {
                return this.superChannelSubscriptionArrayField;
            }
            set {
                this.superChannelSubscriptionArrayField = value;
            }
        }
    }
    
    /// <summary>
    /// The XmlInclude attributes tell XmlSerializer about these two subclasses. A derived instance
    /// in a SuperChannel-typed slot is then written with an xsi:type marker and read back as that
    /// subclass. A new subclass needs its own XmlInclude here, or serializing it through a
    /// SuperChannel reference throws.
    /// </summary>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SuperChannelSubscription))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(SuperChannelSubscriptionWithAdultFlag))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class SuperChannel {
        
        private string nameField;
        
        /// <summary>
        /// These members are lowercase on the wire, unlike the capitalized ID and AuthorID on
        /// Channel.
        /// </summary>
        private int idField;
        
        private int authorIDField;
        
        private bool isPublishedField;
        
        private bool isPrivateField;
        
        private string metadataField;
        
        /// <summary>
        /// An ordering number kept as a plain int. Uniqueness and gaps are not checked, and the
        /// array order in a parent is kept separately from this value.
        /// </summary>
        private int positionField;
        
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public int id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public int authorID {
            get {
                return this.authorIDField;
            }
            set {
                this.authorIDField = value;
            }
        }
        
        public bool isPublished {
            get {
                return this.isPublishedField;
            }
            set {
                this.isPublishedField = value;
            }
        }
        
        public bool isPrivate {
            get {
                return this.isPrivateField;
            }
            set {
                this.isPrivateField = value;
            }
        }
        
        public string metadata {
            get {
                return this.metadataField;
            }
            set {
                this.metadataField = value;
            }
        }
        
        public int position {
            get {
                return this.positionField;
            }
            set {
                this.positionField = value;
            }
        }
    }
    
    /// <summary>
    /// This derives from SuperChannel, not from SuperChannelSubscription, so it cannot be passed
    /// where a SuperChannelSubscription is expected. Its array also holds the adult-flag channel
    /// type, not ChannelSubscription.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class SuperChannelSubscriptionWithAdultFlag : SuperChannel {
        
        /// <summary>
        /// Null when the wrapper element is absent, empty when present with no items. Code walking
        /// the tree must check for both.
        /// </summary>
        private ChannelSubscriptionWithAdultFlag[] channelSubscriptionArrayField;
        
        public ChannelSubscriptionWithAdultFlag[] channelSubscriptionArray {
            get {
                return this.channelSubscriptionArrayField;
            }
            set {
                this.channelSubscriptionArrayField = value;
            }
        }
    }
    
    /// <summary>
    /// The XmlInclude list covers exactly ChannelSubscription and ChannelSubscriptionWithAdultFlag.
    /// Only these two subclasses may travel in a Channel-typed slot, and each is restored as its
    /// own type through xsi:type.
    /// </summary>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ChannelSubscription))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(ChannelSubscriptionWithAdultFlag))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class Channel {
        
        private int idField;
        
        private int authorIDField;
        
        private string authorUsernameField;
        
        private string authorNameField;
        
        private string nameField;
        
        /// <summary>
        /// Holds a ChannelType enum, written by member name. It is default(ChannelType) when
        /// missing.
        /// </summary>
        private ChannelType typeField;
        
        private bool isPublishedField;
        
        private bool isPrivateField;
        
        private string metadataField;
        
        private int refreshIntervalField;
        
        private int positionField;
        
        private System.DateTime creationDateField;
        
        private int superChannelIDField;
        
        /// <summary>
        /// Casing is mixed in this class: ID, Name and IsPublished are capitalized, while position
        /// and superChannelID are not. Each spelling is the element name, so making them consistent
        /// would change the XML contract.
        /// </summary>
        public int ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public int AuthorID {
            get {
                return this.authorIDField;
            }
            set {
                this.authorIDField = value;
            }
        }
        
        public string AuthorUsername {
            get {
                return this.authorUsernameField;
            }
            set {
                this.authorUsernameField = value;
            }
        }
        
        public string AuthorName {
            get {
                return this.authorNameField;
            }
            set {
                this.authorNameField = value;
            }
        }
        
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public ChannelType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        public bool IsPublished {
            get {
                return this.isPublishedField;
            }
            set {
                this.isPublishedField = value;
            }
        }
        
        public bool IsPrivate {
            get {
                return this.isPrivateField;
            }
            set {
                this.isPrivateField = value;
            }
        }
        
        public string Metadata {
            get {
                return this.metadataField;
            }
            set {
                this.metadataField = value;
            }
        }
        
        /// <summary>
        /// An int with no unit fixed by this type. A missing element leaves 0, which a caller
        /// scheduling refreshes must not treat as a valid interval without checking.
        /// </summary>
        public int RefreshInterval {
            get {
                return this.refreshIntervalField;
            }
            set {
                this.refreshIntervalField = value;
            }
        }
        
        public int position {
            get {
                return this.positionField;
            }
            set {
                this.positionField = value;
            }
        }
        
        /// <summary>
        /// A DateTime that reads as DateTime.MinValue when absent. Compare ChannelBasicInfo, which
        /// carries its creation date as a string.
        /// </summary>
        public System.DateTime CreationDate {
            get {
                return this.creationDateField;
            }
            set {
                this.creationDateField = value;
            }
        }
        
        /// <summary>
        /// A plain int. Nothing here requires it to match the id of the SuperChannelSubscription
        /// whose array holds this channel.
        /// </summary>
        public int superChannelID {
            get {
                return this.superChannelIDField;
            }
            set {
                this.superChannelIDField = value;
            }
        }
    }
    
    /// <summary>
    /// Mirrors ChannelSubscription with an added isAdult flag, but inherits from Channel directly.
    /// nbHits, nbSubscriber and topicSubscriptionArray are therefore declared again rather than
    /// shared. Changes to one of the two subscription types do not carry over to the other.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class ChannelSubscriptionWithAdultFlag : Channel {
        
        private bool isAdultField;
        
        private int nbHitsField;
        
        private int nbSubscriberField;
        
        private TopicSubscription[] topicSubscriptionArrayField;
        
        /// <summary>
        /// Defaults to false, both on construction and when the element is missing from the XML.
        /// </summary>
        public bool isAdult {
            get {
                return this.isAdultField;
            }
            set {
                this.isAdultField = value;
            }
        }
        
        /// <summary>
        /// nbHits and nbSubscriber are independent ints. No relation between them is enforced.
        /// </summary>
        public int nbHits {
            get {
                return this.nbHitsField;
            }
            set {
                this.nbHitsField = value;
            }
        }
        
        public int nbSubscriber {
            get {
                return this.nbSubscriberField;
            }
            set {
                this.nbSubscriberField = value;
            }
        }
        
        public TopicSubscription[] topicSubscriptionArray {
            get {
                return this.topicSubscriptionArrayField;
            }
            set {
                this.topicSubscriptionArrayField = value;
            }
        }
    }
    
    /// <summary>
    /// The single XmlInclude lets a TopicSubscription travel in a Topic-typed slot and come back as
    /// TopicSubscription.
    /// </summary>
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(TopicSubscription))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class Topic {
        
        private int idField;
        
        private int channelIDField;
        
        private string channelNameField;
        
        private string nameField;
        
        /// <summary>
        /// A TopicType enum, written by member name. Renaming a member changes the XML it produces.
        /// </summary>
        private TopicType typeField;
        
        private string urlField;
        
        private int nbItemsField;
        
        private string siteNameField;
        
        /// <summary>
        /// Both position and order are ints on this type. Nothing here relates or validates them,
        /// so each consumer decides which one it sorts by.
        /// </summary>
        private int positionField;
        
        private string usernameField;
        
        private string passwordField;
        
        private int orderField;
        
        public int id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public int channelID {
            get {
                return this.channelIDField;
            }
            set {
                this.channelIDField = value;
            }
        }
        
        public string channelName {
            get {
                return this.channelNameField;
            }
            set {
                this.channelNameField = value;
            }
        }
        
        public string name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        public TopicType type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        /// <summary>
        /// The url is an uninterpreted string. No format check happens on set or during
        /// deserialization.
        /// </summary>
        public string url {
            get {
                return this.urlField;
            }
            set {
                this.urlField = value;
            }
        }
        
        public int nbItems {
            get {
                return this.nbItemsField;
            }
            set {
                this.nbItemsField = value;
            }
        }
        
        public string siteName {
            get {
                return this.siteNameField;
            }
            set {
                this.siteNameField = value;
            }
        }
        
        public int position {
            get {
                return this.positionField;
            }
            set {
                this.positionField = value;
            }
        }
        
        public string username {
            get {
                return this.usernameField;
            }
            set {
                this.usernameField = value;
            }
        }
        
        public string password {
            get {
                return this.passwordField;
            }
            set {
                this.passwordField = value;
            }
        }
        
        public int order {
            get {
                return this.orderField;
            }
            set {
                this.orderField = value;
            }
        }
    }
    
    /// <summary>
    /// Adds no members to Topic. It exists so a topic can be typed distinctly in XML, through its
    /// own type name and the xsi:type marker enabled by Topic's XmlInclude.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class TopicSubscription : Topic {
    }
    
    /// <summary>
    /// Used as the item type of SuperChannelSubscription.channelSubscriptionArray, and holds its
    /// topics in topicSubscriptionArray. It is the non-adult counterpart of
    /// ChannelSubscriptionWithAdultFlag.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class ChannelSubscription : Channel {
        
        private int nbHitsField;
        
        private int nbSubscriberField;
        
        /// <summary>
        /// Holds TopicSubscription items. Since TopicSubscription derives from Topic, each item
        /// still carries every Topic member.
        /// </summary>
        private TopicSubscription[] topicSubscriptionArrayField;
        
        public int nbHits {
            get {
                return this.nbHitsField;
            }
            set {
                this.nbHitsField = value;
            }
        }
        
        public int nbSubscriber {
            get {
                return this.nbSubscriberField;
            }
            set {
                this.nbSubscriberField = value;
            }
        }
        
        public TopicSubscription[] topicSubscriptionArray {
            get {
                return this.topicSubscriptionArrayField;
            }
            set {
                this.topicSubscriptionArrayField = value;
            }
        }
    }
    
    /// <summary>
    /// The middle level of the Subscription tree: each item groups ChannelSubscription objects
    /// under one super channel's inherited fields.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class SuperChannelSubscription : SuperChannel {
        
        private ChannelSubscription[] channelSubscriptionArrayField;
        
        public ChannelSubscription[] channelSubscriptionArray {
            get {
                return this.channelSubscriptionArrayField;
            }
            set {
                this.channelSubscriptionArrayField = value;
            }
        }
    }
    
    /// <summary>
    /// A flat record of connection and session fields. The ints default to 0 and the strings to
    /// null when absent, and no field is derived from another.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class OpenConnection {
        
        private int spidField;
        
        private int kpidField;
        
        private int blockedField;
        
        private int waittimeField;
        
        private string lastwaittypeField;
        
        private int dbidField;
        
        private int uidField;
        
        private int cpuField;
        
        private int pysical_ioField;
        
        /// <summary>
        /// login_time and last_batch are strings rather than DateTime. Their text passes through as
        /// sent, and any parsing is the caller's.
        /// </summary>
        private string login_timeField;
        
        private string last_batchField;
        
        private int ecidField;
        
        private int open_tranField;
        
        private string statusField;
        
        private string hostnameField;
        
        private string program_client_nameField;
        
        private int hostprocessField;
        
        private string cmdField;
        
        private string nt_domainField;
        
        private string nt_usernameField;
        
        private string net_addressField;
        
        private string net_libraryField;
        
        private string loginnameField;
        
        private int stmt_startField;
        
        private int stmt_endField;
        
        private int memusageField;
        
        private string waitresourceField;
        
        public int spid {
            get {
                return this.spidField;
            }
            set {
                this.spidField = value;
            }
        }
        
        public int kpid {
            get {
                return this.kpidField;
            }
            set {
                this.kpidField = value;
            }
        }
        
        public int blocked {
            get {
                return this.blockedField;
            }
            set {
                this.blockedField = value;
            }
        }
        
        public int waittime {
            get {
                return this.waittimeField;
            }
            set {
                this.waittimeField = value;
            }
        }
        
        public string lastwaittype {
            get {
                return this.lastwaittypeField;
            }
            set {
                this.lastwaittypeField = value;
            }
        }
        
        public int dbid {
            get {
                return this.dbidField;
            }
            set {
                this.dbidField = value;
            }
        }
        
        public int uid {
            get {
                return this.uidField;
            }
            set {
                this.uidField = value;
            }
        }
        
        public int cpu {
            get {
                return this.cpuField;
            }
            set {
                this.cpuField = value;
            }
        }
        
        /// <summary>
        /// The member name, spelling included, is the element name. Correcting it would stop this
        /// field from being filled from incoming XML.
        /// </summary>
        public int pysical_io {
            get {
                return this.pysical_ioField;
            }
            set {
                this.pysical_ioField = value;
            }
        }
        
        public string login_time {
            get {
                return this.login_timeField;
            }
            set {
                this.login_timeField = value;
            }
        }
        
        public string last_batch {
            get {
                return this.last_batchField;
            }
            set {
                this.last_batchField = value;
            }
        }
        
        public int ecid {
            get {
                return this.ecidField;
            }
            set {
                this.ecidField = value;
            }
        }
        
        public int open_tran {
            get {
                return this.open_tranField;
            }
            set {
                this.open_tranField = value;
            }
        }
        
        public string status {
            get {
                return this.statusField;
            }
            set {
                this.statusField = value;
            }
        }
        
        public string hostname {
            get {
                return this.hostnameField;
            }
            set {
                this.hostnameField = value;
            }
        }
        
        public string program_client_name {
            get {
                return this.program_client_nameField;
            }
            set {
                this.program_client_nameField = value;
            }
        }
        
        public int hostprocess {
            get {
                return this.hostprocessField;
            }
            set {
                this.hostprocessField = value;
            }
        }
        
        public string cmd {
            get {
                return this.cmdField;
            }
            set {
                this.cmdField = value;
            }
        }
        
        public string nt_domain {
            get {
                return this.nt_domainField;
            }
            set {
                this.nt_domainField = value;
            }
        }
        
        public string nt_username {
            get {
                return this.nt_usernameField;
            }
            set {
                this.nt_usernameField = value;
            }
        }
        
        public string net_address {
            get {
                return this.net_addressField;
            }
            set {
                this.net_addressField = value;
            }
        }
        
        public string net_library {
            get {
                return this.net_libraryField;
            }
            set {
                this.net_libraryField = value;
            }
        }
        
        public string loginname {
            get {
                return this.loginnameField;
            }
            set {
                this.loginnameField = value;
            }
        }
        
        public int stmt_start {
            get {
                return this.stmt_startField;
            }
            set {
                this.stmt_startField = value;
            }
        }
        
        public int stmt_end {
            get {
                return this.stmt_endField;
            }
            set {
                this.stmt_endField = value;
            }
        }
        
        public int memusage {
            get {
                return this.memusageField;
            }
            set {
                this.memusageField = value;
            }
        }
        
        public string waitresource {
            get {
                return this.waitresourceField;
            }
            set {
                this.waitresourceField = value;
            }
        }
    }
    
    /// <summary>
    /// A registration record with a date held as a string, a username and a referer name. No date
    /// parsing occurs during deserialization.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class RefererEntry {
        
        private string registerDateField;
        
        private string usernameField;
        
        private string refererNameField;
        
        public string registerDate {
            get {
                return this.registerDateField;
            }
            set {
                this.registerDateField = value;
            }
        }
        
        public string username {
            get {
                return this.usernameField;
            }
            set {
                this.usernameField = value;
            }
        }
        
        public string refererName {
            get {
                return this.refererNameField;
            }
            set {
                this.refererNameField = value;
            }
        }
    }
    
    /// <summary>
    /// Root of the non-adult subscription tree. It holds SuperChannelSubscription items, which may
    /// be null or empty just like the nested arrays.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class Subscription {
        
        private SuperChannelSubscription[] superChannelSubscriptionArrayField;
        
        public SuperChannelSubscription[] superChannelSubscriptionArray {
            get {
                return this.superChannelSubscriptionArrayField;
            }
            set {
                this.superChannelSubscriptionArrayField = value;
            }
        }
    }
    
    /// <summary>
    /// A single change-log entry. entryDate is DateTime.MinValue and authorID is 0 when their
    /// elements are missing.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public class ChangeLog {
        
        private System.DateTime entryDateField;
        
        /// <summary>
        /// A free-text string with no length or content check applied by this type.
        /// </summary>
        private string commentsField;
        
        private int authorIDField;
        
        public System.DateTime entryDate {
            get {
                return this.entryDateField;
            }
            set {
                this.entryDateField = value;
            }
        }
        
        public string comments {
            get {
                return this.commentsField;
            }
            set {
                this.commentsField = value;
            }
        }
        
        public int authorID {
            get {
                return this.authorIDField;
            }
            set {
                this.authorIDField = value;
            }
        }
    }
}
