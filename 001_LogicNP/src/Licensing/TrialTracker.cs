/*
 * Tracks evaluation use for a CryptoLicense: first and last run dates, distinct days of use, total
 * runs and a trial run count, stored as a 28-byte record through the license's evaluation-info
 * storage. State loads lazily on the first property read or set. Each setter, RecordRun,
 * RevertCounts and Reset writes the record back at once. RecordRun raises the counts and flags
 * them dirty so RevertCounts can undo that run. With tamper checking on, a first or last run date
 * later than the current clock counts as tampering, and loading then fills the counts with
 * short.MaxValue.
 */
using System;
using System.Text;
using LogicNP.CryptoLicensing;

namespace Licensing
{
        internal class TrialTracker
        {
            internal CryptoLicense License;
            private bool loaded;
            internal bool RunCountDirty;
            internal bool UsageCountDirty;
            /// <summary>
            /// Starts at construction time; if no stored record exists, LoadState saves this value
            /// as the first run date.
            /// </summary>
            private DateTime firstRunDate = DateTime.Now;
            /// <summary>
            /// DefaultDate here means no run has been recorded yet, so the first RecordRun counts a
            /// new day.
            /// </summary>
            private DateTime lastRunDate = DefaultDate;
            /// <summary>
            /// -1 means not yet checked, 1 means tampered and 0 means not tampered; IsTampered
            /// fills it once and then reuses it.
            /// </summary>
            internal int TamperState = -1;

            public TrialTracker(CryptoLicense license)
            {
                License = license;
            }

            private static DateTime DefaultDate = new DateTime(1900, 1, 1);

            private void LoadIfNeeded()
            {
                if (!loaded) // not initialized?
                {
                    LoadState();
                    loaded = true;
                }
            }

            internal DateTime FirstRunDate // first date the app ran evaluation code
            {
                get
                {
                    LoadIfNeeded();
                    return firstRunDate;
                }
            }

            internal DateTime LastRunDate // last date the app ran evaluation code
            {
                get
                {
                    LoadIfNeeded();
                    return lastRunDate;
                }
            }
            
            private int runCount; // number of distinct days the app ran
            internal int RunCount
            {
                get
                {
                    LoadIfNeeded();
                    return runCount;
                }
                set
                {
                    // Loading before assigning keeps a later lazy load from overwriting the new
                    // value; the record is then saved at once.
                    LoadIfNeeded();

                    runCount = value;
                    var _DATA_HASH_ = SaveState();
                }
            }

            private int usageCount; // number of times the app ran
            internal int UsageCount
            {
                get
                {
                    LoadIfNeeded();
                    return usageCount;
                }
                set
                {
                    LoadIfNeeded();

                    usageCount = value;
                    SaveState();
                }
            }

            internal int DaysSinceFirstRun
            {
                get
                {
                    LoadIfNeeded();

                    // Counts whole calendar days, including today: a first run today gives 1 and
                    // yesterday gives 2. A first run date in the future, or more than 32767 days
                    // back (as DefaultDate is after ExhaustTrial), gives 32767.
                    var days = DateTime.Now.Date - FirstRunDate.Date;
                    var rd = 0;
                    if (days.Days < 0 || days.Days > (int)short.MaxValue)
                        rd = (int)short.MaxValue;
                    else
                        rd = days.Days + 1;

                    return rd;
                }
                set
                {
                    LoadIfNeeded();

                    // Sets the first run date value days back, so setting 3 makes the getter
                    // report 4, because the getter counts today as well.
                    firstRunDate = DateTime.Now.AddDays(-value);
                    var _DATA_HASH_ = SaveState();
                }
            }

            private int trialRunCount;
            internal int TrialRunCount
            {
                get
                {
                    LoadIfNeeded();
                    return trialRunCount;
                }
                set
                {
                    LoadIfNeeded();
                    trialRunCount = value;
                    var _DATA_HASH_ = SaveState();
                }
            }

            public void Reset()
            {
                firstRunDate = DateTime.Now;
                lastRunDate = DefaultDate;
                runCount = 0;
                usageCount = 0;
                trialRunCount = 0;
                var _DATA_HASH_ = SaveState();
            }

            internal virtual bool SaveState()
            {
                var data = Serialize();
                if (data != null)
                    License.SaveEvaluationInfo(data);
                
                return false;
            }

            private void ExhaustTrial()
            {
                // use up the evaluation when tampering is identified
                usageCount = short.MaxValue;
                runCount = short.MaxValue;
                trialRunCount = short.MaxValue;
                firstRunDate = DefaultDate;
            }

            internal virtual void LoadState()
            {
                // The flag must be set first because the IsTampered check below calls
                // DetectTampering, which calls LoadIfNeeded; without it the load would recurse.
                loaded = true; // avoid recursive call
                byte[] data = null;
                try
                {
                    data = License.LoadEvaluationInfo();
                }
                catch
                {
                    // A failed read uses up the trial in memory before the exception goes on to
                    // the caller.
                    ExhaustTrial();
                    throw;
                }

                // With no stored record, the defaults are saved as the starting record: first run
                // now, no last run and zero counts.
                if (data != null)
                    Deserialize(data);
                else
                    SaveState();

                // tamper checking
                if (IsTampered)
                    ExhaustTrial();
            }

            internal void RevertCounts() // rollback evaluation data change
            {
                if (RunCountDirty)
                {
                    RunCountDirty = false;
                    // Undoes the day counted by RecordRun; the last run date moves to the day
                    // before the first run, so the next RecordRun counts today as a new day again.
                    runCount--;
                    // update last run date
                    lastRunDate = firstRunDate.AddDays(-1);
                }

                if (UsageCountDirty)
                {
                    UsageCountDirty = false;
                    usageCount--;
                }

                var _DATA_HASH_ = SaveState();
            }

            internal void RecordRun()
            {
                // The first evaluation of IsTampered loads state through DetectTampering, so the
                // counts below are the stored ones; in a tampered state nothing is recorded.
                if (!IsTampered)
                {
                    var now = DateTime.Now;

                    // increase usage count
                    if (usageCount < short.MaxValue)
                    {
                        // Counts stop at short.MaxValue, and the dirty flag is set only when a
                        // count was actually raised.
                        usageCount++; // to be saved in evaluation data
                        UsageCountDirty = true; // to rollback locally
                    }

                    // count a new day of use
                    if (now.Date != lastRunDate.Date)
                    {
                        if (runCount < short.MaxValue)
                        {
                            RunCountDirty = true;
                            runCount++;
                        }

                        // The last run date moves to now even when runCount is at its cap, so
                        // later runs on the same day are not counted as new days.
                        lastRunDate = now;
                    }
                    
                    var _DATA_HASH_ = SaveState();
                }
            }

            /// <summary>
            /// Has tampering been detected?
            /// </summary>
            internal bool IsTampered
            {
                get
                {
                    if (TamperState == -1)
                        TamperState = DetectTampering() ? 1 : 0;

                    return TamperState == 1;
                }
            }

            internal bool DetectTampering() // tampered?
            {
                LoadIfNeeded();

                // With tamper checking off nothing counts as tampered, and TamperState becomes 0.
                if (!License.EnableTamperChecking)
                    return false;

                var now = DateTime.Now;
                if (firstRunDate > now || lastRunDate > now)
                    return true;
                
                return false;
            }

            private byte[] Serialize()
            {
                // Layout: first and last run dates as 8-byte file times, then runCount, usageCount
                // and trialRunCount as 4-byte integers in BitConverter byte order, 28 bytes in
                // all.
                var data = new byte[28];
                var i = 0;

                // ToFileTime converts local time to a UTC file time; FromFileTime in Deserialize
                // converts it back to local time.
                BitConverter.GetBytes(firstRunDate.ToFileTime()).CopyTo(data, i); // 8
                i += 8;
                BitConverter.GetBytes(lastRunDate.ToFileTime()).CopyTo(data, i); // 8
                i += 8;
                BitConverter.GetBytes(runCount).CopyTo(data, i); // 4
                i += 4;
                BitConverter.GetBytes(usageCount).CopyTo(data, i); // 4
                i += 4;
                BitConverter.GetBytes(trialRunCount).CopyTo(data, i); // 4
                i += 4;

                return data;
            }

            private void Deserialize(byte[] data)
            {
                // Reads the same fixed offsets Serialize writes; data shorter than 28 bytes makes
                // BitConverter throw.
                var i = 0;

                var ticks = BitConverter.ToInt64(data, i);
                firstRunDate = DateTime.FromFileTime(ticks);
                i += 8;

                ticks = BitConverter.ToInt64(data, i);
                lastRunDate = DateTime.FromFileTime(ticks);
                i += 8;

                runCount = BitConverter.ToInt32(data, i);
                i += 4;

                usageCount = BitConverter.ToInt32(data, i);
                i += 4;

                trialRunCount = BitConverter.ToInt32(data, i);
                i += 4;
            }
        }
}
