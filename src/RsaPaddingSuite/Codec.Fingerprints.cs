/*
 * Reads machine-specific identifiers through WMI (System.Management) and two helper providers, and
 * builds fingerprint strings from them. Each reader keeps its result in a static CachedValidN /
 * CachedValueN pair and returns the cached value once the flag is set, so later calls skip the
 * query. Nearly every failure is caught and turns into an empty string, or for the machine GUID
 * into a fallback string. The V1–V3 builders join the chosen identifiers in a fixed order with
 * separators from the string table. The hashed builders replace each identifier with two bytes of
 * its MD5 digest. Every builder returns an empty string when its numbered ResourceStrings flag is
 * set.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Management;
using System.Security.Cryptography;
using System.Text;

namespace RsaPaddingSuite
{
    internal sealed partial class Codec
    {
        #region Private Methods
        /// <summary>
        /// Scans the instances of a WMI class named in the string table and returns the first value
        /// that passes every rejection test, cut to its part after the last backslash. The result
        /// is cached in CachedValid1 / CachedValue1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string ReadDiskPnpKey()
        {
            if (!CachedValid1)
            {
                // The flag is set before the query runs, so a query that fails or finds nothing is
                // not retried on later calls, and those calls get the empty cached value.
                CachedValid1 = true;
                try
                {
                    var result = string.Empty;
                    var managementClass = new ManagementClass(ResourceStrings.StringLookup.GetString(4754));
                    var instances = managementClass.GetInstances();
                    foreach (ManagementObject item in instances)
                    {
                        // This try wraps each instance separately, so an exception from one
                        // instance (for example a property lookup that throws) skips only that
                        // instance and the scan goes on.
                        try
                        {
                            if (result == string.Empty)
                            {
                                // The existence check, the null check and the read each use their
                                // own string-table entry. If the check fails, result stays empty
                                // and the loop moves to the next instance.
                                if (item.Properties[ResourceStrings.StringLookup.GetString(4788)] != null && item.Properties[ResourceStrings.StringLookup.GetString(4814)].Value != null)
                                {
                                    result = item.Properties[ResourceStrings.StringLookup.GetString(4840)].Value.ToString();
                                    // First rejection test: a value that contains a marker
                                    // substring from the string table is discarded.
                                    if (result.Length > 0 && result.IndexOf(ResourceStrings.StringLookup.GetString(4866)) >= 0)
                                    {
                                        result = "";
                                    }

                                    // Second rejection test: a different property is upper-cased
                                    // and searched for another substring, so this match ignores
                                    // case in the property text.
                                    if (item.Properties[ResourceStrings.StringLookup.GetString(4884)] != null && item.Properties[ResourceStrings.StringLookup.GetString(4906)].Value != null)
                                    {
                                        if (item.Properties[ResourceStrings.StringLookup.GetString(4928)].Value.ToString()
                                                .ToUpper().IndexOf(ResourceStrings.StringLookup.GetString(4950)) >= 0)
                                            result = "";
                                    }

                                    // Third rejection test: a property is compared for exact,
                                    // case-sensitive equality with two string-table values, and
                                    // either match rejects the instance.
                                    if (item.Properties[ResourceStrings.StringLookup.GetString(4972)] != null && item.Properties[ResourceStrings.StringLookup.GetString(5002)].Value != null)
                                    {
                                        if (item.Properties[ResourceStrings.StringLookup.GetString(5032)].Value.ToString() == ResourceStrings.StringLookup.GetString(5062))
                                            result = "";
                                        if (item.Properties[ResourceStrings.StringLookup.GetString(5072)].Value.ToString() == ResourceStrings.StringLookup.GetString(5102))
                                            result = "";
                                    }

                                    // A rejected instance resets result and continues. An accepted
                                    // one breaks, so the first accepted instance in WMI
                                    // enumeration order wins.
                                    if (result.Length == 0)
                                    {
                                        result = string.Empty;
                                        continue;
                                    }

                                    break;
                                }
                            }
                        }
                        catch
                        {
                            // ignored
                        }
                    }

                    if (result == string.Empty)
                        result = "";

                    CachedValue1 = result;
                    
                    if (CachedValue1.Length > 0)
                    {
                        // Keeps only the last backslash-separated segment. For example "X\Y\Z"
                        // becomes "Z", and a value with no backslash is kept whole.
                        var test = CachedValue1.Split(new[] { '\\' });
                        CachedValue1 = test[test.Length - 1];
                    }
                }
                catch
                {
                    // A failure outside the per-instance try, such as creating the class or
                    // enumerating its instances, caches an empty string.
                    CachedValue1 = "";
                }
            }
            return CachedValue1;
        }

        /// <summary>
        /// Follows the same scan-and-cache pattern as ReadDiskPnpKey, with its own string-table
        /// entries and the CachedValid2 / CachedValue2 pair. It applies only two rejection tests:
        /// the substring test on the value and the exact-match test on a second property. In this
        /// document only BuildHashedFingerprintV1 uses it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string ReadSecondaryDiskPnpKey()
        {
            if (!CachedValid2)
            {
                // As in ReadDiskPnpKey, the flag is set before the query, so an empty or failed
                // result stays cached.
                CachedValid2 = true;
                try
                {
                    var result = string.Empty;
                    var managementClass = new ManagementClass(ResourceStrings.StringLookup.GetString(5114));
                    var instances = managementClass.GetInstances();
                    foreach (ManagementObject item in instances)
                    {
                        try
                        {
                            if (result == string.Empty)
                            {
                                if (item.Properties[ResourceStrings.StringLookup.GetString(5148)] != null && item.Properties[ResourceStrings.StringLookup.GetString(5174)].Value != null)
                                {
                                    result = item.Properties[ResourceStrings.StringLookup.GetString(5200)].Value.ToString();
                                    // Rejects a value that contains a string-table substring.
                                    // Unlike ReadDiskPnpKey, there is no upper-cased property test
                                    // here.
                                    if (result.Length > 0 && result.IndexOf(ResourceStrings.StringLookup.GetString(5226)) >= 0)
                                    {
                                        result = "";
                                    }

                                    if (item.Properties[ResourceStrings.StringLookup.GetString(5244)] != null && item.Properties[ResourceStrings.StringLookup.GetString(5274)].Value != null)
                                    {
                                        if (item.Properties[ResourceStrings.StringLookup.GetString(5304)].Value.ToString() == ResourceStrings.StringLookup.GetString(5334))
                                            result = "";
                                        if (item.Properties[ResourceStrings.StringLookup.GetString(5344)].Value.ToString() == ResourceStrings.StringLookup.GetString(5374))
                                            result = "";
                                    }

                                    // The first instance that survives both tests ends the loop.
                                    // Rejected ones reset result and go on.
                                    if (result.Length == 0)
                                    {
                                        result = string.Empty;
                                        continue;
                                    }

                                    break;
                                }
                            }
                        }
                        catch
                        {
                            // ignored
                        }
                    }

                    if (result == string.Empty)
                        result = "";
                    
                    CachedValue2 = result;
                    if (CachedValue2.Length > 0)
                    {
                        // Keeps the text after the last backslash, the same way ReadDiskPnpKey
                        // does.
                        var test = CachedValue2.Split(new[] { '\\' });
                        CachedValue2 = test[test.Length - 1];
                    }
                }
                catch
                {
                    CachedValue2 = "";
                }
            }
            return CachedValue2;
        }

        /// <summary>
        /// Finds a value in two phases. First it runs a WMI query and takes a usable value straight
        /// from a filtered object. If none has one, it collects a key from each filtered object and
        /// looks that key up in the results of a second query. The result is cached in CachedValid3
        /// / CachedValue3.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string ReadMacAddress()
        {
            // Unlike the other readers, this one returns the cached field at the top and sets the
            // flag before querying, so the lookup is tried only once.
            if (CachedValid3)
                return CachedValue3;
            CachedValid3 = true;
            try
            {
                var arrayList = new ArrayList();
                var searcher = new ManagementObjectSearcher(ResourceStrings.StringLookup.GetString(5386));
                // An object qualifies only if two properties are present and neither equals its
                // string-table exclusion value.
                foreach (ManagementObject item in searcher.Get())
                    if (item[ResourceStrings.StringLookup.GetString(5448)] != null && item[ResourceStrings.StringLookup.GetString(5468)] != null &&
                        item[ResourceStrings.StringLookup.GetString(5498)].ToString() != ResourceStrings.StringLookup.GetString(5528) &&
                        item[ResourceStrings.StringLookup.GetString(5538)].ToString() != ResourceStrings.StringLookup.GetString(5568))
                    {
                        var flag = true;
                        // A third property equal to a string-table value turns flag off, which
                        // drops the object from both phases.
                        if (item[ResourceStrings.StringLookup.GetString(5580)] != null && item[ResourceStrings.StringLookup.GetString(5602)].ToString() == ResourceStrings.StringLookup.GetString(5624))
                            flag = false;
                        if (flag)
                        {
                            if (item[ResourceStrings.StringLookup.GetString(5658)] != null)
                            {
                                var value = item[ResourceStrings.StringLookup.GetString(5686)];
                                // A direct value is accepted only if it is non-null, not blank
                                // after trimming, and does not start with control character 31.
                                // The first accepted value is cached trimmed and returned at once.
                                if (value != null && !(value.ToString().Trim() == string.Empty) && value.ToString()[0] != Convert.ToChar(31))
                                {
                                    CachedValue3 = value.ToString().Trim();
                                    return CachedValue3;
                                }
                            }

                            // The object had no usable direct value, so its key property goes into
                            // arrayList for the second phase. If that property is null, ToString
                            // throws and the outer catch ends the whole lookup.
                            arrayList.Add(item[ResourceStrings.StringLookup.GetString(5714)].ToString());
                        }
                    }

                // The second query runs once. Its collection gets a fresh enumerator for each
                // recorded key, so every key is compared against every object, with keys tried in
                // the order they were recorded.
                searcher = new ManagementObjectSearcher(ResourceStrings.StringLookup.GetString(5734));
                var managementObjectCollection = searcher.Get();
                var enumerator = arrayList.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var text = (string)enumerator.Current;
                    var enumerator2 = managementObjectCollection.GetEnumerator();
                    while (enumerator2.MoveNext())
                    {
                        var managementObject = (ManagementObject)enumerator2.Current;
                        if (managementObject[ResourceStrings.StringLookup.GetString(5804)] != null)
                        {
                            var text2 = managementObject[ResourceStrings.StringLookup.GetString(5814)].ToString();
                            // The match compares the recorded key with the object's property
                            // string, exactly and case-sensitively.
                            if (text2 == text && managementObject[ResourceStrings.StringLookup.GetString(5824)] != null)
                            {
                                var value = managementObject[ResourceStrings.StringLookup.GetString(5852)];
                                // This break leaves only the inner loop. A matching object with an
                                // empty value, or one starting with character 31, sends the search
                                // on to the next recorded key.
                                if (value == null || value.ToString() == string.Empty ||
                                    value.ToString()[0] == Convert.ToChar(31)) break;
                                // Trims the value and removes every occurrence of a string-table
                                // substring before caching it.
                                CachedValue3 = value.ToString().Trim().Replace(ResourceStrings.StringLookup.GetString(5880), "");
                                return CachedValue3;
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any exception in either phase caches an empty string, and control falls through
                // to return "".
                CachedValue3 = "";
            }

            return "";
        }

        /// <summary>
        /// Asks MachineGuidProvider for the machine GUID once and caches the answer. If the
        /// provider throws, a fixed string-table value is cached instead, so callers always get a
        /// non-exception result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetMachineGuid()
        {
            if (!CachedValid4)
            {
                // The flag is set before the call, so a failing provider is not asked again and
                // the fallback string stays in place.
                CachedValid4 = true;
                try
                {
                    CachedValue4 = MachineGuidProvider.GetMachineGuid();
                }
                catch
                {
                    CachedValue4 = ResourceStrings.StringLookup.GetString(5886);
                }
            }
            return CachedValue4;
        }

        /// <summary>
        /// Returns the first non-empty value of one property across the instances of a WMI class,
        /// and caches it in CachedValue5.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetProcessorId2()
        {
            if (!CachedValid5)
            {
                try
                {
                    var result = string.Empty;
                    var managementClass = new ManagementClass(ResourceStrings.StringLookup.GetString(5920));
                    var instances = managementClass.GetInstances();
                    foreach (ManagementObject item in instances)
                    {
                        // Once result is non-empty the loop has already broken. This check only
                        // guards instances processed after an empty read.
                        if (result == string.Empty)
                        {
                            try
                            {
                                // A null property value makes ToString throw. The inner catch then
                                // skips that instance, and result is left empty because the
                                // assignment never happened.
                                result = item.Properties[ResourceStrings.StringLookup.GetString(5954)].Value.ToString();
                                if (result.Length == 0)
                                {
                                    result = string.Empty;
                                    continue;
                                }

                                break;
                            }
                            catch
                            {
                                // ignored
                            }
                        }
                    }

                    // If the outer try fails before this line, CachedValue5 keeps whatever it held
                    // before.
                    CachedValue5 = result;
                }
                catch
                {
                    // ignored
                }
                // The flag is set after the attempt, whether it succeeded or not, so the query is
                // not repeated.
                CachedValid5 = true;
            }

            if (CachedValue5 == string.Empty)
                CachedValue5 = "";
            
            return CachedValue5;
        }

        /// <summary>
        /// Takes the first non-empty value of one property from the instances of a WMI class and
        /// caches it in CachedValue6.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetBaseBoardSerial()
        {
            if (!CachedValid6)
            {
                // result is declared outside the try, so an exception thrown after a value was
                // read still caches that value, because the assignment below runs after the catch.
                var result = string.Empty;
                try
                {
                    if (result == string.Empty)
                    {
                        var managementClass = new ManagementClass(ResourceStrings.StringLookup.GetString(5980));
                        var instances = managementClass.GetInstances();
                        foreach (ManagementObject item in instances)
                        {
                            if (result == string.Empty)
                            {
                                try
                                {
                                    // A missing or null property throws here. The inner catch
                                    // skips the instance, and the scan continues while result is
                                    // still empty.
                                    var uuid = item.Properties[ResourceStrings.StringLookup.GetString(6022)].Value.ToString();
                                    result = uuid;
                                    if (result.Length == 0)
                                    {
                                        result = string.Empty;
                                        continue;
                                    }

                                    break;
                                }
                                catch
                                {
                                    // ignored
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // ignored
                }

                CachedValue6 = result;
                CachedValid6 = true;
            }
            if (CachedValue6 == string.Empty)
                CachedValue6 = "";
            return CachedValue6;
        }

        /// <summary>
        /// Looks for the first WMI instance whose boolean property is true and whose value property
        /// is present. It caches that value with a string-table substring removed.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetDriveSerial()
        {
            if (!CachedValid7)
            {
                try
                {
                    var result = string.Empty;
                    var managementClass = new ManagementClass(ResourceStrings.StringLookup.GetString(6050));
                    var instances = managementClass.GetInstances();
                    foreach (ManagementObject item in instances)
                    {
                        // The found check sits at the top of the loop, so the loop stops on the
                        // iteration after a value is assigned.
                        if (result != string.Empty)
                            break;
                        try
                        {
                            // The (bool) cast throws if that property holds a non-boolean. The
                            // per-instance catch then skips the instance.
                            if (item[ResourceStrings.StringLookup.GetString(6120)] != null &&
                                (bool)item[ResourceStrings.StringLookup.GetString(6142)] &&
                                item[ResourceStrings.StringLookup.GetString(6164)] != null)
                            {
                                result = item[ResourceStrings.StringLookup.GetString(6188)].ToString();
                                // Removes every occurrence of a string-table substring from the
                                // value. An instance whose value becomes empty after removal lets
                                // the scan continue.
                                result = result.Replace(ResourceStrings.StringLookup.GetString(6212), "");
                            }
                        }
                        catch
                        {
                            // ignored
                        }
                    }

                    CachedValue7 = result;
                }
                catch
                {
                    // ignored
                }
                CachedValid7 = true;
            }

            if (CachedValue7 == string.Empty)
                CachedValue7 = "";
            return CachedValue7;
        }

        /// <summary>
        /// Asks Codec.SystemInfoProvider for an adapter address first. Only when that returns an
        /// empty string does it scan a WMI class. The result is cached in CachedValue8.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetNetworkAdapterId()
        {
            if (!CachedValid8)
            {
                try
                {
                    // If GetAdapterAddress throws, or returns null so that Length throws, the
                    // outer catch skips the WMI fallback too. CachedValue8 then keeps its earlier
                    // value.
                    var result = Codec.SystemInfoProvider.GetAdapterAddress();
                    if (result.Length == 0)
                    {
                        result = string.Empty;
                        var managementClass = new ManagementClass(ResourceStrings.StringLookup.GetString(6218));
                        var instances = managementClass.GetInstances();
                        foreach (ManagementObject item in instances)
                        {
                            if (result != string.Empty)
                                break;
                            try
                            {
                                // An instance qualifies when its boolean property is true and its
                                // value property is present with non-zero length.
                                if (item[ResourceStrings.StringLookup.GetString(6288)] != null &&
                                    (bool)item[ResourceStrings.StringLookup.GetString(6310)] &&
                                    item[ResourceStrings.StringLookup.GetString(6332)] != null &&
                                    item[ResourceStrings.StringLookup.GetString(6356)].ToString().Length > 0)
                                {
                                    // The value is upper-cased before a string-table substring is
                                    // removed. For example "ab-cd" with "-" removed would become
                                    // "ABCD".
                                    result = item[ResourceStrings.StringLookup.GetString(6380)].ToString().ToUpper();
                                    result = result.Replace(ResourceStrings.StringLookup.GetString(6404), "");
                                }
                            }
                            catch
                            {
                                // ignored
                            }
                        }
                    }

                    CachedValue8 = result;
                }
                catch
                {
                    // ignored
                }
                CachedValid8 = true;
            }

            if (CachedValue8 == string.Empty)
                CachedValue8 = "";

            return CachedValue8;
        }

        /// <summary>
        /// Joins GetBoardSerial and GetProcessorId with a string-table separator and caches the
        /// result. If either call throws, the cache keeps its previous value but the flag is still
        /// set.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetCombinedId()
        {
            if (!CachedValid9)
            {
                try
                {
                    CachedValue9 = GetBoardSerial() + ResourceStrings.StringLookup.GetString(6410) + GetProcessorId();
                }
                catch
                {
                    // ignored
                }

                CachedValid9 = true;
            }

            if (CachedValue9 == string.Empty)
                CachedValue9 = "";
            
            return CachedValue9;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns an empty string when StringLookup flag 24 is set. Otherwise it joins the
        /// selected parts in a fixed order: machine GUID, drive serial, combined ID, base-board
        /// serial. Each join uses its own string-table separator.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string BuildFingerprintV1(bool includeMachineGuid, bool includeDrive, bool includeCombined, bool includeBoard)
        {
            if (ResourceStrings.StringLookup.IsFlagSet(24)) { return ""; }
            {
                var result = "";
                if (includeMachineGuid)
                {
                    // As the first part, the machine GUID is assigned rather than appended.
                    result = GetMachineGuid();
                }

                if (includeDrive)
                {
                    // A separator is added only when something is already in result, so there is
                    // never a leading separator. An empty part still adds the separator before it,
                    // for example "G" + separator + "". With GUID "G", drive "D" and board "B"
                    // selected, the result is "G" + separator 1 + "D" + separator 3 + "B".
                    if (result.Length > 0)
                        result += ResourceStrings.StringLookup.GetString(4332);
                    result += GetDriveSerial();
                }

                if (includeCombined)
                {
                    if (result.Length > 0)
                        result += ResourceStrings.StringLookup.GetString(4338);
                    result += GetCombinedId();
                }

                // Without the board part, the string built so far is returned as it is.
                if (!includeBoard) return result;
                if (result.Length > 0)
                    result += ResourceStrings.StringLookup.GetString(4344);
                result += GetBaseBoardSerial();
                return result;
            }
        }

        /// <summary>
        /// Returns an empty string when flag 28 is set. Otherwise it joins processor ID, adapter
        /// ID, BuildMachineId and machine GUID in that order, using the same rule as V1: a
        /// separator goes in only once result is non-empty.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string BuildFingerprintV2(bool includeProcessor, bool includeAdapter, bool includeMachineId, bool includeMachineGuid)
        {
            if (ResourceStrings.StringLookup.IsFlagSet(28)) { return ""; }
            {
                var result = "";
                if (includeProcessor)
                {
                    // The processor part comes first, so it assigns result directly.
                    result = GetProcessorId2();
                }

                if (includeAdapter)
                {
                    if (result.Length > 0)
                        result += ResourceStrings.StringLookup.GetString(4350);
                    result += GetNetworkAdapterId();
                }

                if (includeMachineId)
                {
                    if (result.Length > 0)
                        result += ResourceStrings.StringLookup.GetString(4356);
                    // BuildMachineId is called without caching here, so its cost and result depend
                    // on its own code.
                    result += BuildMachineId();
                }

                if (!includeMachineGuid) return result;
                if (result.Length > 0)
                    result += ResourceStrings.StringLookup.GetString(4362);
                result += GetMachineGuid();
                return result;
            }
        }

        /// <summary>
        /// Returns an empty string when flag 32 is set. The first three parts match V2, but the
        /// last slot is ReadDiskPnpKey instead of the machine GUID. The separators are separate
        /// string-table entries, so V2 and V3 strings can differ even for the same selections.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string BuildFingerprintV3(bool includeProcessor, bool includeAdapter, bool includeMachineId, bool includeDisk)
        {
            if (ResourceStrings.StringLookup.IsFlagSet(32)) { return ""; }
            {
                var result = "";
                if (includeProcessor)
                {
                    result = GetProcessorId2();
                }

                if (includeAdapter)
                {
                    if (result.Length > 0)
                        result += ResourceStrings.StringLookup.GetString(4368);
                    result += GetNetworkAdapterId();
                }

                if (includeMachineId)
                {
                    if (result.Length > 0)
                        result += ResourceStrings.StringLookup.GetString(4374);
                    result += BuildMachineId();
                }

                if (!includeDisk) return result;
                if (result.Length > 0)
                    result += ResourceStrings.StringLookup.GetString(4380);
                // The disk key is the value ReadDiskPnpKey cached on its first call, cut to its
                // segment after the last backslash.
                result += ReadDiskPnpKey();
                return result;
            }
        }

        /// <summary>
        /// Returns an empty string when flag 36 is set. Otherwise it builds four slots. A selected
        /// slot contributes bytes 3 and 11 of the MD5 digest of its identifier. An unselected slot
        /// contributes two other bytes of the digest of the text built so far. Bytes 1 and 9 of a
        /// digest over the whole string close it off. Each byte is formatted with a string-table
        /// format string, and each slot ends with its own string-table suffix.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string BuildHashedFingerprintV1(bool includeProcessor, bool includeAdapter, bool includeMachineId, bool includeDisk)
        {
            if (ResourceStrings.StringLookup.IsFlagSet(36)) { return ""; }
            {
                var result = "";
                // This sets a process-wide static that stays in effect after the method returns.
                // It applies to RSACryptoServiceProvider key containers created anywhere in the
                // process.
                RSACryptoServiceProvider.UseMachineKeyStore = true;
                var mD5CryptoServiceProvider = new MD5CryptoServiceProvider();
                if (includeProcessor)
                {
                    // Encoding.Unicode hashes the UTF-16 little-endian bytes of the identifier.
                    // Changing the encoding or the byte indices 3 and 11 would change every
                    // fingerprint produced.
                    var array = mD5CryptoServiceProvider.ComputeHash(Encoding.Unicode.GetBytes(GetProcessorId2()));
                    result += array[3].ToString(ResourceStrings.StringLookup.GetString(4386));
                    result = result + array[11].ToString(ResourceStrings.StringLookup.GetString(4394)) + ResourceStrings.StringLookup.GetString(4402);
                }
                else
                {
                    // Without the processor, the string starts from a fixed string-table value,
                    // and the later fallback slots hash that value.
                    result = ResourceStrings.StringLookup.GetString(4408);
                }

                if (includeAdapter)
                {
                    var array2 = mD5CryptoServiceProvider.ComputeHash(Encoding.Unicode.GetBytes(GetNetworkAdapterId()));
                    result += array2[3].ToString(ResourceStrings.StringLookup.GetString(4422));
                    result = result + array2[11].ToString(ResourceStrings.StringLookup.GetString(4430)) + ResourceStrings.StringLookup.GetString(4438);
                }
                else
                {
                    // An unselected adapter slot hashes the current text, which is the processor
                    // slot or the fixed start, and uses bytes 15 and 7. So the characters here
                    // still depend on the earlier slot.
                    var array3 = mD5CryptoServiceProvider.ComputeHash(Encoding.Unicode.GetBytes(result));
                    result += array3[15].ToString(ResourceStrings.StringLookup.GetString(4444));
                    result = result + array3[7].ToString(ResourceStrings.StringLookup.GetString(4452)) + ResourceStrings.StringLookup.GetString(4460);
                }

                if (includeMachineId)
                {
                    var array4 = mD5CryptoServiceProvider.ComputeHash(Encoding.Unicode.GetBytes(BuildMachineId()));
                    result += array4[3].ToString(ResourceStrings.StringLookup.GetString(4466));
                    result = result + array4[11].ToString(ResourceStrings.StringLookup.GetString(4474)) + ResourceStrings.StringLookup.GetString(4482);
                }
                else
                {
                    // An unselected machine-ID slot uses bytes 2 and 14 of the digest of
                    // everything built so far.
                    var array5 = mD5CryptoServiceProvider.ComputeHash(Encoding.Unicode.GetBytes(result));
                    result += array5[2].ToString(ResourceStrings.StringLookup.GetString(4488));
                    result = result + array5[14].ToString(ResourceStrings.StringLookup.GetString(4496)) + ResourceStrings.StringLookup.GetString(4504);
                }

                if (includeDisk)
                {
                    // The fourth slot reads ReadSecondaryDiskPnpKey, not ReadDiskPnpKey, so its
                    // rejection tests differ from the ones used by V3.
                    var array6 = mD5CryptoServiceProvider.ComputeHash(Encoding.Unicode.GetBytes(ReadSecondaryDiskPnpKey()));
                    result += array6[3].ToString(ResourceStrings.StringLookup.GetString(4510));
                    result = result + array6[11].ToString(ResourceStrings.StringLookup.GetString(4518)) + ResourceStrings.StringLookup.GetString(4526);
                }
                else
                {
                    // An unselected disk slot uses bytes 1 and 9 of the digest of the current
                    // text. These positions match the closing step, but the input is shorter.
                    var array7 = mD5CryptoServiceProvider.ComputeHash(Encoding.Unicode.GetBytes(result));
                    result += array7[1].ToString(ResourceStrings.StringLookup.GetString(4532));
                    result = result + array7[9].ToString(ResourceStrings.StringLookup.GetString(4540)) + ResourceStrings.StringLookup.GetString(4548);
                }

                // The closing step hashes the complete string of all four slots and appends bytes
                // 1 and 9 with no suffix. Any change in an earlier slot therefore changes these
                // last characters as well.
                var array8 = mD5CryptoServiceProvider.ComputeHash(Encoding.Unicode.GetBytes(result));
                result += array8[1].ToString(ResourceStrings.StringLookup.GetString(4554));
                result += array8[9].ToString(ResourceStrings.StringLookup.GetString(4562));
                return result;
            }
        }

        /// <summary>
        /// Same layout and byte positions as BuildHashedFingerprintV1. The only difference is that
        /// the fourth slot hashes ReadMacAddress instead of ReadSecondaryDiskPnpKey, so the two
        /// never agree when includeMacAddress is set.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static string BuildHashedFingerprintV2(bool includeProcessor, bool includeAdapter, bool includeMachineId, bool includeMacAddress)
        {
            // Returns an empty string when flag 40 is set. The slot order and fallback rules
            // follow BuildHashedFingerprintV1, but every format string and suffix comes from its
            // own string-table entry.
            if (ResourceStrings.StringLookup.IsFlagSet(40)) { return ""; }
            {
                var text = "";
                RSACryptoServiceProvider.UseMachineKeyStore = true;
                var mD5CryptoServiceProvider = new MD5CryptoServiceProvider();
                if (includeProcessor)
                {
                    var array = mD5CryptoServiceProvider.ComputeHash(Encoding.Unicode.GetBytes(GetProcessorId2()));
                    text += array[3].ToString(ResourceStrings.StringLookup.GetString(4570));
                    text = text + array[11].ToString(ResourceStrings.StringLookup.GetString(4578)) + ResourceStrings.StringLookup.GetString(4586);
                }
                else
                {
                    // Without the processor, the text starts from a fixed string-table value, and
                    // the unselected slots that follow hash that value.
                    text = ResourceStrings.StringLookup.GetString(4592);
                }

                if (includeAdapter)
                {
                    var array2 = mD5CryptoServiceProvider.ComputeHash(Encoding.Unicode.GetBytes(GetNetworkAdapterId()));
                    text += array2[3].ToString(ResourceStrings.StringLookup.GetString(4606));
                    text = text + array2[11].ToString(ResourceStrings.StringLookup.GetString(4614)) + ResourceStrings.StringLookup.GetString(4622);
                }
                else
                {
                    // An unselected adapter slot hashes the current text and appends bytes 15 and
                    // 7.
                    var array3 = mD5CryptoServiceProvider.ComputeHash(Encoding.Unicode.GetBytes(text));
                    text += array3[15].ToString(ResourceStrings.StringLookup.GetString(4628));
                    text = text + array3[7].ToString(ResourceStrings.StringLookup.GetString(4636)) + ResourceStrings.StringLookup.GetString(4644);
                }

                if (includeMachineId)
                {
                    var array4 = mD5CryptoServiceProvider.ComputeHash(Encoding.Unicode.GetBytes(BuildMachineId()));
                    text += array4[3].ToString(ResourceStrings.StringLookup.GetString(4650));
                    text = text + array4[11].ToString(ResourceStrings.StringLookup.GetString(4658)) + ResourceStrings.StringLookup.GetString(4666);
                }
                else
                {
                    // An unselected machine-ID slot appends bytes 2 and 14 of the digest of the
                    // text built so far.
                    var array5 = mD5CryptoServiceProvider.ComputeHash(Encoding.Unicode.GetBytes(text));
                    text += array5[2].ToString(ResourceStrings.StringLookup.GetString(4672));
                    text = text + array5[14].ToString(ResourceStrings.StringLookup.GetString(4680)) + ResourceStrings.StringLookup.GetString(4688);
                }

                if (includeMacAddress)
                {
                    // ReadMacAddress runs its queries only on its first call and then returns the
                    // cached field, so repeated fingerprints hash the same value.
                    var array6 = mD5CryptoServiceProvider.ComputeHash(Encoding.Unicode.GetBytes(ReadMacAddress()));
                    text += array6[3].ToString(ResourceStrings.StringLookup.GetString(4694));
                    text = text + array6[11].ToString(ResourceStrings.StringLookup.GetString(4702)) + ResourceStrings.StringLookup.GetString(4710);
                }
                else
                {
                    // When the fourth identifier is left out, bytes 1 and 9 of the digest of the
                    // current text fill the slot.
                    var array7 = mD5CryptoServiceProvider.ComputeHash(Encoding.Unicode.GetBytes(text));
                    text += array7[1].ToString(ResourceStrings.StringLookup.GetString(4716));
                    text = text + array7[9].ToString(ResourceStrings.StringLookup.GetString(4724)) + ResourceStrings.StringLookup.GetString(4732);
                }

                // The closing digest covers all four slots and appends bytes 1 and 9, so the last
                // characters depend on the whole string.
                var array8 = mD5CryptoServiceProvider.ComputeHash(Encoding.Unicode.GetBytes(text));
                text += array8[1].ToString(ResourceStrings.StringLookup.GetString(4738));
                text += array8[9].ToString(ResourceStrings.StringLookup.GetString(4746));
                return text;
            }
        }
        #endregion
    }
}
