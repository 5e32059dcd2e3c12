/*
 * Repairs installed printer software packages by overwriting their helper DLLs with copies
 * embedded in the program's resources. Each original is backed up first, and the backups can be
 * copied back later. A caller checks which packages are present with IsInstalledSoftware and the
 * version helpers, then passes an array of types to UpdatePrinterSoftware or
 * RestorePrinterSoftware. Both stop the Windows print spooler, run one thread per type and start
 * the spooler again after every thread joins. For an update, the registry version is padded to
 * four parts and mapped to a version band, and the band selects which embedded byte arrays are
 * written through WriteDataToFile, which backs up first and rolls back on failure.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.ServiceProcess;
using System.Text;
using System.Threading;

using Microsoft.Win32;

using PrinterSoftwareRecoveryToolConsole.Properties;


namespace PrinterSoftwareRecoveryTool
{
    /// <summary>
    /// All members are static and the class has no fields. Every lookup table is a property that
    /// builds a fresh dictionary on each access, so the worker threads share only the result
    /// dictionary and the files on disk.
    /// </summary>
    public static class Util
    {
        /// <summary>
        /// One value per package family and version band. GetSoftwareTypeDetail picks it from the
        /// installed version, and it is the key into the embedded-resource tables. Unknown means no
        /// band matched, and CopyLibraryFileToInstallDirectory then writes nothing.
        /// </summary>
        private enum SoftwareTypeDetail
        {
            PSA_Legacy_V30,
            PSA_Legacy_V31_V32,
            PSA_Legacy_V33_V34,

            PSA_mPOP_V10,
            PSA_mPOP_V11,
            PSA_mPOP_V12,
            PSA_mPOP_V13,
            PSA_mPOP_V14_V15,

            PSA_Portable_V20,
            PSA_Portable_V21_V22,

            PSA_BSC10_V20_V21,

            PSA_BSC10BR_V20_V21,

            PSA_TSP043_V20_V21,


            Unknown,
        };



        #region Resources

        /// <summary>
        /// Holds one entry for each of the 13 bands other than Unknown. Every get evaluates all 13
        /// resource properties, not just the one that is later looked up.
        /// </summary>
        private static Dictionary<SoftwareTypeDetail, byte[]> StarIOPortDictionaryX64
        {
            get
            {
                return new Dictionary<SoftwareTypeDetail, byte[]>()
                {
                    {SoftwareTypeDetail.PSA_Legacy_V30, Resources.StarIOPort_Legacy_V30_x64},
                    {SoftwareTypeDetail.PSA_Legacy_V31_V32, Resources.StarIOPort_Legacy_V31_V32_x64},
                    {SoftwareTypeDetail.PSA_Legacy_V33_V34, Resources.StarIOPort_Legacy_V33_V34_x64},
                
                    {SoftwareTypeDetail.PSA_mPOP_V10, Resources.StarIOPort_mPOP_V10_x64},
                    {SoftwareTypeDetail.PSA_mPOP_V11, Resources.StarIOPort_mPOP_V11_x64},
                    {SoftwareTypeDetail.PSA_mPOP_V12, Resources.StarIOPort_mPOP_V12_x64},
                    {SoftwareTypeDetail.PSA_mPOP_V13, Resources.StarIOPort_mPOP_V13_x64},
                    {SoftwareTypeDetail.PSA_mPOP_V14_V15, Resources.StarIOPort_mPOP_V14_V15_x64},

                    {SoftwareTypeDetail.PSA_Portable_V20, Resources.StarIOPort_Portable_V20_x64},
                    {SoftwareTypeDetail.PSA_Portable_V21_V22, Resources.StarIOPort_Portable_V21_V22_x64},

                    {SoftwareTypeDetail.PSA_BSC10_V20_V21, Resources.StarIOPort_BSC10_V20_V21_x64},

                    {SoftwareTypeDetail.PSA_BSC10BR_V20_V21, Resources.StarIOPort_BSC10BR_V20_V21_x64},

                    {SoftwareTypeDetail.PSA_TSP043_V20_V21, Resources.StarIOPort_TSP043_V20_V21_x64},
                };
            }
        }


        /// <summary>
        /// Same bands as the 64-bit table. The 64-bit update path also reads this table to write
        /// the 32-bit copy into the Program Files (x86) tree.
        /// </summary>
        private static Dictionary<SoftwareTypeDetail, byte[]> StarIOPortDictionaryX86
        {
            get
            {
                return new Dictionary<SoftwareTypeDetail, byte[]>()
                {
                    {SoftwareTypeDetail.PSA_Legacy_V30, Resources.StarIOPort_Legacy_V30_x86},
                    {SoftwareTypeDetail.PSA_Legacy_V31_V32, Resources.StarIOPort_Legacy_V31_V32_x86},
                    {SoftwareTypeDetail.PSA_Legacy_V33_V34, Resources.StarIOPort_Legacy_V33_V34_x86},

                    {SoftwareTypeDetail.PSA_mPOP_V10, Resources.StarIOPort_mPOP_V10_x86},
                    {SoftwareTypeDetail.PSA_mPOP_V11, Resources.StarIOPort_mPOP_V11_x86},
                    {SoftwareTypeDetail.PSA_mPOP_V12, Resources.StarIOPort_mPOP_V12_x86},
                    {SoftwareTypeDetail.PSA_mPOP_V13, Resources.StarIOPort_mPOP_V13_x86},
                    {SoftwareTypeDetail.PSA_mPOP_V14_V15, Resources.StarIOPort_mPOP_V14_V15_x86},

                    {SoftwareTypeDetail.PSA_Portable_V20, Resources.StarIOPort_Portable_V20_x86},
                    {SoftwareTypeDetail.PSA_Portable_V21_V22, Resources.StarIOPort_Portable_V21_V22_x86},

                    {SoftwareTypeDetail.PSA_BSC10_V20_V21, Resources.StarIOPort_BSC10_V20_V21_x86},

                    {SoftwareTypeDetail.PSA_BSC10BR_V20_V21, Resources.StarIOPort_BSC10BR_V20_V21_x86},

                    {SoftwareTypeDetail.PSA_TSP043_V20_V21, Resources.StarIOPort_TSP043_V20_V21_x86},
                };
            }
        }


        /// <summary>
        /// Covers the same 13 bands, so every known band also gets a controller file written next
        /// to the StarIOPort-named file.
        /// </summary>
        private static Dictionary<SoftwareTypeDetail, byte[]> WindowsPrintingControllerDictionaryX64
        {
            get
            {
                return new Dictionary<SoftwareTypeDetail, byte[]>()
                {
                    {SoftwareTypeDetail.PSA_Legacy_V30, Resources.WindowsPrintingController_Legacy_V30_x64},
                    {SoftwareTypeDetail.PSA_Legacy_V31_V32, Resources.WindowsPrintingController_Legacy_V31_V32_x64},
                    {SoftwareTypeDetail.PSA_Legacy_V33_V34, Resources.WindowsPrintingController_Legacy_V33_V34_x64},
                
                    {SoftwareTypeDetail.PSA_mPOP_V10, Resources.WindowsPrintingController_mPOP_V10_x64},
                    {SoftwareTypeDetail.PSA_mPOP_V11, Resources.WindowsPrintingController_mPOP_V11_x64},
                    {SoftwareTypeDetail.PSA_mPOP_V12, Resources.WindowsPrintingController_mPOP_V12_x64},
                    {SoftwareTypeDetail.PSA_mPOP_V13, Resources.WindowsPrintingController_mPOP_V13_x64},
                    {SoftwareTypeDetail.PSA_mPOP_V14_V15, Resources.WindowsPrintingController_mPOP_V14_V15_x64},

                    {SoftwareTypeDetail.PSA_Portable_V20, Resources.WindowsPrintingController_Portable_V20_x64},
                    {SoftwareTypeDetail.PSA_Portable_V21_V22, Resources.WindowsPrintingController_Portable_V21_V22_x64},

                    {SoftwareTypeDetail.PSA_BSC10_V20_V21, Resources.WindowsPrintingController_BSC10_V20_V21_x64},
                    
                    {SoftwareTypeDetail.PSA_BSC10BR_V20_V21, Resources.WindowsPrintingController_BSC10BR_V20_V21_x64},

                    {SoftwareTypeDetail.PSA_TSP043_V20_V21, Resources.WindowsPrintingController_TSP043_V20_V21_x64},
                };
            }
        }


        /// <summary>
        /// 32-bit counterpart, used when the system is not 64-bit.
        /// </summary>
        private static Dictionary<SoftwareTypeDetail, byte[]> WindowsPrintingControllerDictionaryX86
        {
            get
            {
                return new Dictionary<SoftwareTypeDetail, byte[]>()
                {
                    {SoftwareTypeDetail.PSA_Legacy_V30, Resources.WindowsPrintingController_Legacy_V30_x86},
                    {SoftwareTypeDetail.PSA_Legacy_V31_V32, Resources.WindowsPrintingController_Legacy_V31_V32_x86},
                    {SoftwareTypeDetail.PSA_Legacy_V33_V34, Resources.WindowsPrintingController_Legacy_V33_V34_x86},

                    {SoftwareTypeDetail.PSA_mPOP_V10, Resources.WindowsPrintingController_mPOP_V10_x86},
                    {SoftwareTypeDetail.PSA_mPOP_V11, Resources.WindowsPrintingController_mPOP_V11_x86},
                    {SoftwareTypeDetail.PSA_mPOP_V12, Resources.WindowsPrintingController_mPOP_V12_x86},
                    {SoftwareTypeDetail.PSA_mPOP_V13, Resources.WindowsPrintingController_mPOP_V13_x86},
                    {SoftwareTypeDetail.PSA_mPOP_V14_V15, Resources.WindowsPrintingController_mPOP_V14_V15_x86},

                    {SoftwareTypeDetail.PSA_Portable_V20, Resources.WindowsPrintingController_Portable_V20_x86},
                    {SoftwareTypeDetail.PSA_Portable_V21_V22, Resources.WindowsPrintingController_Portable_V21_V22_x86},

                    {SoftwareTypeDetail.PSA_BSC10_V20_V21, Resources.WindowsPrintingController_BSC10_V20_V21_x86},
                    
                    {SoftwareTypeDetail.PSA_BSC10BR_V20_V21, Resources.WindowsPrintingController_BSC10BR_V20_V21_x86},

                    {SoftwareTypeDetail.PSA_TSP043_V20_V21, Resources.WindowsPrintingController_TSP043_V20_V21_x86},
                };
            }
        }


        /// <summary>
        /// Only the three legacy bands have an entry. For any other band GetLibraryData returns
        /// null, and no second controller file is written.
        /// </summary>
        private static Dictionary<SoftwareTypeDetail, byte[]> WindowsPrintingController2DictionaryX64
        {
            get
            {
                return new Dictionary<SoftwareTypeDetail, byte[]>()
                {
                    {SoftwareTypeDetail.PSA_Legacy_V30, Resources.WindowsPrintingController2_Legacy_V30_x64},
                    {SoftwareTypeDetail.PSA_Legacy_V31_V32, Resources.WindowsPrintingController2_Legacy_V31_V32_x64},
                    {SoftwareTypeDetail.PSA_Legacy_V33_V34, Resources.WindowsPrintingController2_Legacy_V33_V34_x64},
                };
            }
        }


        /// <summary>
        /// Same three legacy bands for 32-bit systems.
        /// </summary>
        private static Dictionary<SoftwareTypeDetail, byte[]> WindowsPrintingController2DictionaryX86
        {
            get
            {
                return new Dictionary<SoftwareTypeDetail, byte[]>()
                {
                    {SoftwareTypeDetail.PSA_Legacy_V30, Resources.WindowsPrintingController2_Legacy_V30_x86},
                    {SoftwareTypeDetail.PSA_Legacy_V31_V32, Resources.WindowsPrintingController2_Legacy_V31_V32_x86},
                    {SoftwareTypeDetail.PSA_Legacy_V33_V34, Resources.WindowsPrintingController2_Legacy_V33_V34_x86},
                };
            }
        }


        /// <summary>
        /// Legacy, mPOP and Portable use StarIOPort.dll, while BSC10, BSC10BR and TSP043 use
        /// IOPortConnection.dll. The bytes come from the StarIOPort tables in every case, so this
        /// name only decides where those bytes land.
        /// </summary>
        private static Dictionary<SoftwareType, string> StarIOPortFileNameDictionary
        {
            get
            {
                return new Dictionary<SoftwareType, string>()
                {
                    {SoftwareType.PSA_Legacy, @"StarIOPort.dll"},
                    {SoftwareType.PSA_mPOP, @"StarIOPort.dll"},
                    {SoftwareType.PSA_Portable, @"StarIOPort.dll"},
                    {SoftwareType.PSA_BSC10, @"IOPortConnection.dll"},
                    {SoftwareType.PSA_BSC10BR, @"IOPortConnection.dll"},
                    {SoftwareType.PSA_TSP043, @"IOPortConnection.dll"},
                };
            }
        }


        /// <summary>
        /// Every one of the six types maps to the same name. A type missing here would get null,
        /// and the controller write would be skipped.
        /// </summary>
        private static Dictionary<SoftwareType, string> WindowsPrintingControllerFileNameDictionary
        {
            get
            {
                return new Dictionary<SoftwareType, string>()
                {
                    {SoftwareType.PSA_Legacy, @"WindowsPrintingController.dll"},
                    {SoftwareType.PSA_mPOP, @"WindowsPrintingController.dll"},
                    {SoftwareType.PSA_Portable, @"WindowsPrintingController.dll"},
                    {SoftwareType.PSA_BSC10, @"WindowsPrintingController.dll"},
                    {SoftwareType.PSA_BSC10BR, @"WindowsPrintingController.dll"},
                    {SoftwareType.PSA_TSP043, @"WindowsPrintingController.dll"},
                };
            }
        }


        /// <summary>
        /// Only PSA_Legacy has an entry, which matches the second-controller resource tables that
        /// cover only the legacy bands.
        /// </summary>
        private static Dictionary<SoftwareType, string> WindowsPrintingController2FileNameDictionary
        {
            get
            {
                return new Dictionary<SoftwareType, string>()
                {
                    {SoftwareType.PSA_Legacy, @"WindowsPrintingController2.dll"},
                };
            }
        }

        /// <summary>
        /// The folder name under StarNorberia for each type. It is also reused as the backup
        /// subfolder, so renaming an entry orphans existing backups.
        /// </summary>
        private static Dictionary<SoftwareType, string> PrinterSoftwareDirectryName
        {
            // Besides naming the backup folder, AppendDirectoryName joins this name to both
            // Program Files roots to form the install folders. For example, PSA_mPOP gives a
            // folder ending in PrinterSoftwareformPOP.
            get
            {
                return new Dictionary<SoftwareType, string>()
                {
                    {SoftwareType.PSA_Legacy, @"PrinterSoftware"},
                    {SoftwareType.PSA_mPOP, @"PrinterSoftwareformPOP"},
                    {SoftwareType.PSA_Portable, @"PortablePrinterSoftware"},
                    {SoftwareType.PSA_BSC10, @"PrinterSoftwareForBSC10"},
                    {SoftwareType.PSA_BSC10BR, @"PrinterSoftwareForBSC10BR"},
                    {SoftwareType.PSA_TSP043, @"PrinterSoftwareForTSP043"},
                };
            }
        }

        /// <summary>
        /// Relative key that GetRegistryInstallerPath appends to the vendor registry root. BSC10
        /// and BSC10BR share one key, but GetPrinterSoftwareInstallVersion never reads it for those
        /// two; it takes their version from the uninstall entries instead.
        /// </summary>
        private static Dictionary<SoftwareType, string> RegistryInstallerPath
        {
            get
            {
                return new Dictionary<SoftwareType, string>()
                {
                    {SoftwareType.PSA_Legacy, @"PSAInstaller\Multi-model"},
                    {SoftwareType.PSA_mPOP, @"PSAInstaller\mPOP"},
                    {SoftwareType.PSA_Portable, @"PSAInstaller\Mobile"},
                    {SoftwareType.PSA_BSC10, @"PSAInstaller\Single-model"},
                    {SoftwareType.PSA_BSC10BR, @"PSAInstaller\Single-model"},
                    {SoftwareType.PSA_TSP043, @"PSAInstall_TSP043\Single-model"},
                };
            }
        }

        #endregion


        /// <summary>
        /// Only checks that the default install folder exists. That is the Program Files (x86)
        /// folder on a 64-bit system and the Program Files folder otherwise; neither the registry
        /// nor any file is examined.
        /// </summary>
        public static bool IsInstalledSoftware(SoftwareType softwareType)
        {
            var result = false;
            if (Directory.Exists(GetDefaultPrinterSoftwareInstallPath(softwareType)))
            {
                result = true;
            }
            return result;
        }

        public static Version GetPrinterSoftwareInstallVersion(SoftwareType softwareType)
        {
            // PSA_BSC10 and PSA_BSC10BR is not have InstallVersion value.
            // So must get the value from uninstall infomation.
            if (softwareType == SoftwareType.PSA_BSC10 || softwareType == SoftwareType.PSA_BSC10BR)
            {
                return GetPrinterUninstallVersion(softwareType);
            }

            // A null here means the type has no entry in RegistryInstallerPath.
            var path = GetRegistryInstallerPath(softwareType);
            if (path == null)
            {
                return null;
            }
            // Registry.GetValue returns null when the key is absent and the given default, also
            // null, when only the value is absent, so both cases return null. A value that is not
            // a string would make the cast throw.
            var sourceVerson = (string)Registry.GetValue(path, "InstallVersion", null);
            if (sourceVerson == null)
            {
                return null;
            }
            sourceVerson = ConvertVersonDigits(sourceVerson, 4);

            return new Version(sourceVerson);
        }

        /// <summary>
        /// Get Version of Uninstall Information
        /// </summary>
        private static Version GetPrinterUninstallVersion(SoftwareType softwareType)
        {
            // Only the two BSC10 types have a display name to search for; any other type returns
            // null at once.
            string displayName = null;
            switch (softwareType)
            {
                case SoftwareType.PSA_BSC10:
                    displayName = "Star Norberia Printer Software for BSC10";
                    break;
                case SoftwareType.PSA_BSC10BR:
                    displayName = "Star Norberia Printer Software for BSC10BR";
                    break;
                default:
                    return null;
            }
            // Uninstall entries are scanned in the order GetSubKeyNames returns them. The first
            // entry whose DisplayName equals the wanted name exactly, compared case-sensitively,
            // and that has a DisplayVersion decides the result.
            var baseKeytPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
            using (var baseKey = Registry.LocalMachine.OpenSubKey(baseKeytPath, false))
            {
                foreach (var keyName in baseKey.GetSubKeyNames())
                {
                    var key = baseKeytPath + @"\" + keyName;
                    using (var keyInformation = Registry.LocalMachine.OpenSubKey(key, false))
                    {
                        // Entries without a DisplayName are skipped. A matching entry without a
                        // DisplayVersion does not end the search, so a later duplicate entry can
                        // still supply the version.
                        var currentDisplayName = (string)keyInformation.GetValue("DisplayName");
                        if (currentDisplayName != null && currentDisplayName.Equals(displayName))
                        {
                            var sourceVerson = (string)keyInformation.GetValue("DisplayVersion");
                            if (sourceVerson != null)
                            {
                                sourceVerson = ConvertVersonDigits(sourceVerson, 4);
                                return new Version(sourceVerson);
                            }
                        }
                    }
                }
            }

            // Reached when no matching entry carried a version.
            return null;
        }

        private static string ConvertVersonDigits(string sourceVersion, int digits)
        {
            var strBuilder = new StringBuilder();

            var verArray = sourceVersion.Split('.');
            var i = 0;
            // Parts are copied as text and never checked for digits. An empty input splits into
            // one empty part, so "" becomes ".0.0.0", which Version rejects.
            foreach (var ver in verArray)
            {
                strBuilder.Append(ver);
                i++;
                // Breaking before the dot is appended keeps the output free of a trailing
                // separator when the input had at least that many parts.
                if (i == digits)
                {
                    break;
                }
                strBuilder.Append('.');
            }

            // If fewer parts were seen, the builder already ends in a dot. So count-1 "0." pieces
            // plus one "0" fill the gap without a doubled or trailing dot.
            if (i < digits)
            {
                var count = digits - i;
                for (var j = 0; j < count - 1; j++)
                {
                    strBuilder.Append("0.");
                }
                strBuilder.Append("0");
            }

            return strBuilder.ToString();
        }

        /// <summary>
        /// Builds the hive-prefixed full key path that Registry.GetValue expects, or null for a
        /// type missing from RegistryInstallerPath.
        /// </summary>
        private static string GetRegistryInstallerPath(SoftwareType softwareType)
        {
            if (!RegistryInstallerPath.ContainsKey(softwareType))
            {
                return null;
            }

            string systemPath;
            // On a 64-bit system the WOW6432Node branch is used, where 64-bit Windows keeps 32-bit
            // programs' HKLM\SOFTWARE entries. This pairs with the default install folder being
            // under Program Files (x86) there.
            if (IsX64())
            {
                systemPath = @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\StarNorberia";
            }
            else
            {
                systemPath = @"HKEY_LOCAL_MACHINE\SOFTWARE\StarNorberia";
            }

            return systemPath + @"\" + RegistryInstallerPath[softwareType];
        }



        /// <summary>
        /// Determines if the version number of the StarIOPort library of any Installed PrinterSoftware
        /// matches the version number of the StarIOPort library to be copied.
        /// </summary>
        public static bool IsAlreadyPrinterSoftwareUpdated(SoftwareType softwareType)
        {
            // The two versions come from different sources: the registry value the installer
            // wrote, and the ProductVersion resource of the StarIOPort-named file in the default
            // install folder.
            var installerVersion = GetPrinterSoftwareInstallVersion(softwareType);
            var starIOPortVersion = GetStarIOPortProductVersion(softwareType);

            // If either side is missing the result is false, so an absent package or file never
            // counts as updated.
            if (installerVersion == null || starIOPortVersion == null)
            {
                return false;
            }

            var result = false;

            if (installerVersion < starIOPortVersion)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Get Product Version of the StarIOPort library
        /// </summary>
        public static Version GetStarIOPortProductVersion(SoftwareType softwareType)
        {
            // Looks only in the default install folder, which on a 64-bit system is the x86 tree.
            // For a type with no file name entry, the path ends in a backslash, File.Exists is
            // false and the result is null.
            return GetLibraryProductVersion(GetDefaultPrinterSoftwareInstallPath(softwareType) + @"\" + GetStarIOPortFileName(softwareType));
        }

        private static Version GetLibraryProductVersion(string libraryPath)
        {
            if (!File.Exists(libraryPath))
            {
                return null;
            }

            return new Version(FileVersionInfo.GetVersionInfo(libraryPath).ProductVersion);
        }



        public static CompareVersionResult ComparePrinterSoftwareProductVersion(Version productVersion, SoftwareType softwareType)
        {
            var compareResult = CompareVersionResult.Unknown;

            if (productVersion == null)
            {
                return compareResult;
            }

            // Both tables are rebuilt on every call. A constant that Version cannot parse throws
            // here, before the type is even looked up.
            var lowerVersionLists = new Dictionary<SoftwareType, Version>()
            {
                {SoftwareType.PSA_Legacy, new Version(Constants.MinimumProductVersionPSA_Legacy)},
                {SoftwareType.PSA_mPOP, new Version(Constants.MinimumProductVersionPSA_mPOP)},
                {SoftwareType.PSA_Portable, new Version(Constants.MinimumProductVersionPSA_Portable)},
                {SoftwareType.PSA_BSC10, new Version(Constants.MinimumProductVersionPSA_BSC10)},
                {SoftwareType.PSA_BSC10BR, new Version(Constants.MinimumProductVersionPSA_BSC10BR)},
                {SoftwareType.PSA_TSP043, new Version(Constants.MinimumProductVersionPSA_TSP043)},
            };

            var upperVersionLists = new Dictionary<SoftwareType, Version>()
            {
                {SoftwareType.PSA_Legacy, new Version(Constants.MaximumProductVersionPSA_Legacy)},
                {SoftwareType.PSA_mPOP, new Version(Constants.MaximumProductVersionPSA_mPOP)},
                {SoftwareType.PSA_Portable, new Version(Constants.MaximumProductVersionPSA_Portable)},
                {SoftwareType.PSA_BSC10, new Version(Constants.MaximumProductVersionPSA_BSC10)},
                {SoftwareType.PSA_BSC10BR, new Version(Constants.MaximumProductVersionPSA_BSC10BR)},
                {SoftwareType.PSA_TSP043, new Version(Constants.MaximumProductVersionPSA_TSP043)},
            };

            if (lowerVersionLists.ContainsKey(softwareType) && upperVersionLists.ContainsKey(softwareType))
            {
                var lowerVersion = lowerVersionLists[softwareType];
                var upperVersion = upperVersionLists[softwareType];

                // The range to update.
                if (productVersion < lowerVersion)
                {
                    compareResult = CompareVersionResult.LowerRange;
                }
                else if (lowerVersion <= productVersion && productVersion <= upperVersion)
                {
                    // In current, Product version lower limit is same as Update version lower limit.
                    compareResult = CompareVersionResult.NeedUpdateRange;
                }
                else if (upperVersion < productVersion)
                {
                    compareResult = CompareVersionResult.UpperRange;
                }
            }

            return compareResult;
        }



        /// <summary>
        /// Returns one entry per type, true only when every file write for that type succeeded. An
        /// empty array returns an empty dictionary without touching the spooler; a null array
        /// throws at Length.
        /// </summary>
        public static Dictionary<SoftwareType, bool> UpdatePrinterSoftware(SoftwareType[] softwareTypes)
        {
            var resultDictionary = new Dictionary<SoftwareType, bool>();

            if (softwareTypes.Length == 0)
            {
                return resultDictionary;
            }

            // The spooler is stopped once for the whole batch and started again only after every
            // thread has joined, so no copy runs while it is up. An exception before StartSpooler
            // leaves it stopped.
            StopSpooler();

            var threadList = new List<Thread>();
            foreach (var softwareType in softwareTypes)
            {
                // The foreach variable is fresh on each iteration, so each closure copies its own
                // type. The types must be distinct, because each thread adds its type as a
                // dictionary key.
                var thread = new Thread(() =>
                {
                    // If the file copy is successful, the result is true.
                    var result = CopyLibraryFileToInstallDirectory(softwareType);
                    // The lock serialises the Add calls, since Dictionary does not support
                    // concurrent writers. The file copying itself runs outside the lock, in
                    // parallel.
                    lock (resultDictionary)
                    {
                        resultDictionary.Add(softwareType, result);
                    }
                });

                threadList.Add(thread);
            }

            // Every thread is created before any starts, and every thread starts before the first
            // Join. The types are therefore processed concurrently, and the method returns only
            // after all of them finish.
            foreach (var t in threadList)
            {
                t.Start();
            }
            foreach (var t in threadList)
            {
                t.Join();
            }

            // StartSpooler waits with no timeout, so this call blocks until the service reports
            // Running.
            StartSpooler();

            return resultDictionary;
        }



        /// <summary>
        /// Uses the same thread and spooler pattern as UpdatePrinterSoftware, but each thread
        /// copies the saved originals back from the backup folder instead of writing embedded data.
        /// </summary>
        public static Dictionary<SoftwareType, bool> RestorePrinterSoftware(SoftwareType[] softwareTypes)
        {
            var resultDictionary = new Dictionary<SoftwareType, bool>();

            if (softwareTypes.Length == 0)
            {
                return resultDictionary;
            }

            StopSpooler();

            var threadList = new List<Thread>();
            foreach (var softwareType in softwareTypes)
            {
                var thread = new Thread(() =>
                {
                    // If the file copy is successful, the result is true.
                    var result = CopyBackupLibraryFileToInstallDirectory(softwareType);
                    lock (resultDictionary)
                    {
                        resultDictionary.Add(softwareType, result);
                    }
                });

                threadList.Add(thread);
            }

            foreach (var t in threadList)
            {
                t.Start();
            }
            foreach (var t in threadList)
            {
                t.Join();
            }

            StartSpooler();

            return resultDictionary;
        }



        /// <summary>
        /// Restore the file from the backup directory to the 
        /// directory that exists file you want to restore.
        /// </summary>
        private static bool CopyBackupLibraryFileToInstallDirectory(SoftwareType softwareType)
        {
            // Only types with a folder name can have backups. The backup paths are relative, so
            // they resolve against the process's current directory, which must be the one used
            // when the backups were made.
            if (!PrinterSoftwareDirectryName.ContainsKey(softwareType))
            {
                return false;
            }

            var x86BackupPath = @"backup\" + PrinterSoftwareDirectryName[softwareType] + @"\x86";
            var x64BackupPath = @"backup\" + PrinterSoftwareDirectryName[softwareType] + @"\x64";

            // On a 64-bit system both backup folders must exist, since an update there writes into
            // both Program Files trees. If either is missing, the restore fails before anything is
            // copied.
            if (IsX64())
            {
                if (!Directory.Exists(x86BackupPath) || !Directory.Exists(x64BackupPath))
                {
                    return false;
                }

                var x86Source = new DirectoryInfo(x86BackupPath);
                // Only .dll files directly inside each backup folder are taken. Backups keep the
                // original file name, so each copy lands on the file it was taken from.
                var x86Files = x86Source.GetFiles("*.dll");
                var x64Source = new DirectoryInfo(x64BackupPath);
                var x64Files = x64Source.GetFiles("*.dll");

                // x86 backups go to Program Files (x86) and x64 backups to Program Files, the same
                // split GetBackupFilePath used when choosing the subfolder. If the x86 copy
                // succeeds and the x64 copy fails, the x86 files stay restored and false is
                // returned.
                var x86Path = GetPrinterSoftwareInstallPathForX86(softwareType);
                if (!CopyAllFiles(x86Files, x86Path))
                {
                    return false;
                }

                var x64Path = GetPrinterSoftwareInstallPath(softwareType);
                if (!CopyAllFiles(x64Files, x64Path))
                {
                    return false;
                }
            }
            else
            {
                if (!Directory.Exists(x86BackupPath))
                {
                    return false;
                }

                var x86Source = new DirectoryInfo(x86BackupPath);
                // On a 32-bit system the search also descends into subfolders. CopyAllFiles then
                // places every match directly in the install folder by file name.
                var x86Files = x86Source.GetFiles("*.dll", System.IO.SearchOption.AllDirectories);

                // On a 32-bit system the Program Files tree is both the native path and the
                // default install folder.
                var x86Path = GetPrinterSoftwareInstallPath(softwareType);
                if (!CopyAllFiles(x86Files, x86Path))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Copies each file by name into targetDir, overwriting any existing file. The first
        /// failure stops the loop and returns false, leaving earlier copies in place. An empty
        /// array returns true.
        /// </summary>
        private static bool CopyAllFiles(FileInfo[] files, string targetDir)
        {
            try
            {
                foreach (var file in files)
                {
                    var targetPath = targetDir + @"\" + file.Name;
                    File.Copy(file.FullName, targetPath, true);
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }



        /// <summary>
        /// Copy the ensuring library file from the application resources to the 
        /// directory that exists file you want to change.
        /// </summary>
        private static bool CopyLibraryFileToInstallDirectory(SoftwareType softwareType)
        {
            // Gets the version information of the PrinterSoftware from the registry.
            var productVersion = GetPrinterSoftwareInstallVersion(softwareType);
            // A missing registry version stops the update before any file or backup is touched.
            if (productVersion == null)
            {
                return false;
            }

            // get the version type of the PrinterSoftware.
            var softwareTypeDetail = GetSoftwareTypeDetail(softwareType, productVersion);
            if (softwareTypeDetail == SoftwareTypeDetail.Unknown)
            {
                return false;
            }

            // The program is running on X64 or not.
            var isX64 = IsX64();
            // Write this file to InstallDirectory

            var installPath = GetPrinterSoftwareInstallPath(softwareType);


            // Get StarIOPort dependent data
            var starIOPortData = GetStarIOPortData(softwareTypeDetail, isX64);
            var windowsPrintingControllerData = GetWindowsPrintingControllerData(softwareTypeDetail, isX64);
            // The second controller has both data and a file name only for PSA_Legacy in its three
            // bands. For every other type both are null, and its write below is skipped.
            var wpc2Data = GetWindowsPrintingController2Data(softwareTypeDetail, isX64);
            var starIOPortFileName = GetStarIOPortFileName(softwareType);
            var windowsPrintingControllerFileName = GetWindowsPrintingControllerFileName(softwareType);
            var wpc2FileName = GetWindowsPrintingController2FileName(softwareType);

            // Copy files to the install directory
            if (starIOPortData != null && starIOPortFileName != null)
            {
                // Here installPath is the Program Files tree, which holds the native files on a
                // 64-bit system. Writes run in a fixed order: the StarIOPort-named file, then the
                // controller, then the second controller. A failure returns at once; files already
                // written stay replaced, and only the failing file is rolled back by
                // WriteDataToFile.
                if (!WriteDataToFile(installPath + @"\" + starIOPortFileName, starIOPortData, softwareType))
                {
                    return false;
                }
            }

            if (windowsPrintingControllerData != null && windowsPrintingControllerFileName != null)
            {
                if (!WriteDataToFile(installPath + @"\" + windowsPrintingControllerFileName, windowsPrintingControllerData, softwareType))
                {
                    return false;
                }
            }

            if (wpc2Data != null && wpc2FileName != null)
            {
                if (!WriteDataToFile(installPath + @"\" + wpc2FileName, wpc2Data, softwareType))
                {
                    return false;
                }
            }

            // Copy file on X64
            if (isX64)
            {
                // On a 64-bit system the Program Files (x86) tree also gets the 32-bit
                // StarIOPort-named file. Only that one file is written there, not the controllers.
                var installPath4X86 = GetPrinterSoftwareInstallPathForX86(softwareType);

                var starIOPortData4X86 = GetStarIOPortData(softwareTypeDetail, false);
                // Because this path contains the Program Files (x86) root, its backup goes to the
                // x86 backup subfolder, separate from the x64 copy written above.
                if (!WriteDataToFile(installPath4X86 + @"\" + starIOPortFileName, starIOPortData4X86, softwareType))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Dispatches on the package family. A type without a case keeps Unknown.
        /// </summary>
        private static SoftwareTypeDetail GetSoftwareTypeDetail(SoftwareType softwareType, Version productVersion)
        {
            var softwareTypeDetail = SoftwareTypeDetail.Unknown;

            switch (softwareType)
            {
                case SoftwareType.PSA_Legacy:
                    softwareTypeDetail = GetSoftwareTypeDetailPSA_Legacy(productVersion);
                    break;

                case SoftwareType.PSA_mPOP:
                    softwareTypeDetail = GetSoftwareTypeDetailPSA_mPOP(productVersion);
                    break;

                case SoftwareType.PSA_Portable:
                    softwareTypeDetail = GetSoftwareTypeDetailPSA_Portable(productVersion);
                    break;

                case SoftwareType.PSA_BSC10:
                    softwareTypeDetail = GetSoftwareTypeDetailPSA_BSC10(productVersion);
                    break;
                case SoftwareType.PSA_BSC10BR:
                    softwareTypeDetail = GetSoftwareTypeDetailPSA_BSC10BR(productVersion);
                    break;
                case SoftwareType.PSA_TSP043:
                    softwareTypeDetail = GetSoftwareTypeDetailPSA_TSP043(productVersion);
                    break;
            }

            return softwareTypeDetail;
        }

        private static SoftwareTypeDetail GetSoftwareTypeDetailPSA_Legacy(Version productVersion)
        {
            var softwareTypeDetail = SoftwareTypeDetail.Unknown;

            var range30Lower = new Version("3.0.0.0");
            var range30Upper = new Version("3.1.0.0");
            var range31_32Upper = new Version("3.3.0.0");
            var range33_34Upper = new Version("3.4.0.0");

            if (range30Lower <= productVersion && productVersion < range30Upper)
            {
                // 3.0.x.x
                softwareTypeDetail = SoftwareTypeDetail.PSA_Legacy_V30;
            }
            else if (range30Upper <= productVersion && productVersion < range31_32Upper)
            {
                // 3.1.x.x - 3.2.x.x
                softwareTypeDetail = SoftwareTypeDetail.PSA_Legacy_V31_V32;
            }
            else if (range31_32Upper <= productVersion && productVersion <= range33_34Upper)
            {
                // 3.3.x.x - 3.4.x.x
                softwareTypeDetail = SoftwareTypeDetail.PSA_Legacy_V33_V34;
            }

            return softwareTypeDetail;
        }

        private static SoftwareTypeDetail GetSoftwareTypeDetailPSA_mPOP(Version productVersion)
        {
            var softwareTypeDetail = SoftwareTypeDetail.Unknown;

            var range10Lower = new Version("1.0.0.0");
            var range10Upper = new Version("1.1.0.0");
            var range11Upper = new Version("1.2.0.0");
            var range12Upper = new Version("1.3.0.0");
            var range13Upper = new Version("1.4.0.0");
            var range14_15Upper = new Version("1.5.0.0");

            if (range10Lower <= productVersion && productVersion < range10Upper)
            {
                // 1.0.x.x
                softwareTypeDetail = SoftwareTypeDetail.PSA_mPOP_V10;
            }
            else if (range10Upper <= productVersion && productVersion < range11Upper)
            {
                // 1.1.x.x
                softwareTypeDetail = SoftwareTypeDetail.PSA_mPOP_V11;
            }
            else if (range11Upper <= productVersion && productVersion < range12Upper)
            {
                // 1.2.x.x
                softwareTypeDetail = SoftwareTypeDetail.PSA_mPOP_V12;
            }
            else if (range12Upper <= productVersion && productVersion < range13Upper)
            {
                // 1.3.x.x
                softwareTypeDetail = SoftwareTypeDetail.PSA_mPOP_V13;
            }
            else if (range13Upper <= productVersion && productVersion <= range14_15Upper)
            {
                // 1.4.x.x - 1.5.x.x
                softwareTypeDetail = SoftwareTypeDetail.PSA_mPOP_V14_V15;
            }

            return softwareTypeDetail;
        }

        private static SoftwareTypeDetail GetSoftwareTypeDetailPSA_Portable(Version productVersion)
        {
            var softwareTypeDetail = SoftwareTypeDetail.Unknown;

            var range20Lower = new Version("2.0.0.0");
            var range20Upper = new Version("2.1.0.0");
            var range21_22Upper = new Version("2.2.0.0");

            if (range20Lower <= productVersion && productVersion < range20Upper)
            {
                // 2.0.x.x
                softwareTypeDetail = SoftwareTypeDetail.PSA_Portable_V20;
            }
            else if (range20Upper <= productVersion && productVersion <= range21_22Upper)
            {
                // 2.1.x.x - 2.2.x.x
                softwareTypeDetail = SoftwareTypeDetail.PSA_Portable_V21_V22;
            }
            return softwareTypeDetail;
        }

        private static SoftwareTypeDetail GetSoftwareTypeDetailPSA_BSC10(Version productVersion)
        {
            var softwareTypeDetail = SoftwareTypeDetail.Unknown;

            var range20Lower = new Version("2.0.0.0");
            var range21_22Upper = new Version("2.1.0.0");

            if (range20Lower <= productVersion && productVersion <= range21_22Upper)
            {
                // 2.0.x.x - 2.1.x.x
                softwareTypeDetail = SoftwareTypeDetail.PSA_BSC10_V20_V21;
            }
            return softwareTypeDetail;
        }

        private static SoftwareTypeDetail GetSoftwareTypeDetailPSA_BSC10BR(Version productVersion)
        {
            var softwareTypeDetail = SoftwareTypeDetail.Unknown;

            var range20Lower = new Version("2.0.0.0");
            var range21_22Upper = new Version("2.1.0.0");

            if (range20Lower <= productVersion && productVersion <= range21_22Upper)
            {
                // 2.0.x.x - 2.1.x.x
                softwareTypeDetail = SoftwareTypeDetail.PSA_BSC10BR_V20_V21;
            }
            return softwareTypeDetail;
        }

        private static SoftwareTypeDetail GetSoftwareTypeDetailPSA_TSP043(Version productVersion)
        {
            var softwareTypeDetail = SoftwareTypeDetail.Unknown;

            var range20Lower = new Version("2.0.0.0");
            var range21_22Upper = new Version("2.1.0.0");

            if (range20Lower <= productVersion && productVersion <= range21_22Upper)
            {
                // 2.0.x.x - 2.1.x.x
                softwareTypeDetail = SoftwareTypeDetail.PSA_TSP043_V20_V21;
            }
            return softwareTypeDetail;
        }



        /// <summary>
        /// Picks the 64-bit or 32-bit table by the flag alone, not by the system, which lets the
        /// 64-bit path also fetch the 32-bit file. Returns null when the band has no entry.
        /// </summary>
        private static byte[] GetStarIOPortData(SoftwareTypeDetail softwareTypeDetail, bool isX64)
        {
            Dictionary<SoftwareTypeDetail, byte[]> dataDictionary;
            if (isX64)
            {
                dataDictionary = StarIOPortDictionaryX64;
            }
            else
            {
                dataDictionary = StarIOPortDictionaryX86;
            }
            return GetLibraryData(dataDictionary, softwareTypeDetail);
        }

        /// <summary>
        /// Same selection as GetStarIOPortData, over the controller tables.
        /// </summary>
        private static byte[] GetWindowsPrintingControllerData(SoftwareTypeDetail softwareTypeDetail, bool isX64)
        {
            Dictionary<SoftwareTypeDetail, byte[]> dataDictionary;
            if (isX64)
            {
                dataDictionary = WindowsPrintingControllerDictionaryX64;
            }
            else
            {
                dataDictionary = WindowsPrintingControllerDictionaryX86;
            }
            return GetLibraryData(dataDictionary, softwareTypeDetail);
        }

        /// <summary>
        /// Returns null for every band outside the legacy family.
        /// </summary>
        private static byte[] GetWindowsPrintingController2Data(SoftwareTypeDetail softwareTypeDetail, bool isX64)
        {
            Dictionary<SoftwareTypeDetail, byte[]> dataDictionary;
            if (isX64)
            {
                dataDictionary = WindowsPrintingController2DictionaryX64;
            }
            else
            {
                dataDictionary = WindowsPrintingController2DictionaryX86;
            }
            return GetLibraryData(dataDictionary, softwareTypeDetail);
        }

        /// <summary>
        /// A missing key gives null rather than an exception, and the callers treat null as nothing
        /// to write.
        /// </summary>
        private static byte[] GetLibraryData(Dictionary<SoftwareTypeDetail, byte[]> dataDictionary, SoftwareTypeDetail softwareTypeDetail)
        {
            byte[] data = null;
            if (dataDictionary.ContainsKey(softwareTypeDetail))
            {
                data = dataDictionary[softwareTypeDetail];
            }

            return data;
        }

        private static string GetStarIOPortFileName(SoftwareType softwareType)
        {
            return GetFileName(StarIOPortFileNameDictionary, softwareType);
        }

        private static string GetWindowsPrintingControllerFileName(SoftwareType softwareType)
        {
            return GetFileName(WindowsPrintingControllerFileNameDictionary, softwareType);
        }

        private static string GetWindowsPrintingController2FileName(SoftwareType softwareType)
        {
            return GetFileName(WindowsPrintingController2FileNameDictionary, softwareType);
        }

        /// <summary>
        /// Follows the same null-for-missing rule as GetLibraryData, here for file names.
        /// </summary>
        private static string GetFileName(Dictionary<SoftwareType, string> fileNameDictionary, SoftwareType softwareType)
        {
            string fileName = null;
            if (fileNameDictionary.ContainsKey(softwareType))
            {
                fileName = fileNameDictionary[softwareType];
            }

            return fileName;
        }

        /// <summary>
        /// The existing file is backed up before it is overwritten. If no backup can be made, the
        /// target is left untouched and false is returned.
        /// </summary>
        private static bool WriteDataToFile(string filePath, byte[] data, SoftwareType softwareType)
        {
            // To have a backup, defined backup directory.
            if (!CreateBackup(filePath, softwareType))
            {
                return false;
            }

            var success = false;
            try
            {
                // FileMode.Create truncates an existing file, so a failed write can leave a
                // partial file; the rollback below replaces it.
                using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
                {
                    stream.Write(data, 0, data.Length);
                }

                // Does the file exist?
                if (File.Exists(filePath))
                {
                    success = true;
                }
            }
            catch (Exception)
            {
            }

            // Roll back on Exception
            if (!success)
            {
                // The rollback copies the backup over the target and swallows its own errors, so
                // the method still just returns false. Because CreateBackup keeps an older backup,
                // this restores the first saved original, not necessarily the file as it was just
                // before this write.
                var backupFilePath = GetBackupFilePath(filePath, softwareType);
                try
                {
                    File.Copy(backupFilePath, filePath, true);
                }
                catch (Exception)
                {
                }
            }

            return success;
        }

        /// <summary>
        /// Makes at most one backup per file, and an existing backup is never replaced, so repeated
        /// updates keep the file as it was before the first update. When the source file does not
        /// exist the copy fails and false is returned, which blocks writing a file that was not
        /// already installed.
        /// </summary>
        private static bool CreateBackup(string sourceFilePath, SoftwareType softwareType)
        {
            // Get Backup File Path.
            var backupFilePath = GetBackupFilePath(sourceFilePath, softwareType);
            if (backupFilePath == null)
            {
                return false;
            }

            // Get Backup Directory
            var backupDirectory = Path.GetDirectoryName(backupFilePath);
            if (backupDirectory == null)
            {
                return false;
            }

            // If there is no backup directory, the backup creation is continuing.
            if (!Directory.Exists(backupDirectory))
            {
                try
                {
                    // CreateDirectory creates the whole relative chain at once, for example
                    // backup\PrinterSoftware\x64.
                    Directory.CreateDirectory(backupDirectory);
                }
                catch (Exception)
                {
                    return false;
                }
            }

            // If there is a backup, do nothing.
            if (File.Exists(backupFilePath))
            {
                return true;
            }

            // There is no backup. (Backup create)
            try
            {
                File.Copy(sourceFilePath, backupFilePath, false);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        private static string GetBackupFilePath(string sourceFilePath, SoftwareType softwareType)
        {
            var directoryName = Path.GetDirectoryName(sourceFilePath);
            var fileName = Path.GetFileName(sourceFilePath);
            // GetDirectoryName returns null for a root path, so such a path gets no backup path.
            if (directoryName == null || fileName == null)
            {
                return null;
            }

            if (!PrinterSoftwareDirectryName.ContainsKey(softwareType))
            {
                return null;
            }

            string subDirName;
            if (!IsX64())
            {
                subDirName = "x86";
            }
            else
            {
                // A case-sensitive substring match on the literal x86 root. It matches paths built
                // the way GetPrinterSoftwareInstallPathForX86 builds them.
                if (sourceFilePath.Contains(@"C:\Program Files (x86)\StarNorberia"))
                {
                    subDirName = "x86";
                }
                else
                {
                    subDirName = "x64";
                }
            }

            return @"backup\" + PrinterSoftwareDirectryName[softwareType] + @"\" + subDirName + @"\" + fileName;
        }



        /// <summary>
        /// Starts the spooler unless it is already running or starting, then waits with no timeout
        /// for Running. A start that never completes blocks the caller.
        /// </summary>
        private static void StartSpooler()
        {
            var sc = new ServiceController("Spooler");
            if (!sc.Status.Equals(ServiceControllerStatus.Running))
            {
                if (!sc.Status.Equals(ServiceControllerStatus.StartPending))
                {
                    sc.Start();
                }
            }
            sc.WaitForStatus(ServiceControllerStatus.Running);
        }

        /// <summary>
        /// Mirrors StartSpooler: a service that is already stopped or stopping is not told to stop
        /// again, and the wait for Stopped has no timeout.
        /// </summary>
        private static void StopSpooler()
        {
            var sc = new ServiceController("Spooler");
            if (!sc.Status.Equals(ServiceControllerStatus.Stopped))
            {
                if (!sc.Status.Equals(ServiceControllerStatus.StopPending))
                {
                    sc.Stop();
                }
            }
            sc.WaitForStatus(ServiceControllerStatus.Stopped);
        }



        /// <summary>
        /// On a 64-bit system the Program Files (x86) folder is the default, which matches the
        /// 32-bit registry branch GetRegistryInstallerPath reads there. On a 32-bit system it is
        /// the Program Files folder.
        /// </summary>
        private static string GetDefaultPrinterSoftwareInstallPath(SoftwareType softwareType)
        {
            var installPath = GetPrinterSoftwareInstallPath(softwareType);
            if (IsX64())
            {
                installPath = GetPrinterSoftwareInstallPathForX86(softwareType);
            }

            return installPath;
        }

        private static string GetPrinterSoftwareInstallPath(SoftwareType softwareType)
        {
            // The drive and folder are fixed; the system's actual Program Files location is not
            // queried.
            var path = @"C:\Program Files\StarNorberia";
            AppendDirectoryName(ref path, softwareType);

            return path;
        }

        private static string GetPrinterSoftwareInstallPathForX86(SoftwareType softwareType)
        {
            // The same fixed root with the (x86) suffix, which GetBackupFilePath matches
            // literally.
            var path = @"C:\Program Files (x86)\StarNorberia";
            AppendDirectoryName(ref path, softwareType);

            return path;
        }

        /// <summary>
        /// An unknown type leaves the path at the StarNorberia root. IsInstalledSoftware would then
        /// test that root folder.
        /// </summary>
        private static void AppendDirectoryName(ref string installPath, SoftwareType softwareType)
        {
            if (PrinterSoftwareDirectryName.ContainsKey(softwareType))
            {
                var directoryName = PrinterSoftwareDirectryName[softwareType];
                installPath = installPath + @"\" + directoryName;
            }
        }



        /// <summary>
        /// Check if own environment are X64
        /// http://support.microsoft.com/kb/888969/ja
        /// </summary>
        private static bool IsX64()
        {
            // Reads the AddressWidth of the WMI processor object for CPU0 on every call, so each
            // path and registry lookup in this class runs a WMI query. A width of 64 counts as
            // 64-bit; any other value counts as 32-bit.
            var result = false;

            var cpuAddressObject = new ManagementObject("Win32_Processor.DeviceID='CPU0'");
            // The property is unboxed as ushort, which matches the uint16 type WMI uses for
            // AddressWidth.
            if ((ushort)cpuAddressObject["AddressWidth"] == 64)
            {
                // x64
                result = true;
            }
            cpuAddressObject.Dispose();

            return result;
        }



        /// <summary>
        /// Chooses between two support pages by the UI culture name. Only the exact name "ja-JP"
        /// gets the first page, so "ja" or any other culture gets the second.
        /// </summary>
        public static string GetStarGrobalSupportSiteUrl()
        {
            string url;
            if (System.Globalization.CultureInfo.CurrentUICulture.Name.Equals("ja-JP"))
            {
                url = @"http://support-jp.example/Default.aspx";
            }
            else
            {
                url = @"http://www.support.example/support/";
            }

            return url;
        }

        /// <summary>
        /// Returns a display name per type. PSA_Legacy and any type without its own case get the
        /// generic name.
        /// </summary>
        public static string GetSoftwareName(SoftwareType softwareType)
        {
            string softwareName = null;
            switch (softwareType)
            {
                case SoftwareType.PSA_mPOP:
                    softwareName = @"StarPRNT intelligence for mPOP";
                    break;
                case SoftwareType.PSA_Portable:
                    softwareName = @"StarPRNT intelligence for Portable";
                    break;
                case SoftwareType.PSA_BSC10:
                    softwareName = @"StarPRNT intelligence for BSC10";
                    break;
                case SoftwareType.PSA_BSC10BR:
                    softwareName = @"StarPRNT intelligence for BSC10BR";
                    break;
                case SoftwareType.PSA_TSP043:
                    softwareName = @"StarPRNT intelligence for TSP043";
                    break;
                default:
                    softwareName = @"StarPRNT intelligence";
                    break;
            }

            return softwareName;
        }
    }
}
