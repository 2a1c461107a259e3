/*
 * Stores the license's fields (feature set, generation time, expiry, floating lease period, user
 * data, machine code and extra license data) and keeps the ActiveFeatureFlags bit set in step with
 * them. Every getter calls CheckSignature before reading its backing field, and every setter first
 * requires IsLoaded, throwing InvalidOperationException otherwise. Each setter except ID's ORs in
 * its field's flag when given a meaningful value. When given the field's empty value (zero, null,
 * empty or DateTime.MaxValue), it ANDs the flags with a mask naming the other flags, which drops
 * its own bit. Most Has* properties answer from those bits rather than from the fields, so each
 * field change must go through its setter to keep them in step.
 */
using System;
using System.Text;

namespace LogicNP.CryptoLicensing
{
  public partial class CryptoLicense
  {
    /// <summary>
    /// Sets the extra license data; the LicenseData flag ends up set only when the stored array is
    /// non-empty.
    /// </summary>
    internal void SetLicenseData(byte[] data)
    {
      if (!this.IsLoaded)
      {
        throw new InvalidOperationException(Support.StringTable.GetString(1560));
      }
      // A null array passes this check and clears the data; a 255-byte array is accepted, while a
      // 256-byte one throws a plain Exception before anything is stored.
      if ((data != null) && (data.Length > 255))
      {
        throw new Exception(Support.StringTable.GetString(1645));
      }
      this.LicenseData = Support.ArrayUtilities.Copy(data);
      // The emptiness test runs on the stored LicenseData rather than on the argument, so the flag
      // reflects what was actually kept.
      if (!Support.ArrayUtilities.IsNullOrEmpty(this.LicenseData))
      {
        this.ActiveFeatureFlags |= Support.LicenseFeatureFlags.LicenseData;
        return;
      }

      // The mask lists every flag except LicenseData, so the AND keeps the listed bits and clears
      // LicenseData along with any bit the list does not name.
      this.ActiveFeatureFlags &= Support.LicenseFeatureFlags.Features | Support.LicenseFeatureFlags.Flag2 | Support.LicenseFeatureFlags.Flag3 | Support.LicenseFeatureFlags.Flag4 | Support.LicenseFeatureFlags.Flag5 | Support.LicenseFeatureFlags.DateExpires | Support.LicenseFeatureFlags.MachineCode | Support.LicenseFeatureFlags.UserData | Support.LicenseFeatureFlags.Flag9 | Support.LicenseFeatureFlags.Flag10 | Support.LicenseFeatureFlags.Flag11 | Support.LicenseFeatureFlags.Flag12 | Support.LicenseFeatureFlags.Flag13 | Support.LicenseFeatureFlags.Flag14 | Support.LicenseFeatureFlags.Flag15 | Support.LicenseFeatureFlags.Flag16 | Support.LicenseFeatureFlags.Flag17 | Support.LicenseFeatureFlags.Flag18 | Support.LicenseFeatureFlags.Flag19 | Support.LicenseFeatureFlags.Flag20 | Support.LicenseFeatureFlags.Flag21 | Support.LicenseFeatureFlags.Flag22 | Support.LicenseFeatureFlags.Flag23 | Support.LicenseFeatureFlags.Flag24 | Support.LicenseFeatureFlags.Flag25 | Support.LicenseFeatureFlags.FloatingLeasePeriod | Support.LicenseFeatureFlags.Flag27 | Support.LicenseFeatureFlags.Flag28 | Support.LicenseFeatureFlags.Flag29 | Support.LicenseFeatureFlags.Flag30 | Support.LicenseFeatureFlags.Flag31;
    }

    /// <summary>
    /// Answers from the array itself rather than from the LicenseData flag; null and zero-length
    /// both give false.
    /// </summary>
    internal bool HasLicenseData()
    {
      bool a = this.CheckSignature();

      return ((this.LicenseData != null) && (this.LicenseData.Length > 0));
    }

    /// <summary>Features</summary>
    public LicenseFeatures Features
    {
      get
      {
        bool a = this.CheckSignature();

        return this.FeatureSet;
      }

      set
      {
        if (!this.IsLoaded)
        {
          throw new InvalidOperationException(Support.StringTable.GetString(1560));
        }

        // The field is assigned before the flag update, so the flag is computed from the new
        // value.
        this.FeatureSet = value;

        if (this.FeatureSet != 0)
        {
          this.ActiveFeatureFlags |= Support.LicenseFeatureFlags.Features;
        }
        else
        {
          // A feature set of 0 clears the Features bit: this mask names every flag but Features.
          this.ActiveFeatureFlags &= Support.LicenseFeatureFlags.Flag2 | Support.LicenseFeatureFlags.Flag3 | Support.LicenseFeatureFlags.Flag4 | Support.LicenseFeatureFlags.Flag5 | Support.LicenseFeatureFlags.DateExpires | Support.LicenseFeatureFlags.MachineCode | Support.LicenseFeatureFlags.UserData | Support.LicenseFeatureFlags.Flag9 | Support.LicenseFeatureFlags.Flag10 | Support.LicenseFeatureFlags.Flag11 | Support.LicenseFeatureFlags.Flag12 | Support.LicenseFeatureFlags.Flag13 | Support.LicenseFeatureFlags.Flag14 | Support.LicenseFeatureFlags.Flag15 | Support.LicenseFeatureFlags.Flag16 | Support.LicenseFeatureFlags.Flag17 | Support.LicenseFeatureFlags.Flag18 | Support.LicenseFeatureFlags.Flag19 | Support.LicenseFeatureFlags.Flag20 | Support.LicenseFeatureFlags.Flag21 | Support.LicenseFeatureFlags.Flag22 | Support.LicenseFeatureFlags.Flag23 | Support.LicenseFeatureFlags.LicenseData | Support.LicenseFeatureFlags.Flag24 | Support.LicenseFeatureFlags.Flag25 | Support.LicenseFeatureFlags.FloatingLeasePeriod | Support.LicenseFeatureFlags.Flag27 | Support.LicenseFeatureFlags.Flag28 | Support.LicenseFeatureFlags.Flag29 | Support.LicenseFeatureFlags.Flag30 | Support.LicenseFeatureFlags.Flag31;
        }
      }
    }

    /// <summary>HasFeatures</summary>
    public bool HasFeatures
    {
      get
      {
        this.CheckSignature();
        // Answers from the stored feature set, not from the Features flag bit.
        return (this.FeatureSet != LicenseFeatures.DoesNotMatter);
      }
    }

    /// <summary>DateGenerated</summary>
    public DateTime DateGenerated
    {
      get
      {
        bool a = this.CheckSignature();

        return this.GeneratedTime;
      }
    }

    /// <summary>ID</summary>
    public long ID
    {
      get
      {
        this.CheckSignature();

        // An unset generation time reports an ID of 0. This branch also matters because
        // DateTime.ToFileTime throws ArgumentOutOfRangeException for dates before 1601, and
        // MinValue is such a date.
        if (this.GeneratedTime == System.DateTime.MinValue)
        {
          return 0;
        }

        // The ID is the generation time as a Windows file time, counted in 100-nanosecond ticks
        // since 1601 UTC, with the local time converted to UTC first.
        return this.GeneratedTime.ToFileTime();
      }

      set
      {
        if (!this.IsLoaded)
        {
          throw new InvalidOperationException(Support.StringTable.GetString(1560));
        }
        // Assigning an ID rebuilds the generation time from a file time, so the ID and
        // DateGenerated are two views of one field. A negative value makes DateTime.FromFileTime
        // throw. No flag is touched here.
        this.GeneratedTime = System.DateTime.FromFileTime(value);
      }
    }

    /// <summary>DateExpires</summary>
    public DateTime DateExpires
    {
      get
      {
        bool a = this.CheckSignature();

        return this.ExpirationDate;
      }

      set
      {
        if (!this.IsLoaded)
        {
          throw new InvalidOperationException(Support.StringTable.GetString(1560));
        }

        this.ExpirationDate = value;

        // DateTime.MaxValue is the "never expires" value: any earlier date sets the DateExpires
        // flag. For example, 31 December of some year sets it, while MaxValue clears it.
        if (this.ExpirationDate < DateTime.MaxValue)
        {
          this.ActiveFeatureFlags |= Support.LicenseFeatureFlags.DateExpires;
        }
        else
        {
          // This mask omits only DateExpires, so the AND clears that bit and leaves the others
          // named.
          this.ActiveFeatureFlags &= Support.LicenseFeatureFlags.Features | Support.LicenseFeatureFlags.Flag2 | Support.LicenseFeatureFlags.Flag3 | Support.LicenseFeatureFlags.Flag4 | Support.LicenseFeatureFlags.Flag5 | Support.LicenseFeatureFlags.MachineCode | Support.LicenseFeatureFlags.UserData | Support.LicenseFeatureFlags.Flag9 | Support.LicenseFeatureFlags.Flag10 | Support.LicenseFeatureFlags.Flag11 | Support.LicenseFeatureFlags.Flag12 | Support.LicenseFeatureFlags.Flag13 | Support.LicenseFeatureFlags.Flag14 | Support.LicenseFeatureFlags.Flag15 | Support.LicenseFeatureFlags.Flag16 | Support.LicenseFeatureFlags.Flag17 | Support.LicenseFeatureFlags.Flag18 | Support.LicenseFeatureFlags.Flag19 | Support.LicenseFeatureFlags.Flag20 | Support.LicenseFeatureFlags.Flag21 | Support.LicenseFeatureFlags.Flag22 | Support.LicenseFeatureFlags.Flag23 | Support.LicenseFeatureFlags.LicenseData | Support.LicenseFeatureFlags.Flag24 | Support.LicenseFeatureFlags.Flag25 | Support.LicenseFeatureFlags.FloatingLeasePeriod | Support.LicenseFeatureFlags.Flag27 | Support.LicenseFeatureFlags.Flag28 | Support.LicenseFeatureFlags.Flag29 | Support.LicenseFeatureFlags.Flag30 | Support.LicenseFeatureFlags.Flag31;
        }
      }
    }

    /// <summary>FloatingLeasePeriod</summary>
    public TimeSpan FloatingLeasePeriod
    {
      get
      {
        this.CheckSignature();

        return this.LeasePeriod;
      }

      set
      {
        if (!this.IsLoaded)
        {
          throw new InvalidOperationException(Support.StringTable.GetString(1560));
        }

        this.LeasePeriod = value;

        // Only an exact zero span counts as "no lease". A negative span has non-zero Ticks, so it
        // falls to the else branch and sets the flag.
        if (this.LeasePeriod.Ticks == 0)
        {
          // The mask names every flag except FloatingLeasePeriod, so that bit alone among the
          // listed ones is dropped.
          this.ActiveFeatureFlags &= Support.LicenseFeatureFlags.Features | Support.LicenseFeatureFlags.Flag2 | Support.LicenseFeatureFlags.Flag3 | Support.LicenseFeatureFlags.Flag4 | Support.LicenseFeatureFlags.Flag5 | Support.LicenseFeatureFlags.DateExpires | Support.LicenseFeatureFlags.MachineCode | Support.LicenseFeatureFlags.UserData | Support.LicenseFeatureFlags.Flag9 | Support.LicenseFeatureFlags.Flag10 | Support.LicenseFeatureFlags.Flag11 | Support.LicenseFeatureFlags.Flag12 | Support.LicenseFeatureFlags.Flag13 | Support.LicenseFeatureFlags.Flag14 | Support.LicenseFeatureFlags.Flag15 | Support.LicenseFeatureFlags.Flag16 | Support.LicenseFeatureFlags.Flag17 | Support.LicenseFeatureFlags.Flag18 | Support.LicenseFeatureFlags.Flag19 | Support.LicenseFeatureFlags.Flag20 | Support.LicenseFeatureFlags.Flag21 | Support.LicenseFeatureFlags.Flag22 | Support.LicenseFeatureFlags.Flag23 | Support.LicenseFeatureFlags.LicenseData | Support.LicenseFeatureFlags.Flag24 | Support.LicenseFeatureFlags.Flag25 | Support.LicenseFeatureFlags.Flag27 | Support.LicenseFeatureFlags.Flag28 | Support.LicenseFeatureFlags.Flag29 | Support.LicenseFeatureFlags.Flag30 | Support.LicenseFeatureFlags.Flag31;
        }
        else
        {
          this.ActiveFeatureFlags |= Support.LicenseFeatureFlags.FloatingLeasePeriod;
        }
      }
    }

    /// <summary>HasFloatingLeasePeriod</summary>
    public bool HasFloatingLeasePeriod
    {
      get
      {
        bool a = this.CheckSignature();

        // Reports the flag bit, so it reflects the last setter call rather than re-reading
        // LeasePeriod.
        return ((this.ActiveFeatureFlags & Support.LicenseFeatureFlags.FloatingLeasePeriod) != 0);
      }
    }

    /// <summary>DateLastUsed</summary>
    public DateTime DateLastUsed
    {
      get
      {
        this.CheckSignature();
        // Without the DateLastUsed flag, usage data is never consulted and DateTime.MinValue is
        // returned as the "never used" value.
        if ((this.ActiveFeatureFlags & Support.LicenseFeatureFlags.DateLastUsed) != 0)
        {
          // The date comes from the usage data object returned by GetUsageData, not from a field
          // of this class.
          return this.GetUsageData().GetLastUsedDate();
        }

        return System.DateTime.MinValue;
      }
    }

    /// <summary>HasDateExpires</summary>
    public bool HasDateExpires
    {
      get
      {
        bool a = this.CheckSignature();

        return ((this.ActiveFeatureFlags & Support.LicenseFeatureFlags.DateExpires) != 0);
      }
    }

    /// <summary>UserData</summary>
    public string UserData
    {
      get
      {
        this.CheckSignature();

        return this.ExtraData;
      }

      set
      {
        if (!this.IsLoaded)
        {
          throw new InvalidOperationException(Support.StringTable.GetString(1560));
        }

        this.ExtraData = value;

        // Null and "" are treated alike: either one clears the UserData flag, while any string of
        // length 1 or more sets it.
        if ((this.ExtraData != null) && (this.ExtraData.Length > 0))
        {
          this.ActiveFeatureFlags |= Support.LicenseFeatureFlags.UserData;
        }
        else
        {
          // This mask leaves out UserData only, so the AND drops that bit.
          this.ActiveFeatureFlags &= Support.LicenseFeatureFlags.Features | Support.LicenseFeatureFlags.Flag2 | Support.LicenseFeatureFlags.Flag3 | Support.LicenseFeatureFlags.Flag4 | Support.LicenseFeatureFlags.Flag5 | Support.LicenseFeatureFlags.DateExpires | Support.LicenseFeatureFlags.MachineCode | Support.LicenseFeatureFlags.Flag9 | Support.LicenseFeatureFlags.Flag10 | Support.LicenseFeatureFlags.Flag11 | Support.LicenseFeatureFlags.Flag12 | Support.LicenseFeatureFlags.Flag13 | Support.LicenseFeatureFlags.Flag14 | Support.LicenseFeatureFlags.Flag15 | Support.LicenseFeatureFlags.Flag16 | Support.LicenseFeatureFlags.Flag17 | Support.LicenseFeatureFlags.Flag18 | Support.LicenseFeatureFlags.Flag19 | Support.LicenseFeatureFlags.Flag20 | Support.LicenseFeatureFlags.Flag21 | Support.LicenseFeatureFlags.Flag22 | Support.LicenseFeatureFlags.Flag23 | Support.LicenseFeatureFlags.LicenseData | Support.LicenseFeatureFlags.Flag24 | Support.LicenseFeatureFlags.Flag25 | Support.LicenseFeatureFlags.FloatingLeasePeriod | Support.LicenseFeatureFlags.Flag27 | Support.LicenseFeatureFlags.Flag28 | Support.LicenseFeatureFlags.Flag29 | Support.LicenseFeatureFlags.Flag30 | Support.LicenseFeatureFlags.Flag31;
        }
      }
    }

    /// <summary>HasUserData</summary>
    public bool HasUserData
    {
      get
      {
        this.CheckSignature();
        return ((this.ActiveFeatureFlags & Support.LicenseFeatureFlags.UserData) != 0);
      }
    }

    /// <summary>MachineCode</summary>
    public byte[] MachineCode
    {
      get
      {
        bool a = this.CheckSignature();

        return this.LicenseData2;
      }

      set
      {
        if (!this.IsLoaded)
        {
          throw new InvalidOperationException(Support.StringTable.GetString(1560));
        }

        // Null and a zero-length array both normalize the stored machine code to null, so the
        // getter never returns an empty array.
        if ((value == null) || (value.Length == 0))
        {
          this.LicenseData2 = null;

          // This mask omits MachineCode, so the AND clears that bit while keeping the other listed
          // ones.
          this.ActiveFeatureFlags &= Support.LicenseFeatureFlags.Features | Support.LicenseFeatureFlags.Flag2 | Support.LicenseFeatureFlags.Flag3 | Support.LicenseFeatureFlags.Flag4 | Support.LicenseFeatureFlags.Flag5 | Support.LicenseFeatureFlags.DateExpires | Support.LicenseFeatureFlags.UserData | Support.LicenseFeatureFlags.Flag9 | Support.LicenseFeatureFlags.Flag10 | Support.LicenseFeatureFlags.Flag11 | Support.LicenseFeatureFlags.Flag12 | Support.LicenseFeatureFlags.Flag13 | Support.LicenseFeatureFlags.Flag14 | Support.LicenseFeatureFlags.Flag15 | Support.LicenseFeatureFlags.Flag16 | Support.LicenseFeatureFlags.Flag17 | Support.LicenseFeatureFlags.Flag18 | Support.LicenseFeatureFlags.Flag19 | Support.LicenseFeatureFlags.Flag20 | Support.LicenseFeatureFlags.Flag21 | Support.LicenseFeatureFlags.Flag22 | Support.LicenseFeatureFlags.Flag23 | Support.LicenseFeatureFlags.LicenseData | Support.LicenseFeatureFlags.Flag24 | Support.LicenseFeatureFlags.Flag25 | Support.LicenseFeatureFlags.FloatingLeasePeriod | Support.LicenseFeatureFlags.Flag27 | Support.LicenseFeatureFlags.Flag28 | Support.LicenseFeatureFlags.Flag29 | Support.LicenseFeatureFlags.Flag30 | Support.LicenseFeatureFlags.Flag31;
          return;
        }

        // The caller's array is stored as given and the getter returns that same reference, so
        // later changes to the array's contents show through the property.
        this.LicenseData2 = value;
        this.ActiveFeatureFlags |= Support.LicenseFeatureFlags.MachineCode;
      }
    }

    /// <summary>MachineCodeAsString</summary>
    public string MachineCodeAsString
    {
      get
      {
        bool a = this.CheckSignature();

        // Gated on the flag rather than on LicenseData2, so a cleared machine code yields
        // string.Empty instead of passing null to ToBase64String.
        if (this.HasMachineCode)
        {
          return Convert.ToBase64String(this.LicenseData2);
        }
        else
        {
          return string.Empty;
        }
      }

      set
      {
        if (!this.IsLoaded)
        {
          throw new InvalidOperationException(Support.StringTable.GetString(1560));
        }

        // Unlike the MachineCode setter, a null or empty string here returns without clearing the
        // existing machine code or its flag.
        if ((value == null) || (value.Length == 0))
        {
          return;
        }

        // Convert.FromBase64String throws FormatException on text that is not valid Base64, and
        // that happens before anything is changed.
        byte[] b = System.Convert.FromBase64String(value);
        // The decoded bytes go through the MachineCode setter, so the field and the MachineCode
        // flag are updated by the same rules as a direct assignment.
        this.MachineCode = b;
      }
    }

    /// <summary>HasMachineCode</summary>
    public bool HasMachineCode
    {
      get
      {
        this.CheckSignature();
        // Answers from the MachineCode flag, which the MachineCode setter sets or clears together
        // with LicenseData2.
        return ((this.ActiveFeatureFlags & Support.LicenseFeatureFlags.MachineCode) != 0);
      }
    }
  }
}
