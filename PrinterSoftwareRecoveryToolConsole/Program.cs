/*
 * Checks and then updates or restores installed printer software packages from the command line,
 * and reports the outcome as a process exit code. Main normalizes and validates the arguments,
 * collects the software types and the /Q and /R flags, and hands off to the update path or the
 * restore path. Each path sorts every selected type on its own worker thread into shared lists
 * guarded by one lock, and waits for all of those threads. It then passes the qualifying types to
 * Util, shows a result dialog unless silent, and folds the collected outcomes into one error
 * level.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Threading;

namespace PrinterSoftwareRecoveryTool
{
	class Program
	{
		/// <summary>
		/// Returns one of the ErrorLevel constants. The usage text is printed only when validation
		/// fails, and every argument is matched only after ConvertArgs has normalized it.
		/// </summary>
		static int Main(string[] args)
		{
			// Normalizing first turns both "-legacy" and "/Legacy" into "/LEGACY", so every later
			// comparison can use exact, case-sensitive Equals.
			args = ConvertArgs(args);

			if (!IsValidArguments(args))
			{
				Console.Write(
				"usage :\n" +
				"PrinterSoftwareRecoveryToolConsole <option>\n" +
				"\n" +
				"option :\n" +
				"  /LEGACY     Update \"StarPRNT intelligence\".\n" +
				"  /MPOP       Update \"StarPRNT intelligence for mPOP\".\n" +
				"  /PORTABLE   Update \"StarPRNT intelligence for Portable\".\n" +
				"  /BSC10      Update \"StarPRNT intelligence for BSC10\".\n" +
				"  /BSC10BR    Update \"StarPRNT intelligence for BSC10BR\".\n" +
				"  /TSP043     Update \"StarPRNT intelligence for TSP043\".\n" +
				"  /Q          Do not show updating software result.\n" +
				"  /R          Restore software to the original version.\n" +
				"\n" +
				"ERRORLEVEL :\n" +
				"  " + ErrorLevel.ErrorLevelSuccess + "           Updating(or Restoring) software is succeeded.\n" +
				"  " + ErrorLevel.ErrorLevelInvalidArguments + "           Invalid argument is specified.\n" +
				"  " + ErrorLevel.ErrorLevelSoftwareIsNotInstalled + "           Driver package is not installed.\n" +
				"  " + ErrorLevel.ErrorLevelRecoveryIsNotNeeded + "           Updating(or Restoring) software is not needed. (Software is already updated or restored.)\n" +
				"  " + ErrorLevel.ErrorLevelSoftwareIsTooOld + "           Installed driver package is too old.\n" +
				"  " + ErrorLevel.ErrorLevelRecoveryFailure + "           Updating(or Restoring) software is failed.\n" +
				"  " + ErrorLevel.ErrorLevelUnknownError + "           Occuring unknown error.\n"
				);
				return ErrorLevel.ErrorLevelInvalidArguments;
			}

			// Without /R the update path runs; /Q only suppresses the result dialog, and the
			// console progress line is still written.
			SoftwareType[] specifiedSoftwareTypes = GetSpecifiedSoftwareType(args);
			bool isSilent = IsContainsOption(args, Constants.ConsoleOptionSilent);
			bool isRestore = IsContainsOption(args, Constants.ConsoleOptionRestore);

			int errorLevel = ErrorLevel.ErrorLevelUnknownError;
			if (!isRestore)
			{
				Console.Write("Updating printer software...\n");
				errorLevel = UpdatePrinterSoftware(specifiedSoftwareTypes, isSilent);
			}
			else
			{
				Console.Write("Restoring printer software...\n");
				errorLevel = RestorePrinterSoftware(specifiedSoftwareTypes, isSilent);
			}

			return errorLevel;
		}

		/// <summary>
		/// 第1引数にコマンドラインから渡されるパラメーターが渡される
		/// 引数情報を、小文字の'-'→大文字の'/'に変換し、大文字に揃えた配列
		/// に変換して返す
		/// </summary>
		private static string[] ConvertArgs(string[] args)
		{
			// Every '-' in an argument is replaced, not just a leading one, so "-bsc-10" becomes
			// "/BSC/10" and then fails validation.
			List<string> convertArgsList = new List<string>();

			// 引数は全て大文字に変換
			foreach (string value in args)
			{
				// 引数内の"-"を"/"に置換
				string convValue = value.Replace("-", "/");
				// 大文字に変換
				convValue = convValue.ToUpper();
				convertArgsList.Add(convValue);
			}

			return convertArgsList.ToArray();
		}

		/// <summary>
		/// 引数情報の存在をチェックし、正しいオプションが指定されているかどうかチェックする
		/// </summary>
		private static bool IsValidArguments(string[] args)
		{
			// An empty list is rejected, so running with no options prints the usage text and
			// exits with 1.
			if (args.Length == 0)
			{
				return false;
			}
			// A single unknown token rejects the whole list; a list holding only /Q or /R passes
			// and leaves no software type selected.
			foreach (string str in args)
			{
				if (str.Equals(Constants.ConsoleOptionPSA_Legacy) ||
					 str.Equals(Constants.ConsoleOptionPSA_mPOP) ||
				     str.Equals(Constants.ConsoleOptionPSA_Portable) ||
				     str.Equals(Constants.ConsoleOptionPSA_BSC10) ||
				     str.Equals(Constants.ConsoleOptionPSA_BSC10BR) ||
				     str.Equals(Constants.ConsoleOptionPSA_TSP043) ||
				     str.Equals(Constants.ConsoleOptionSilent) ||
				     str.Equals(Constants.ConsoleOptionRestore))
				{
					continue;
				}
				else
				{
					// 指定できないオプションが存在した場合
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// 引数情報にオプションが含まれているかどうかチェックする
		/// </summary>
		private static bool IsContainsOption(string[] args, string option)
		{
			// Matches exactly against the already normalized arguments, so callers must pass the
			// option in its uppercase '/' form.
			foreach (string str in args)
			{
				if (str.Equals(option))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// オプションに指定された SoftwareType の列挙型を返す
		/// (処理対象の指定)
		/// </summary>
		private static SoftwareType[] GetSpecifiedSoftwareType(string[] options)
		{
			// Non-type options such as /Q and /R fall through every branch and are ignored here.
			// The output keeps the order in which types first appear: "/MPOP /Q /LEGACY /MPOP"
			// gives [PSA_mPOP, PSA_Legacy].
			List<SoftwareType> softwareTypeList = new List<SoftwareType>();

			foreach (string str in options)
			{
				if (str.Equals(Constants.ConsoleOptionPSA_Legacy))
				{
					AppendSoftwareTypeWithCheckDuplication(ref softwareTypeList, SoftwareType.PSA_Legacy);
				}
				else if (str.Equals(Constants.ConsoleOptionPSA_mPOP))
				{
					AppendSoftwareTypeWithCheckDuplication(ref softwareTypeList, SoftwareType.PSA_mPOP);
				}
				else if (str.Equals(Constants.ConsoleOptionPSA_Portable))
				{
					AppendSoftwareTypeWithCheckDuplication(ref softwareTypeList, SoftwareType.PSA_Portable);
				}
				else if (str.Equals(Constants.ConsoleOptionPSA_BSC10))
				{
					AppendSoftwareTypeWithCheckDuplication(ref softwareTypeList, SoftwareType.PSA_BSC10);
				}
				else if (str.Equals(Constants.ConsoleOptionPSA_BSC10BR))
				{
					AppendSoftwareTypeWithCheckDuplication(ref softwareTypeList, SoftwareType.PSA_BSC10BR);
				}
				else if (str.Equals(Constants.ConsoleOptionPSA_TSP043))
				{
					AppendSoftwareTypeWithCheckDuplication(ref softwareTypeList, SoftwareType.PSA_TSP043);
				}
			}

			return softwareTypeList.ToArray();
		}

		/// <summary>
		/// 既に存在するかどうかチェックしてから SoftwareType のリストを追加する
		/// </summary>
		private static void AppendSoftwareTypeWithCheckDuplication(ref List<SoftwareType> softwareTypeList, SoftwareType softwareType)
		{
			// Dropping repeats matters downstream: each type gets one worker thread, and the
			// update path adds types as keys with Dictionary.Add, which throws on a duplicate key.
			if (!(softwareTypeList.Contains(softwareType)))
			{
				softwareTypeList.Add(softwareType);
			}
		}

		/// <summary>
		/// プリンターソフトウェアアップデート(更新)
		/// </summary>
		private static int UpdatePrinterSoftware(SoftwareType[] specifiedSoftwareTypes, bool isSilent)
		{
			// Three result buckets filled by the worker threads; each type lands in exactly one of
			// them, and every write goes through resultLock.
			List<SoftwareType> updateSoftwareList = new List<SoftwareType>();
			Dictionary<SoftwareType, CompareVersionResult> notUpdateSoftwareDictionary = new Dictionary<SoftwareType, CompareVersionResult>();
			List<SoftwareType> notInstalledSoftwareList = new List<SoftwareType>();
			object resultLock = new object();

			List<Thread> threadList = new List<Thread>();
			foreach (var type in specifiedSoftwareTypes)
			{
				// For one type the thread records one of three outcomes: not installed, already
				// updated (stored as UpperRange), or a version comparison. A NeedUpdateRange
				// result queues the type for update, and any other result is stored as it is.
				Thread th = new Thread(() =>
				{
					// ソフトウインストール確認
					if (Util.IsInstalledSoftware(type))
					{
						// 既にアップデート済みかどうか判定
						if (Util.IsAlreadyPrinterSoftwareUpdated(type))
						{
							lock (resultLock) { notUpdateSoftwareDictionary.Add(type, CompareVersionResult.UpperRange); }
							return;
						}

						CompareVersionResult result = Util.ComparePrinterSoftwareProductVersion(Util.GetPrinterSoftwareInstallVersion(type), type);
						if (result == CompareVersionResult.NeedUpdateRange)
						{
							lock (resultLock) { updateSoftwareList.Add(type); }
						}
						else
						{
							lock (resultLock) { notUpdateSoftwareDictionary.Add(type, result); }
						}
					}
					else
					{
						lock (resultLock) { notInstalledSoftwareList.Add(type); }
					}
				});

				threadList.Add(th);
			}

			// All threads are created before any starts, and every one is joined before the lists
			// are read, so Util sees complete results. The order of entries inside a list follows
			// thread completion and can vary between runs.
			foreach (var th in threadList)
			{
				th.Start();
			}

			foreach (var th in threadList)
			{
				th.Join();
			}

			// ソフトウェアアップデート
			var uadatePrinterSoftwareResult = Util.UpdatePrinterSoftware(updateSoftwareList.ToArray());

			if (!isSilent)
			{
				ShowUpdateResult(uadatePrinterSoftwareResult, notUpdateSoftwareDictionary, notInstalledSoftwareList.ToArray());
			}

			int errorLevel = ErrorLevel.ErrorLevelUnknownError;
			// The checks run in priority order, so the most serious outcome wins: failure or
			// Unknown gives 5, then LowerRange 4, UpperRange 3, not installed 2, otherwise 0. With
			// /LEGACY /MPOP, Legacy updated successfully and mPOP not installed gives 2; if Legacy
			// was already updated instead, 3 wins over 2.
			if (uadatePrinterSoftwareResult.ContainsValue(false) ||
				notUpdateSoftwareDictionary.ContainsValue(CompareVersionResult.Unknown))
			{
				errorLevel = ErrorLevel.ErrorLevelRecoveryFailure;
			}
			else if (notUpdateSoftwareDictionary.ContainsValue(CompareVersionResult.LowerRange))
			{
				errorLevel = ErrorLevel.ErrorLevelSoftwareIsTooOld;
			}
			else if (notUpdateSoftwareDictionary.ContainsValue(CompareVersionResult.UpperRange))
			{
				errorLevel = ErrorLevel.ErrorLevelRecoveryIsNotNeeded;
			}
			else if (notInstalledSoftwareList.Count != 0)
			{
				errorLevel = ErrorLevel.ErrorLevelSoftwareIsNotInstalled;
			}
			else
			{
				errorLevel = ErrorLevel.ErrorLevelSuccess;
			}

			return errorLevel;
		}

		/// <summary>
		/// プリンターソフトウェア復旧(リストア)
		/// </summary>
		private static int RestorePrinterSoftware(SoftwareType[] specifiedSoftwareTypes, bool isSilent)
		{
			// Restore mirrors update with three buckets, but it compares no versions and only
			// checks whether the update has been applied.
			List<SoftwareType> restoreSoftwareList = new List<SoftwareType>();
			List<SoftwareType> notRestoreSoftwareList = new List<SoftwareType>();
			List<SoftwareType> notInstalledSoftwareList = new List<SoftwareType>();
			object resultLock = new object();

			List<Thread> threadList = new List<Thread>();
			foreach (var type in specifiedSoftwareTypes)
			{
				// A type whose update is applied goes to the restore list, an installed type
				// without the update goes to the not-needed list, and an uninstalled type goes to
				// the third list.
				Thread th = new Thread(() =>
				{
					// ソフトウェアインストール確認
					if (Util.IsInstalledSoftware(type))
					{
						// 既にアップデート済みかどうか判定
						if (Util.IsAlreadyPrinterSoftwareUpdated(type))
						{
							lock (resultLock) { restoreSoftwareList.Add(type); }
						}
						else
						{
							lock (resultLock) { notRestoreSoftwareList.Add(type); }
						}
					}
					else
					{
						lock (resultLock) { notInstalledSoftwareList.Add(type); }
					}
				});
				threadList.Add(th);
			}

			foreach (var th in threadList)
			{
				th.Start();
			}

			foreach (var th in threadList)
			{
				th.Join();
			}

			// ソフトウェア復旧(リストア)
			Dictionary<SoftwareType, bool> restorePrinterSoftwareResult = Util.RestorePrinterSoftware(restoreSoftwareList.ToArray());

			if (!isSilent)
			{
				ShowRestoreResult(restorePrinterSoftwareResult, notRestoreSoftwareList.ToArray(), notInstalledSoftwareList.ToArray());
			}

			int errorLevel = ErrorLevel.ErrorLevelUnknownError;
			// Priority is failure 5, then already restored 3, then not installed 2, otherwise 0.
			// One type restored and another already restored gives 3.
			if (restorePrinterSoftwareResult.ContainsValue(false))
			{
				errorLevel = ErrorLevel.ErrorLevelRecoveryFailure;
			}
			else if (notRestoreSoftwareList.Count != 0)
			{
				errorLevel = ErrorLevel.ErrorLevelRecoveryIsNotNeeded;
			}
			else if (notInstalledSoftwareList.Count != 0)
			{
				errorLevel = ErrorLevel.ErrorLevelSoftwareIsNotInstalled;
			}
			else
			{
				errorLevel = ErrorLevel.ErrorLevelSuccess;
			}

			return errorLevel;
		}

		/// <summary>
		/// 更新結果を表示
		/// </summary>
		private static void ShowUpdateResult(Dictionary<SoftwareType, bool> resultDictionary, Dictionary<SoftwareType, CompareVersionResult> notUpdateSoftwareDictionary, SoftwareType[] notInstalledSoftwares)
		{
			// The message is built in three sections, Util results, skipped types and uninstalled
			// types, and shown together in one dialog.
			string message = "";

			// Update result
			foreach (var result in resultDictionary)
			{
				SoftwareType type = result.Key;
				if (result.Value)
				{
					message += Util.GetSoftwareName(type) + " : Success.\n";
				}
				else
				{
					message += Util.GetSoftwareName(type) + " : Updating software is failed. Please try again.\n";
				}
			}

			// Not update software
			foreach (var result in notUpdateSoftwareDictionary)
			{
				SoftwareType type = result.Key;
				// NeedUpdateRange never appears in this dictionary, because such types go to Util
				// instead, so the default branch adds nothing.
				switch (result.Value)
				{
					case CompareVersionResult.Unknown:
						message += Util.GetSoftwareName(type) + " : Unknown error.\n";
						break;
					case CompareVersionResult.LowerRange:
						message += Util.GetSoftwareName(type) + " : Software is too old. Please update software by installer.\n(" + Util.GetStarGrobalSupportSiteUrl() + ")\n";
						break;
					case CompareVersionResult.UpperRange:
						message += Util.GetSoftwareName(type) + " : Updating software is not needed.\n";
						break;
					default:
						break;
				}
			}

			// Not installed software
			foreach (var type in notInstalledSoftwares)
			{
				message += Util.GetSoftwareName(type) + " : Driver package is not installed.\n";
			}

			// MessageBox.Show is modal, so Main returns its exit code only after the user closes
			// the dialog.
			MessageBox.Show(message, "Result");
		}

		/// <summary>
		/// 復旧結果を表示する
		/// </summary>
		private static void ShowRestoreResult(Dictionary<SoftwareType, bool> resultDictionary, SoftwareType[] notRestoreSoftwares, SoftwareType[] notInstalledSoftwares)
		{
			// Uses the same layout as the update dialog; types that are installed but have no
			// applied update are reported as already restored.
			string message = "";

			// Restore result
			foreach (var result in resultDictionary)
			{
				SoftwareType type = result.Key;
				if (result.Value)
				{
					message += Util.GetSoftwareName(type) + " : Success.\n";
				}
				else
				{
					message += Util.GetSoftwareName(type) + " : Restoring software is failed. Please try again.\n";
				}
			}

			// Not restore software
			foreach (var type in notRestoreSoftwares)
			{
				message += Util.GetSoftwareName(type) + " : Software is already restored.\n";
			}

			// Not installed software
			foreach (var type in notInstalledSoftwares)
			{
				message += Util.GetSoftwareName(type) + " : Driver package is not installed.\n";
			}

			// Also blocks until the user dismisses it, which delays the process exit code.
			MessageBox.Show(message, "Result");
		}

	}
}
