using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using App.Resources;

namespace LogicNP.CryptoLicensing
{
    public partial class CryptoLicense
    {
        #region internal methods

        /// <summary>
        /// obtain a new license code from a pre-configured license profile that's exposed as a license generation web service.
        /// </summary>
        /// <param name="profileName">name of the license profile</param>
        /// <param name="userData">a formatted string to be encapsulated in generated licenses. This string can also be the unique identifier of a 
        /// pre-configured private user data provider that's implemented as a server-side hook on your server.</param>
        /// <returns>true if the new license is succesfully obtained.</returns>
        [MethodImpl( MethodImplOptions.PreserveSig )]
        public bool GetLicenseFromProfile( String profileName, String userData )
        {
            if( profileName == null )
                throw new ArgumentNullException( StringTable.ReadString( 2197 ) );

            if( userData == null )
                userData = String.Empty;

            bool result = false;

            try
            {
                string[] inputHeaders = new string[]
                {
                    StringTable.ReadString( 2197 ),
                    StringTable.ReadString( 1864 ),
                    StringTable.ReadString( 1714 ),
                    StringTable.ReadString( 1749 )
                };

                string[] headerParams = new string[]
                {
                    EncryptString( profileName ),
                    EncryptString( userData ),
                    GetLocalMachineCodeAsString(),
                    ServiceSettingsPath
                };

                string response = QueryWebService( StringTable.ReadString( 2220 ), inputHeaders, headerParams );

                response = DecryptString( response );

                if( response != null && response.Length > 0 )
                {
                    LicenseCode = response;

                    result = true;
                }
            }
            catch( Exception ex )
            {
                Errors[ LicenseStatus.NotValidated ] = ex;
            }

            return result;
        }

        /// <summary>
        /// Obtains a new license for the current license code from the license generation web service.
        /// </summary>
        /// <param name="userData">a formatted string to be encapsulated in generated licenses. This string can also be the unique identifier of a 
        /// pre-configured private user data provider that's implemented as a server-side hook on your server.</param>
        /// <returns>true if the new license is succesfully obtained.</returns>
        [MethodImpl( MethodImplOptions.PreserveSig )]
        public bool RenewLicense( String userData )
        {
            if( userData == null )
                userData = String.Empty;

            bool result = false;

            try
            {
                string[] inputHeaders = new string[]
                {
                    StringTable.ReadString( 1691 ),
                    StringTable.ReadString( 1864 ),
                    StringTable.ReadString( 1714 ),
                    StringTable.ReadString( 1749 )
                };

                string[] headerParams = new string[]
                {
                    EncryptString( LicenseKey ),
                    EncryptString( userData ),
                    GetLocalMachineCodeAsString(),
                    ServiceSettingsPath
                };

                string response = QueryWebService( StringTable.ReadString( 2263 ), inputHeaders, headerParams );

                response = DecryptString( response );

                if( response != null && response.Length > 0 )
                {
                    LicenseCode = response;

                    result = true;
                }
            }
            catch( Exception ex )
            {
                Errors[ LicenseStatus.NotValidated ] = ex;
            }

            return result;
        }

        /// <summary>
        /// Encode binary data to ASCII string by using Base64 encoding scheme.
        /// </summary>
        [MethodImpl( MethodImplOptions.PreserveSig )]
        public string EncodeToBase64String( byte[] data )
        {
            return Convert.ToBase64String( data );
        }

        /// <summary>
        /// Decode ASCII string to original binary data by using Base64 encoding scheme.
        /// </summary>
        [MethodImpl( MethodImplOptions.PreserveSig )]
        public byte[] DecodeFromBase64String( string str )
        {
            return Convert.FromBase64String( str );
        }

        /// <summary>
        /// Encode binary data to ASCII string by using Base32 encoding scheme.
        /// </summary>
        [MethodImpl( MethodImplOptions.PreserveSig )]
        public string EncodeToBase32String( byte[] data )
        {
            return EncodingHelper.EncodeBase32( data );
        }

        /// <summary>
        /// Decode ASCII string to original binary data by using Base32 encoding scheme.
        /// </summary>
        [MethodImpl( MethodImplOptions.PreserveSig )]
        public byte[] DecodeFromBase32String( string str )
        {
            return EncodingHelper.DecodeBase32( str );
        }

        /// <summary>
        /// Convert a base64-encoded string to a base32-encoded string.
        /// </summary>
        /// <param name="base64String">base64-encoded string</param>
        /// <returns>base32-encoded string</returns>
        public string Base64StringToBase32String( string base64String )
        {
            string base32String = null;

            try
            {
                byte[] data = Convert.FromBase64String( base64String );
                
                if( data != null )
                {
                    base32String = EncodingHelper.EncodeBase32( data );
                }
            }
            catch { }

            return base32String;
        }

        /// <summary>
        /// Convert a base32-encoded string to a base64-encoded string.
        /// </summary>
        /// <param name="base32String">base32-encoded string</param>
        /// <returns>base64-encoded string</returns>
        public string Base32StringToBase64String( string base32String )
        {
            string base64String = null;

            try
            {
                byte[] data = EncodingHelper.DecodeBase32( base32String );

                if( data != null )
                {
                    base64String = Convert.ToBase64String( data );
                }
            }
            catch { }

            return base64String;
        }

        /// <summary>
        /// Parse the user data to get the values contained in it.
        /// e.g. the  string "name1=value1|name2=value2|name3=value3" is converted to
        /// a dictionary of name/value pairs.
        /// "name1" -> "value1", "name2" -> "value2" and "name3" -> "value3".
        /// </summary>
        /// <param name="separator">The separator</param>
        /// <returns>The dictionary of name/value pairs.</returns>
        [ComVisible( false )]
        public Dictionary<string, string> ParseUserData( string separator )
        {
            Evaluate();

            return ParseStringGetValues( UserData, separator );
        }

        /// <summary>
        /// Parse a string to get the values contained in it.
        /// e.g. the  string "name1=value1|name2=value2|name3=value3" is converted to
        /// a dictionary of name/value pairs.
        /// "name1" -> "value1", "name2" -> "value2" and "name3" -> "value3".
        /// </summary>
        /// <param name="str">A string</param>
        /// <param name="separator">The separator</param>
        /// <returns>The dictionary of name/value pairs.</returns>
        public static Dictionary<string, string> ParseStringGetValues( string str, string separator )
        {
            try
            {
                Dictionary<string, string> values = new Dictionary<string, string>();

                if( EncodingHelper.IsNullOrEmpty( str ) )
                    return values;

                string[] pairs = EncodingHelper.SplitByAny( str, new string[] { separator } );

                foreach( string pair in pairs )
                {
                    int index = pair.IndexOf( '=' );

                    if( index >= 0 )
                    {
                        string name = pair.Substring( 0, index );
                        string val = pair.Substring( index + 1 );

                        values[ name ] = val;
                    }
                }

                return values;
            }
            catch { }

            return null;
        }

        /// <summary>
        /// reset evaluation period
        /// </summary>
        public void ResetEvaluationInfo()
        {
            Evaluate();

            if( ( EvaluationFlags & EvaluationFlags.TimeLimited ) != 0 )
            {
                GetEvaluationState().Reset();
            }
        }

        /// <summary>
        /// Determine if the evaluation information has been tampered with.
        /// </summary>
        public bool IsEvaluationTampered()
        {
            Evaluate();

            if( ( EvaluationFlags & EvaluationFlags.TimeLimited ) != 0 )
            {
                return GetEvaluationState().Tampered();
            }

            return false;
        }

        /// <summary>
        /// Determine if this license code is disabled in the license service.
        /// </summary>
        public bool IsLicenseDisabledInService()
        {
            bool isDisabled = true;

            try
            {
                string[] inputHeaders = new string[]
                {
                    StringTable.ReadString( 1691 ),
                    StringTable.ReadString( 1749 )
                };

                string[] headerParams = new string[]
                {
                    EncryptString( LicenseKey ),
                    ServiceSettingsPath
                };

                string response = QueryWebService( StringTable.ReadString( 2288 ), inputHeaders, headerParams );

                if( !EncodingHelper.IsNullOrEmpty( response ) )
                {
                    response = DecryptString( response );

                    if( !EncodingHelper.IsNullOrEmpty( response ) )
                        isDisabled = Boolean.Parse( response );
                }
            }
            catch { }

            return isDisabled;
        }

        /// <summary>
        /// Get the activation count of the current license code.
        /// </summary>
        public int GetCurrentActivationCount()
        {
            int result = int.MaxValue;

            try
            {
                string[] inputHeaders = new string[]
                {
                    StringTable.ReadString( 1691 ),
                    StringTable.ReadString( 1714 ),
                    StringTable.ReadString( 1749 )
                };

                string[] headerParams = new string[]
                {
                    EncryptString( LicenseKey + StringTable.ReadString( 1433 ) + ProductId ),
                    Convert.ToBase64String( GetLocalMachineCode() ),
                    ServiceSettingsPath
                };

                string response = QueryWebService( StringTable.ReadString( 2323 ), inputHeaders, headerParams );

                if( !EncodingHelper.IsNullOrEmpty( response ) )
                {
                    response = DecryptString( response );

                    if( !EncodingHelper.IsNullOrEmpty( response ) )
                        result = int.Parse( response );
                }
            }
            catch( Exception ex )
            {
                Errors[ LicenseStatus.NotValidated ] = ex;
            }

            return result;
        }

        /// <summary>
        /// Determine if the current machine is currently activated by the current license code.
        /// </summary>
        public bool IsCurrentMachineActivated()
        {
            bool isActivated = false;

            try
            {
                string[] inputHeaders = new string[]
                {
                    StringTable.ReadString( 1691 ),
                    StringTable.ReadString( 1714 ),
                    StringTable.ReadString( 1749 )
                };

                string[] headerParams = new string[]
                {
                    EncryptString( LicenseKey + StringTable.ReadString( 1433 ) + ProductId ),
                    Convert.ToBase64String( GetLocalMachineCode() ),
                    ServiceSettingsPath
                };

                string response = QueryWebService( StringTable.ReadString( 2374 ), inputHeaders, headerParams );

                if( !EncodingHelper.IsNullOrEmpty( response ) )
                {
                    response = DecryptString( response );

                    if( !EncodingHelper.IsNullOrEmpty( response ) )
                        isActivated = bool.Parse( response );
                }
            }
            catch( Exception ex )
            {
                Errors[ LicenseStatus.NotValidated ] = ex;
            }

            return isActivated;
        }

        /// <summary>
        /// deactivate or revoke machine activation on the activated machine and get back a machine deactivation code on success
        /// </summary>
        public string Deactivate()
        {
            bool deactivated = false;

            try
            {
                Evaluate();

                if( EnsureDeactivationRecord() )
                {
                    string[] inputHeaders = new string[]
                    {
                        StringTable.ReadString( 1691 ),
                        StringTable.ReadString( 1714 ),
                        StringTable.ReadString( 1749 )
                    };

                    string[] headerParams = new string[]
                    {
                        EncryptString( LicenseKey + StringTable.ReadString( 1433 ) + ProductId ),
                        Convert.ToBase64String( GetLocalMachineCode() ),
                        ServiceSettingsPath
                    };

                    string response = QueryWebService( StringTable.ReadString( 1830 ), inputHeaders, headerParams );

                    if( !EncodingHelper.IsNullOrEmpty( response ) )
                    {
                        response = DecryptString( response );

                        if( !EncodingHelper.IsNullOrEmpty( response ) )
                            deactivated = bool.Parse( response );
                    }
                }
            }
            catch { }

            if( deactivated )
            {
                return DecryptStoredLicense();
            }

            return null;
        }

        /// <summary>
        /// deactivate or revoke machine activation on the activated machine locally without communicating to the license server.
        /// </summary>
        public string DeactivateLocally()
        {
            try
            {
                Evaluate();

                if( EnsureDeactivationRecord() )
                {
                    return DecryptStoredLicense();
                }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// create the machine deactivation code
        /// </summary>
        internal string DecryptStoredLicense()
        {
            try
            {
                byte[] decoder = DataProtector.ComputeHash( new byte[][] { MachineSalt, Entropy }, 32771u );

                decoder = EncodingHelper.TakeEvenBytes( decoder );

                byte[][] codes = new byte[][] { decoder, MachineSalt };

                byte[] conc = EncodingHelper.ConcatBytes( codes );

                String code = EncodingHelper.EncodeBase32( conc );

                code = EncodingHelper.InsertSeparatorEvery( code, StringTable.ReadString( 377 ), 5 );

                return code;
            }
            catch { }

            return null;
        }

        /// <summary>
        /// try to set license code without communicating to the server.
        /// this method is only used in verifing a license code presenting in a deactivation file.
        /// </summary>
        /// <param name="deactivationCode">a valid machine deactivation code</param>
        /// <returns>true if license code is valid, false if the license code is badly formated.</returns>
        internal bool ApplyLicenseCode( string deactivationCode )
        {
            try
            {
                byte[] publicID = EncodingHelper.DecodeBase32( deactivationCode );
                
                byte[] licenseID = new byte[8];
                
                System.Buffer.BlockCopy( publicID, 0, licenseID, 0, 8 );

                byte[] sha = new byte[publicID.Length - 8];

                System.Buffer.BlockCopy( publicID, 8, sha, 0, sha.Length );

                byte[] hash = DataProtector.ComputeHash( new byte[][] { sha, Entropy }, 32771u );
                
                hash = EncodingHelper.TakeEvenBytes( hash );

                if( !EncodingHelper.RangeEquals( licenseID, 0, hash, 0, licenseID.Length ) )
                {
                    return false;
                }

                SetMachineSalt( sha );

                this.LicenseKey = String.Empty;

                this.Status = LicenseStatus.Valid;

                this.LicenseMode = LicenseMode.Deactivation;

                return true;
            }
            catch { }

            return false;
        }

        /// <summary>
        /// create the deactivation record ID from the license code if not yet created
        /// </summary>
        private void EnsureDeactivationRecordId()
        {
            if( DeactivationRecordId == null )
                DeactivationRecordId = EncodingHelper.ToGuidKey( LicenseKey, true );
        }

        /// <summary>
        /// check if the record is present and is the same as the current license code
        /// </summary>
        internal bool CheckDeactivationRecord()
        {
            try
            {
                EnsureDeactivationRecordId();

                return IsDeactivationRecordPresent( DeactivationRecordId );
            }
            catch { }

            return false;
        }

        /// <summary>
        /// derived classes should override this method and check to see whether a record contains the same data as the current record ID;
        /// </summary>
        public virtual bool IsDeactivationRecordPresent( string recordID )
        {
            try
            {
                using( IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication() )
                {
                    using( IsolatedStorageFileStream ifs = new IsolatedStorageFileStream( recordID, FileMode.Open, userStore ) )
                    {
                        StreamReader reader = new StreamReader( ifs );

                        string text = reader.ReadToEnd();

                        reader.Close();

                        return text == DeactivationRecordId;
                    }
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// create a deactivation record denoting the license has been deactivated on the current machine.
        /// </summary>
        internal bool EnsureDeactivationRecord()
        {
            try
            {
                EnsureDeactivationRecordId();

                return CreateDeactivationRecord( DeactivationRecordId );
            }
            catch { }

            return false;
        }

        /// <summary>
        /// create a deactivation file in the storage denoting the current license has been deactivated on the current machine
        /// </summary>
        public virtual bool CreateDeactivationRecord( string recordID )
        {
            try
            {
                using( IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication() )
                {
                    using( IsolatedStorageFileStream ifs = new IsolatedStorageFileStream( recordID, FileMode.Create, userStore ) )
                    {
                        StreamWriter writer = new StreamWriter( ifs );

                        writer.Write( DeactivationRecordId );

                        writer.Close();

                        return true;
                    }
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// delete a deactivation record denoting the license has been deactivated on the current machine.
        /// </summary>
        public bool DeleteDeactivationRecord()
        {
            try
            {
                EnsureDeactivationRecordId();

                return DeleteDeactivationRecord( DeactivationRecordId );
            }
            catch { }

            return false;
        }

        /// <summary>
        /// empties the deactivation file in the storage
        /// </summary>
        public virtual bool DeleteDeactivationRecord( string recordID )
        {
            try
            {
                using( IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication() )
                {
                    using( IsolatedStorageFileStream ifs = new IsolatedStorageFileStream( recordID, FileMode.Create, userStore ) ) //empty the file
                    {
                    }
                }

                return true;
            }
            catch { }

            return false;
        }

        /// <summary>
        /// try to ping the remote license service at the location set in LicenseServiceSettingsFilePath
        /// </summary>
        public Exception PingLicenseService()
        {
            Exception result = null;

            try
            {
                string[] inputHeaders = new string[]
                {
                    StringTable.ReadString( 1749 )
                };

                string[] headerParams = new string[]
                {
                    ServiceSettingsPath
                };

                QueryWebService( StringTable.ReadString( 2411 ), inputHeaders, headerParams );
            }
            catch( Exception ex )
            {
                result = ex;
            }

            return result;
        }

        /// <summary>
        /// Enable a disabled the license code in the license service.
        /// </summary>
        public bool EnableInLicenseService()
        {
            try
            {
                string[] inputHeaders = new string[]
                {
                    StringTable.ReadString( 1691 ),
                    StringTable.ReadString( 1714 ),
                    StringTable.ReadString( 1749 )
                };

                string[] headerParams = new string[]
                {
                    EncryptString( LicenseKey ),
                    Convert.ToBase64String( GetLocalMachineCode() ),
                    ServiceSettingsPath
                };

                string response = QueryWebService( StringTable.ReadString( 2448 ), inputHeaders, headerParams );

                if( !EncodingHelper.IsNullOrEmpty( response ) )
                {
                    response = DecryptString( response );

                    if( !EncodingHelper.IsNullOrEmpty( response ) )
                        return bool.Parse( response );
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Disable the license code in the license service.
        /// </summary>
        public bool DisableInLicenseService()
        {
            try
            {
                string[] inputHeaders = new string[]
                {
                    StringTable.ReadString( 1691 ),
                    StringTable.ReadString( 1714 ),
                    StringTable.ReadString( 1749 )
                };

                string[] headerParams = new string[]
                {
                    EncryptString( LicenseKey ),
                    Convert.ToBase64String( GetLocalMachineCode() ),
                    ServiceSettingsPath
                };

                string response = QueryWebService( StringTable.ReadString( 2475 ), inputHeaders, headerParams );

                if( !EncodingHelper.IsNullOrEmpty( response ) )
                {
                    response = DecryptString( response );

                    if( !EncodingHelper.IsNullOrEmpty( response ) )
                        return bool.Parse( response );
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Determine if the local machine time/date is valid by comparing to the licensing server's time/date.
        /// </summary>
        private bool IsLocalClockSkewed()
        {
            try
            {
                string[] inputHeaders = new string[]
                {
                    StringTable.ReadString( 1749 )
                };

                string[] headerParams = new string[]
                {
                    ServiceSettingsPath
                };

                string response = QueryWebService( StringTable.ReadString( 2504 ), inputHeaders, headerParams );

                if( !EncodingHelper.IsNullOrEmpty( response ) )
                {
                    response = DecryptString( response );

                    if( !EncodingHelper.IsNullOrEmpty( response ) )
                    {
                        long time = long.Parse( response );

                        DateTime serverTime = DateTime.FromFileTime( time );

                        TimeSpan diff = serverTime - DateTime.Now;

                        if( Math.Abs( diff.TotalHours ) <= 4 )
                            return true;
                    }
                }
            }
            catch( Exception ex )
            {
                Errors[ LicenseStatus.LocalTimeInvalid ] = ex;
            }

            return false;
        }

        /// <summary>
        /// the file name of the license service settings that stores the location of the license service.
        /// </summary>
        public string LicenseServiceSettingsFilePath
        {
            get
            {
                return ServiceSettingsPath;
            }
            set
            {
                ServiceSettingsPath = value;

                if( ServiceSettingsPath == null )
                    ServiceSettingsPath = String.Empty;
            }
        }

        /// <summary>
        /// utility function to allow an application to store intermediate states.
        /// </summary>
        protected internal virtual byte[] LoadCustomInfo()
        {
            string filename = EncodingHelper.ToGuidKey( LicenseKey + StringTable.ReadString( 2531 ) ).Trim( new char[] { '{', '}' } );

            try
            {
                using( IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication() )
                {
                    using( IsolatedStorageFileStream ifs = new IsolatedStorageFileStream( filename, FileMode.Open, userStore ) )
                    {
                        byte[] buffer = new byte[ifs.Length];

                        int count = ifs.Read( buffer, 0, buffer.Length );

                        return buffer;
                    }
                }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// utility function to allow an application to store intermediate states.
        /// </summary>
        protected internal virtual void SaveCustomInfo( byte[] info )
        {
            string filename = EncodingHelper.ToGuidKey( LicenseKey + StringTable.ReadString( 2531 ) ).Trim( new char[] { '{', '}' } );

            try
            {
                using( IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication() )
                {
                    using( IsolatedStorageFileStream ifs = new IsolatedStorageFileStream( filename, FileMode.Create, userStore ) )
                    {
                        ifs.Write( info, 0, info.Length );
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// utility function to allow an application to store intermediate states.
        /// </summary>
        protected internal virtual byte[] LoadEvaluationInfo()
        {
            string filename = EncodingHelper.ToGuidKey( LicenseKey ).Trim( new char[] { '{', '}' } );

            try
            {
                using( IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication() )
                {
                    using( IsolatedStorageFileStream ifs = new IsolatedStorageFileStream( filename, FileMode.Open, userStore ) )
                    {
                        byte[] buffer = new byte[ifs.Length];

                        int count = ifs.Read( buffer, 0, buffer.Length );

                        return buffer;
                    }
                }
            }
            catch { }

            return null;
        }

        /// <summary>
        /// utility function to allow an application to store intermediate states.
        /// </summary>
        protected internal virtual void SaveEvaluationInfo( byte[] info )
        {
            string filename = EncodingHelper.ToGuidKey( LicenseKey ).Trim( new char[] { '{', '}' } );

            try
            {
                using( IsolatedStorageFile userStore = IsolatedStorageFile.GetUserStoreForApplication() )
                {
                    using( IsolatedStorageFileStream ifs = new IsolatedStorageFileStream( filename, FileMode.Create, userStore ) )
                    {
                        ifs.Write( info, 0, info.Length );
                    }
                }
            }
            catch { }
        }

        #endregion
    }
}
