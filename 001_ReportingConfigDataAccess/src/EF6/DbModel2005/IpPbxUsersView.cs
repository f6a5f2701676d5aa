using System;

namespace ReportingConfig.DataAccess.EF6.DbModel2005
{
    /// <summary>
    /// Most on/off settings here are nullable shorts rather than bools, so null, 0 and any other
    /// short value can all occur.
    /// </summary>
    public class IpPbxUsersView
    {
        public int UserID { get; set; }
        public string Name { get; set; }
        public Nullable<short> ACDEnabled { get; set; }
        public Nullable<short> DefaultFwd { get; set; }
        public Nullable<short> SuppressOwnNumber { get; set; }
        public Nullable<short> DelRedialListOnExit { get; set; }
        public Nullable<short> DelPhoneCallListOnExit { get; set; }
        public Nullable<short> DelPhoneCBListOnExit { get; set; }
        public Nullable<short> SecondCallEnabled { get; set; }
        public Nullable<short> FwdSecCall { get; set; }
        public Nullable<short> EnablePhoneCallList { get; set; }
        public Nullable<short> RedialImmediately { get; set; }
        public Nullable<short> DisableLCRForNextCall { get; set; }
        public string DefaultFwdNum { get; set; }
        public Nullable<int> MaxRedialListLen { get; set; }
        public Nullable<int> MaxPhoneCallListLen { get; set; }
        public string ScriptPath { get; set; }
        public string Comment { get; set; }
        public string EMailAddr { get; set; }
        public string ShortName { get; set; }
        public string LanPhonePin { get; set; }
        public bool Locked { get; set; }
        public bool AutoLogin { get; set; }
        public string AutoLoginPhone { get; set; }
        public Nullable<byte> AutoLoginEndpoint { get; set; }
        public Nullable<short> FwdOnBusy { get; set; }
        public Nullable<short> FwdOnNoAnswer { get; set; }
        public string FwdOnBusyNumber { get; set; }
        public string FwdOnNoAnswerNumber { get; set; }
        public Nullable<int> FwdOnNoAnswerTimeout { get; set; }
        public string VoiceMailFile { get; set; }
        public Nullable<int> MaxVoiceMailRecLen { get; set; }
        public string H323Alias { get; set; }
        public bool H323LoginAllowed { get; set; }
        public Nullable<int> CurrentUserSituation { get; set; }
        public int NewVoicemail { get; set; }
        public byte FaxType { get; set; }
        public string ExchangeMailbox { get; set; }
        public string ExchangeMailboxID { get; set; }
        /// <summary>
        /// Entity Framework reads these DateTime values with DateTimeKind.Unspecified, so treat
        /// them as local or UTC explicitly before comparing.
        /// </summary>
        public Nullable<System.DateTime> LastFailedPINAuth { get; set; }
        public Nullable<int> NumFailedPINAuth { get; set; }
        public bool CodecG711 { get; set; }
        public bool CodecG729 { get; set; }
        public bool CodecT38 { get; set; }
        public Nullable<System.DateTime> LoginTime { get; set; }
        public bool ConferenceUser { get; set; }
        public Nullable<byte> RecordingCodec { get; set; }
        public bool SIPLoginAllowed { get; set; }
        public byte SIPAuthMode { get; set; }
        public byte LoginDeviceType { get; set; }
        /// <summary>
        /// ProfileID, LocationID, FeatureProfileID and AdminProfileID are non-nullable ints; a null
        /// in the view makes Entity Framework throw when loading the row.
        /// </summary>
        public int ProfileID { get; set; }
        public int LocationID { get; set; }
        public int FeatureProfileID { get; set; }
        public bool WindowsLoginAllowed { get; set; }
        public int AdminProfileID { get; set; }
        public Nullable<bool> RIEnabled { get; set; }
        public string RIServername { get; set; }
        public string RIUsername { get; set; }
        /// <summary>
        /// RIPassword, RIPIN and IpPbxPassword are byte arrays: they can be null and == compares
        /// references, not contents.
        /// </summary>
        public byte[] RIPassword { get; set; }
        public string RIFolder { get; set; }
        public Nullable<bool> RIUseSSL { get; set; }
        public Nullable<bool> RIUsePIN { get; set; }
        public byte[] RIPIN { get; set; }
        public Nullable<bool> RIUseFromAddress { get; set; }
        public Nullable<bool> EnableParallelCalls { get; set; }
        public bool MobileExtensionEnabled { get; set; }
        public string NumberMobilePhone { get; set; }
        public bool IpPbxLoginAllowed { get; set; }
        public byte[] IpPbxPassword { get; set; }
        public bool CodecG722 { get; set; }
        public short MediaEncryptionType { get; set; }
        public bool CodecTransparent { get; set; }
        public bool NoSupportOfInitialInvitesWithG711AndT38 { get; set; }
        public bool SupportsFaxmethod3 { get; set; }
        public bool CodecG711_A_law { get; set; }
        public short CodecPreferenceMode { get; set; }
        public bool UseServerDefaultCodecs { get; set; }
        public bool RecordingWizard { get; set; }
        public bool PasswordExpired { get; set; }
        public byte PasswordPolicyEnabled { get; set; }
        public string CertificateThumbprint { get; set; }
    }
}
