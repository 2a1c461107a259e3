using System;

namespace LogicNP.CryptoLicensing
{
    // The bits of a license record. One bit has several names: the record's field names
    // (as SerializeLicense writes them), the option names (FlagN = bit N) and the check names
    // that EvaluateLicenseStatus and the properties test. Each mask in the CryptoLicense files
    // lists the names of every bit but the one it clears.
    [Flags]
    public enum LicenseFlags : uint
    {
        FeatureSet = 1u << 0, Flag0 = FeatureSet, BeginDate = FeatureSet, StandardA = FeatureSet,
        Reserved1 = 1u << 1, ValidAtDesignTime = Reserved1, LeaseExpires = Reserved1,
        ActivationHash = 1u << 2, ValidAtRunTime = ActivationHash, Standard = ActivationHash, VersionMajor = ActivationHash, ValidateRevisionDate = ActivationHash,
        ActivationData = 1u << 3, Flag3 = ActivationData, VersionMinor = ActivationData,
        IssuedOn = 1u << 4, Flag4 = IssuedOn, VersionBuild = IssuedOn, StandardUp = IssuedOn, ValidateActivationDate = IssuedOn,
        ExpiresOn = 1u << 5, Flag5 = ExpiresOn, EndDate = ExpiresOn, StandardUpPlus = ExpiresOn, ValidateExpirationDate = ExpiresOn,
        ExtraData = 1u << 6, Flag6 = ExtraData, MachineCode = ExtraData, Pro = ExtraData,
        CustomerName = 1u << 7, Flag7 = CustomerName, Edition = CustomerName, ProPlus = CustomerName,
        BuildLimit = 1u << 8, Flag8 = BuildLimit, Activations = BuildLimit, ProEval = BuildLimit,
        MajorLimit = 1u << 9, Flag9 = MajorLimit, UsageDays = MajorLimit, ProEvalPlus = MajorLimit,
        MaxBuildNumber = 1u << 10, Flag10 = MaxBuildNumber, UniqueUsageDays = MaxBuildNumber, Trial = MaxBuildNumber,
        MaxRevisionNumber = 1u << 11, HasMaxExecutions = MaxRevisionNumber, ExecutionTracking = MaxRevisionNumber, Executions = MaxRevisionNumber, Student = MaxRevisionNumber,
        Reserved2 = 1u << 12, ActivationsAreFloating = Reserved2, MaxValidations = Reserved2, Educational = Reserved2,
        InstanceLimit = 1u << 13, Flag13 = InstanceLimit, ValidateMaxInstances = InstanceLimit, UserData = InstanceLimit, StudentS = InstanceLimit,
        DeviceLimit = 1u << 14, Flag14 = DeviceLimit, TemplateId = DeviceLimit, EducationalS = DeviceLimit,
        MaxUsers = 1u << 15, Flag15 = MaxUsers, CustomerId = MaxUsers, StandardPlus = MaxUsers,
        MaxCopies = 1u << 16, Flag16 = MaxCopies, ValidateNoOfUsers = MaxCopies, ActivationDate = MaxCopies, StandardAplus = MaxCopies,
        Reserved3 = 1u << 17, NotifyServiceOnValidation = Reserved3, ServiceNotification = Reserved3, Basic = Reserved3,
        Reserved4 = 1u << 18, EnableTamperChecking = Reserved4, TamperCheck = Reserved4, BasicPlus = Reserved4,
        AssemblyName = 1u << 19, Flag19 = AssemblyName, DeactivationDate = AssemblyName, BasicA = AssemblyName,
        Reserved5 = 1u << 20, Flag20 = Reserved5, FloatingTimeout = Reserved5, BasicAplus = Reserved5, PerformHostAssemblyStrongNameVerification = Reserved5,
        Reserved6 = 1u << 21, Flag21 = Reserved6, UserName = Reserved6, ProP = Reserved6, EnableAntiDebuggerProtection = Reserved6,
        AllowedDomains = 1u << 22, Flag22 = AllowedDomains, Domain = AllowedDomains, EnableIdValidation = AllowedDomains, Nano = AllowedDomains,
        FeatureData = 1u << 23, Flag23 = FeatureData, Iso8601Begin = FeatureData, NanoPlus = FeatureData,
        Reserved7 = 1u << 24, Flag24 = Reserved7, DateRollback = Reserved7, DetectDateRollback = Reserved7, Single = Reserved7,
        Reserved8 = 1u << 25, Flag25 = Reserved8, LocalTime = Reserved8, VerifyLocalTimeWithService = Reserved8, SinglePlus = Reserved8,
        TrialPeriod = 1u << 26, Flag26 = TrialPeriod, Iso8601End = TrialPeriod, SingleTime = TrialPeriod,
        ProductCode = 1u << 27, Flag27 = ProductCode, LimitInstances = ProductCode, Custom = ProductCode,
        Reserved9 = 1u << 28, Flag28 = Reserved9, RuntimeLimit = Reserved9, SingleTimePlus = Reserved9, PerformCryptoLicensingModuleStrongNameVerification = Reserved9,
        HeartBeat = 1u << 29, Flag29 = HeartBeat, Site = HeartBeat,
        DateCheck = 1u << 30, Flag30 = DateCheck, SitePlus = DateCheck,
        ProfileOptions = 1u << 31, Flag31 = ProfileOptions, Enterprise = ProfileOptions,
        Reserved = DateCheck | ProfileOptions,
        // The evaluation limits kept in the evaluation data.
        EvaluationData = UsageDays | UniqueUsageDays | Executions | TamperCheck,
        Evaluation = EvaluationData,
        // A floating license: activations that are floating with a heart beat.
        Heartbeat = HeartBeat, LicenseFloatingPeriod = ActivationsAreFloating,
        HeartbeatPeriod = HeartBeat, ServiceNotificationPeriod = NotifyServiceOnValidation,
        FloatingHeartBeatInterval = HeartBeat,
    }

    // Optional fields that follow the ProfileOptions byte of a license record.
    [Flags]
    public enum EnvironmentFlags : byte
    {
        None = 0,
        LastHeartBeat = 1, LeaseExpires = LastHeartBeat,
        Hash = 2, HasLicenseServerMachineCode = Hash,
        MachineCode = 4, HasProfileName = MachineCode,
        LongCustomerName = 8,
        DetectRemoteSessions = 16, RemoteSessionNotAllowed = DetectRemoteSessions,
        RenewLease = 32,
        VerifyLastValidationDate = 64,
    }

    [Flags]
    public enum LicenseStatus
    {
        Valid = 0,
        NotValidated = 1 << 0,
        SignatureInvalid = 1 << 1,
        Expired = 1 << 2,
        MachineCodeInvalid = 1 << 3,
        EvaluationTampered = 1 << 4, EvaluationlTampered = EvaluationTampered,
        UsageDaysExceeded = 1 << 5,
        UniqueUsageDaysExceeded = 1 << 6,
        ExecutionsExceeded = 1 << 7,
        EvaluationDataLoadSaveFailed = 1 << 8,
        InstancesExceeded = 1 << 9,
        RunTimeExceeded = 1 << 10,
        CumulativeRunTimeExceeded = 1 << 11,
        ServiceNotificationFailed = 1 << 12,
        HostAssemblyDifferent = 1 << 13,
        StrongNameVerificationFailed = 1 << 14,
        ActivationFailed = 1 << 15,
        SerialCodeInvalid = 1 << 16,
        DomainInvalid = 1 << 17,
        DateRollbackDetected = 1 << 18,
        LocalTimeInvalid = 1 << 19,
        RemoteSessionDetected = 1 << 20,
        Deactivated = 1 << 21,
        LicenseDisabled = 1 << 22,
        LicenseServerMachineCodeInvalid = 1 << 23,
        CryptoLicensingModuleTampered = 1 << 24,
        DebuggerDetected = 1 << 25,
        EvaluationExpired = 1 << 26,
        UsageModeInvalid = 1 << 27,
        GenericFailure = 1 << 30,
    }

    [Flags]
    public enum LicenseFeatures
    {
        DoesNotMatter = 0, None = 0,
    }

    public enum LicenseStorageMode
    {
        None, ToFile, ToRegistry, ToIsolatedStorage, FromAssembly,
    }

    internal enum LicenseMode
    {
        None, Standard, Advanced,
    }

    public enum DateCheckMode : byte
    {
        None = 0,
    }

    internal enum ValidationResultCode
    {
        NotValidatedYet, Valid, Invalid, Error,
    }

    public enum SerialValidationResult
    {
        Success, Failed, NotASerial,
    }

    public enum ServiceParamEncryptionMode
    {
        None, Rsa, PrivateKeyOnly,
    }

    public enum FloatingHeartBeatResult
    {
        Success, Succeeded = Success, Failed, ActivationLimitReached, AlreadyActive,
    }

    // What a license record holds of its assembly; the same bits say what is checked.
    [Flags]
    internal enum AssemblyInfoFlags : byte
    {
        None = 0,
        Name = 1, CheckAssemblyName = Name,
        Major = 2, CheckAssemblyVersionMajor = Major,
        Minor = 4, CheckAssemblyVersionMinor = Minor,
        Build = 8, CheckAssemblyVersionBuild = Build,
        Revision = 16, CheckAssemblyVersionRevision = Revision,
        PublicKeyToken = 32, CheckPublicKeyToken = PublicKeyToken,
    }

    internal enum FeatureTiming
    {
        Instant, Start, End,
    }

    // The state handed to a service thread.
    internal class HandlerScope
    {
    }

    internal class ResetScope
    {
    }

    public delegate void ValidationCompleteCallback();
    public delegate void IsMachineCodeValidEventHandler(object sender, IsMachineCodeValidEventArgs e);
    public delegate void GetLocalMachineCodeEventHandler(object sender, GetLocalMachineCodeEventArgs e);
    public delegate void InitWebRequestEventHandler(object sender, InitWebRequestEventArgs e);
    public delegate void LoadSaveCustomInfoEventHandler(object sender, LoadSaveCustomInfoEventArgs e);
    public delegate void LoadSaveEvaluationInfoEventHandler(object sender, LoadSaveEvaluationInfoEventArgs e);
    public delegate void FloatingHeartBeatHandler(object sender, FloatingHeartBeatEventArgs e);
}
