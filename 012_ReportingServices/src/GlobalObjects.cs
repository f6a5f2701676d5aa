namespace ReportingServices {
    using System;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.IO;

    /// <summary>
    /// Specifies the type of license.
    /// </summary>
    [Flags]
    public enum LicenseCode {
        /// <summary>
        /// Values are distinct bits so one license can carry several codes; new members must stay
        /// powers of two.
        /// </summary>
        Standard = 1,
        VelvodexWare = 2,
        QueueController = 4
    }

    public enum DatabaseConnectionType {
        Master
    }
    /// <summary>
    /// The status codes used when validating a license
    /// </summary>
    public enum LicenseType : int {
        /// <summary>
        /// License validation result: License is invalid
        /// </summary>
        Invalid,
        /// <summary>
        /// License validation result: Wrong VelvodexWare version
        /// </summary>
        WrongVersion,
        /// <summary>
        /// License validation result: Volume is invalid
        /// </summary>
        InvalidVolumeId,
        /// <summary>
        /// License validation result: Maintenance expired
        /// </summary>
        Expired,
        /// <summary>
        /// Members without a value take their position, so Standard is 4; inserting above it shifts
        /// every stored or compared number.
        /// </summary>
        Standard,
        Valid,
        Cloud,
        Evaluation
    }

    /// <summary>
    /// Enumerator with all possible result codes.
    /// </summary>
    public enum RESULT : int {
        /// <summary>
        /// Start result: Everything went fine
        /// </summary>
        OK,
        /// <summary>
        /// Start result: Something when wrong
        /// </summary>
        NotOK,
        /// <summary>
        /// Start result: Start already in progress
        /// </summary>
        Running,
        /// <summary>
        /// Start result: Start was not completely successful
        /// </summary>
        NotSuccessful,
        /// <summary>
        /// Start result: Report not found
        /// </summary>
        NotFound,
        /// <summary>
        /// Start result: Not all parameters are given
        /// </summary>
        WrongParameter,
        /// <summary>
        /// Start result: Something broke
        /// </summary>
        Error,
        /// <summary>
        /// Start result: File not found
        /// </summary>
        FileNotFound,
        /// <summary>
        /// Start result: Timeout occurred
        /// </summary>
        Timeout,
        /// <summary>
        /// Start result: No license
        /// </summary>
        NoLicense,
        /// <summary>
        /// Start result: Already running
        /// </summary>
        AlreadyRunning
    }

    /// <summary>
    /// Maintenance version
    /// </summary>
    public enum MaintenanceVersion {
        /// <summary>
        /// Order matters because the numeric value of each member follows its position.
        /// </summary>
        None,
        R2,
        R3,
        R4,
        R5
    }

    /// <summary>
    /// Quick fix version
    /// </summary>
    public enum QuickFixVersion {
        None,
        QF1,
        QF2,
        QF3,
        QF4,
        QF5
    }

    /// <summary>
    /// List of constants
    /// </summary>
    public static class Constants {
        /// <summary>
        /// Matches a tag between the start and end markers, with an optional "Set " prefix, a key,
        /// an optional filter after a colon and an optional value after an equals sign. The lazy
        /// groups stop at the first end marker.
        /// </summary>
        public const string Pattern_General = "(?<Start><%){1}(?<Set>Set[\\s])??(?<Key>[\\w]*)([:](?<Filter>.*?))??([=](?<Trash>[\\\"]?)(?<Value>.*?)(?<Trash>[\\\"]?))??(?<End>%>){1}";
        /// <summary>
        /// Captures everything between "Include:" and the end marker as the file name; the greedy
        /// match can run past an earlier end marker on the same line.
        /// </summary>
        public const string Pattern_Include = @"(?:<%){1}Include:(?<File>.+)(?:%>){1}";
    }
}
