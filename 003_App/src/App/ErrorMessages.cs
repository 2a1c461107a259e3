/*
 * Holds the application's user-facing message text as compile-time string constants, grouped in
 * one internal class. A few entries are composite format strings with a {0} slot meant for
 * string.Format, and NewLine and FieldSeparator are text pieces for joining output rather than
 * messages.
 */
using System;
using System.Resources;

namespace App
{
	/// <summary>
	/// Because every member is const, callers get the literal text at compile time, so editing a
	/// message means rebuilding the code that uses it.
	/// </summary>
	internal class ErrorMessages
	{
		internal const string CannotCreateKey = "Cannot create key";
		internal const string CannotLoadKey = "Cannot load key";
		internal const string CannotLoadProject = "Cannot load project";
		/// <summary>
		/// {0} takes the project name, e.g. string.Format(CannotCreateProjectFormat, "Demo") gives
		/// "Cannot create project 'Demo'".
		/// </summary>
		internal const string CannotCreateProjectFormat = "Cannot create project '{0}'";
		internal const string CannotSaveProject = "Cannot save project";
		/// <summary>
		/// Ends with two line feeds, so detail text appended after the formatted name starts after
		/// a blank line.
		/// </summary>
		internal const string CannotOpenProjectFormat = "Cannot open project '{0}'\n\n";
		internal const string CodeGenerationError = "Error occurred while processing generated code";
		internal const string ValidationKeyEmpty = "Validation key cannot be null or empty";
		internal const string CannotLoadPlugin = "Cannot load plugin";
		internal const string OnlyNumberAllowed = "Only a number is allowed";
		internal const string ProjectNameEmpty = "Project name cannot be empty";
		internal const string LicenseValidityRequired = "License must be marked as valid either at runtime or design time";
		internal const string LockToMachineCodeInvalid = "'Lock To Machine' is checked but no machine code is specified or is specified in incorrect format. A Base64 or Base32 encoded string is expected.";
		internal const string LockToFloatingServerCodeInvalid = "'Lock To Floating License Server' is checked but no machine code is specified or is specified in incorrect format. A Base64 or Base32 encoded string is expected.";
		internal const string IdFormatInvalid = "Specified ID is not in correct format. An integral value is expected.";
		internal const string EvaluationExpired = "Evaluation expired";
		internal const string EvaluationNotSupported = "This operation is not supported in the evaluation version";
		/// <summary>
		/// The allowed strengths run from 384 to 3072 bits in steps of 8, so 1024 fits while 1020
		/// (not a multiple of 8) and 4096 (too large) do not.
		/// </summary>
		internal const string KeyStrengthInvalid = "Key strength should be greater than 383, less than 3073 and a multiple of 8";
		internal const string ValidationKeyFormatInvalid = "Validation key is not in proper format";
		internal const string NoProfilesInProject = "Current project does not have any profiles. A profile must be created to create a serial code against that profile";
		internal const string NoProfileSelected = "No profile is selected. A profile must be selected to create a serial code against that profile";
		/// <summary>
		/// Carriage return plus line feed, unlike the bare line feeds inside the format strings
		/// here.
		/// </summary>
		internal const string NewLine = "\r\n";
		internal const string ExportErrorPrefix = "Error occurred while exporting to file: ";
		internal const string UnsavedChangesPrompt = "You have made changes to the project. Do you want to save the project?";
		internal const string ApiEnterpriseOnly = "API is only supported in Enterprise edition";
		/// <summary>
		/// Combined with the lower bound in KeyStrengthInvalid (greater than 383), the only size
		/// that satisfies both messages is 384 bits.
		/// </summary>
		internal const string EvaluationKeySizeLimit = "Only 384-bit or lesser keys are supported in the evaluation version";
		internal const string PluginsEnterpriseOnly = "Plugins are only supported in Enterprise edition";
		internal const string KeyBatchLimit = "This edition does not support generating so many keys at once";
		internal const string FeatureLimit = "This edition does not support specifying so many features";
		internal const string ServiceProfessionalOnly = "License service and activation are only supported in Professional or above edition";
		internal const string FeaturesProfessionalOnly = "Specified license features are only supported in Professional or above edition";
		internal const string FeaturesEnterpriseOnly = "Specified license features are only supported in the Enterprise edition";
		internal const string DefaultLicenseName = "Default License (Standard edition)";
		internal const string NewProfileProfessionalOnly = "New profiles can only be created in Professional or above edition";
		internal const string ProductCaption = "CryptoLicensing";
		internal const string InvalidEdition = "Invalid Edition";
		/// <summary>
		/// Space, hyphen, space, used between joined fields, e.g. "A" + FieldSeparator + "B" gives
		/// "A - B".
		/// </summary>
		internal const string FieldSeparator = " - ";
		internal const string GenerateCodeError = "Error occurred while generating new code";
		internal const string ValidateCodeError = "Error occurred while validating code";
		internal const string DisplayCodesError = "Error occurred while displaying generated codes";
		internal const string ProjectNeedsProfile = "A project must have at least one profile";
		internal const string LicenseServerCreateFailed = "Could not create license server";
		internal const string FieldSeparatorEmpty = "The field separator cannot be an empty string";
		/// <summary>
		/// {0} takes the database error text, which lands after a blank line because of the two
		/// line feeds before it.
		/// </summary>
		internal const string LicenseDatabaseAddError = "Licenses generated successfully but the following error occurred while adding them to the database:\n\n{0}";
		internal const string TestConnectionPrompt = "Do you want to test whether the database connection string specified on the 'License Management' tab is correct and that the database is initialized ?";
		internal const string DatabaseNotInitialized = "Database not initialized - use the 'License Management' tab to initialize the database.";
		internal const string SaveProjectBeforeService = "You must save the project before a license service can be created. You will now be prompted to save the project.";
		internal const string LicenseCodeVersionMismatch = "Your license code is not valid for this version. License codes for DotNet, ActiveX and MFC versions cannot be used with other versions";
		internal const string SalesEditionNoProjects = "Projects cannot be created or saved in the Sales Edition.";
		internal const string VersionComponentsNumeric = "Version components (Major,Minor,Build,Revision) should all be numeric values.";
		internal const string PublicKeyTokenInvalid = "Public key token is not in correct format.";
		internal const string ProjectNeedsKey = "Project must have at least one key.";
		internal const string AssemblyLoadError = "Error occurred while loading assembly file";
		/// <summary>
		/// {0} takes the project name. The single trailing line feed puts the listed errors on the
		/// next line.
		/// </summary>
		internal const string ProjectLoadErrorsFormat = "The following error(s) occurred while loading project '{0}'\n";
	}
}
