using System;

namespace PrinterSoftwareRecoveryTool
{
	/// <summary>
	/// ツールに指定できる処理対象を示す
	/// </summary>
	public enum SoftwareType
	{
		// StarPRNT intelligence
		PSA_Legacy,

		// StarPRNT intelligence for mPOP
		PSA_mPOP,

		// StarPRNT intelligence for Portable
		PSA_Portable,

		// StarPRNT intelligence for BSC10
		PSA_BSC10,

		// StarPRNT Intelligence for BSC10BR
		PSA_BSC10BR,

		// StarPRNT Intelligence for TSP043
		PSA_TSP043
	}

	/// <summary>
	/// ソフトウェアのバージョンの範囲を示す
	/// </summary>
	public enum CompareVersionResult
	{
		/// <summary>
		/// Order matters to readers of the results only by name; the values are compared by
		/// equality, never by size.
		/// </summary>
		LowerRange,
		/// <summary>
		/// Only this value sends a package to the update step.
		/// </summary>
		NeedUpdateRange,    // アップデートが必要な範囲
		/// <summary>
		/// Also used for packages already updated, not only for versions above the range.
		/// </summary>
		UpperRange,
		/// <summary>
		/// Counts as a failure in the exit code, the same as a failed update.
		/// </summary>
		Unknown,
	}

	/// <summary>
	/// エラーレベル
	/// </summary>
	public static class ErrorLevel
	{
		/// <summary>
		/// エラーレベル(成功)
		/// </summary>
		public const int ErrorLevelSuccess = 0;
		/// <summary>
		/// エラーレベル(不正な引数)
		/// </summary>
		public const int ErrorLevelInvalidArguments = 1;
		/// <summary>
		/// エラーレベル(ソフトウェアがインストールされていない)
		/// </summary>
		public const int ErrorLevelSoftwareIsNotInstalled = 2;
		/// <summary>
		/// エラーレベル(復旧が不要)
		/// </summary>
		public const int ErrorLevelRecoveryIsNotNeeded = 3;
		/// <summary>
		/// エラーレベル(ソフトウェアのバージョンが古くて対応できない)
		/// </summary>
		public const int ErrorLevelSoftwareIsTooOld = 4;
		/// <summary>
		/// エラーレベル(復旧失敗)
		/// </summary>
		public const int ErrorLevelRecoveryFailure = 5;
		/// <summary>
		/// エラーレベル(不明なエラー)
		/// </summary>
		public const int ErrorLevelUnknownError = 6;
	}

	/// <summary>
	/// 定数
	/// </summary>
	public static class Constants
	{
		/// <summary>
		/// Driver パッケージのインストールディレクトリ(64bit OS)
		/// </summary>
		public const string PrinterSoftwareInstallPath_x86 = @"C:\Program Files (x86)\StarNorberia";
		/// <summary>
		/// Driver パッケージのインストールディレクトリ(32bit OS)
		/// </summary>
		public const string PrinterSoftwareInstallPath = @"C:\Program Files\StarNorberia";
		/// <summary>
		/// パッケージインストールディレクトリ名
		/// </summary>
		public const string DirectryNamePSA_Legacy = "PrinterSoftware";
		/// <summary>
		/// パッケージインストールディレクトリ名
		/// </summary>
		public const string DirectryNamePSA_mPOP = "PrinterSoftwareformPOP";
		/// <summary>
		/// パッケージインストールディレクトリ名
		/// </summary>
		public const string DirectryNamePSA_Portable = "PortablePrinterSoftware";
		/// <summary>
		/// パッケージインストールディレクトリ名
		/// </summary>
		public const string DirectryNamePSA_BSC10 = "PrinterSoftwareForBSC10";
		/// <summary>
		/// パッケージインストールディレクトリ名
		/// </summary>
		public const string DirectryNamePSA_BSC10BR = "PrinterSoftwareForBSC10BR";
		/// <summary>
		/// パッケージインストールディレクトリ名
		/// </summary>
		public const string DirectryNamePSA_TSP043 = "PrinterSoftwareForTSP043";
		/// <summary>
		/// レジストリキー名
		/// </summary>
		public const string RegistryInstallVersionValueName = "InstallVersion";
		/// <summary>
		///  Driverパッケージのインストールのレジストリパス(32bit OS)
		/// </summary>
		public const string RegistryInstallerRootPath_x86 =  @"HKEY_LOCAL_MACHINE\SOFTWARE\StarNorberia";
		/// <summary>
		/// Driverパッケージのインストールのレジストリパス(64bit OS)
		/// </summary>
		public const string RegistryInstallerRootPath_x64 =  @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\StarNorberia";
		/// <summary>
		/// インストーラーのレジストリパス
		/// </summary>
		public const string RegistryInstallerPathPSA_Legacy = @"PSAInstaller\Multi-model";
		/// <summary>
		/// インストーラーのレジストリパス
		/// </summary>
		public const string RegistryInstallerPathPSA_mPOP = @"PSAInstaller\mPOP";
		/// <summary>
		/// インストーラーのレジストリパス
		/// </summary>
		public const string RegistryInstallerPathPSA_Portable = @"PSAInstaller\Mobile";
		/// <summary>
		/// インストーラーのレジストリパス
		/// </summary>
		public const string RegistryInstallerPathPSA_BSC10 = @"PSAInstaller\Single-model";
		/// <summary>
		/// インストーラーのレジストリパス
		/// </summary>
		public const string RegistryInstallerPathPSA_BSC10BR = @"PSAInstaller\Single-model";
		/// <summary>
		/// インストーラーのレジストリパス
		/// </summary>
		public const string RegistryInstallerPathPSA_TSP043 = @"PSAInstall_TSP043\Single-model";
		/// <summary>
		/// StarIO Port ファイル名
		/// </summary>
		public const string StarIOPortFileName = "StarIOPort.dll";
		/// <summary>
		/// Windows Printing Controlファイル名
		/// </summary>
		public const string WindowsPrintingControllerFileName = "WindowsPrintingController.dll";
		/// <summary>
		/// Windows Printing Control2ファイル名
		/// </summary>
		public const string WindowsPrintingController2FileName = "WindowsPrintingController2.dll";
		/// <summary>
		/// IOPort Connectionファイル名
		/// </summary>
		public const string IOPortConnectionFileName = "IOPortConnection.dll";
		/// <summary>
		/// StarIO Port インストール製品バージョン範囲(下限)
		/// </summary>
		public const string MinimumProductVersionPSA_Legacy = "3.0.0.0";
		/// <summary>
		/// StarIO Port インストール製品バージョン範囲(上限)
		/// </summary>
		public const string MaximumProductVersionPSA_Legacy = "3.4.0.0";
		/// <summary>
		/// StarIO Port(mPOP) インストール製品バージョン範囲(下限)
		/// </summary>
		public const string MinimumProductVersionPSA_mPOP = "1.0.0.0";
		/// <summary>
		/// StarIO Port(mPOP) インストール製品バージョン範囲(上限)
		/// </summary>
		public const string MaximumProductVersionPSA_mPOP = "1.5.0.0";
		/// <summary>
		/// StarIO Port(Portable) インストール製品バージョン範囲(下限)
		/// </summary>
		public const string MinimumProductVersionPSA_Portable = "2.0.0.0";
		/// <summary>
		/// StarIO Port(Portable) インストール製品バージョン範囲(上限)
		/// </summary>
		public const string MaximumProductVersionPSA_Portable = "2.2.0.0";
		/// <summary>
		/// StarIO Port(BSC10) インストール製品バージョン範囲(下限)
		/// </summary>
		public const string MinimumProductVersionPSA_BSC10 = "2.0.0.0";
		/// <summary>
		/// StarIO Port(BSC10) インストール製品バージョン範囲(上限)
		/// </summary>
		public const string MaximumProductVersionPSA_BSC10 = "2.1.0.0";
		/// <summary>
		/// StarIO Port(BSC10BR) インストール製品バージョン範囲(下限)
		/// </summary>
		public const string MinimumProductVersionPSA_BSC10BR = "2.0.0.0";
		/// <summary>
		/// StarIO Port(BSC10BR) インストール製品バージョン範囲(上限)
		/// </summary>
		public const string MaximumProductVersionPSA_BSC10BR = "2.1.0.0";
		/// <summary>
		/// StarIO Port(TSP043) インストール製品バージョン範囲(下限)
		/// </summary>
		public const string MinimumProductVersionPSA_TSP043 = "2.0.0.0";
		/// <summary>
		/// StarIO Port(TSP043) インストール製品バージョン範囲(上限)
		/// </summary>
		public const string MaximumProductVersionPSA_TSP043 = "2.1.0.0";
		/// <summary>
		/// Legacy現行バージョンのバージョン情報
		/// </summary>
		public const string Pattern1ProductVersionPSA_Legacy = "3.1.0.0";
		/// <summary>
		/// Legacy次期バージョンのバージョン情報
		/// </summary>
		public const string Pattern2ProductVersionPSA_Legacy = "3.3.0.0";
		/// <summary>
		/// mPOP現行バージョンのバージョン情報 Ver 1.1.0.0
		/// </summary>
		public const string Pattern1ProductVersionPSA_mPOP = "1.1.0.0";
		/// <summary>
		/// mPOP次期バージョンのバージョン情報 Ver 1.2.0.0
		/// </summary>
		public const string Pattern2ProductVersionPSA_mPOP = "1.2.0.0";
		/// <summary>
		/// mPOP他社次期バージョンのバージョン情報 Ver 1.3.0.0
		/// </summary>
		public const string Pattern3ProductVersionPSA_mPOP = "1.3.0.0";
		/// <summary>
		/// mPOP他社次期バージョンのバージョン情報 Ver 1.4.0.0
		/// </summary>
		public const string Pattern4ProductVersionPSA_mPOP = "1.4.0.0";
		/// <summary>
		/// Portable現行バージョンのバージョン情報
		/// </summary>
		public const string Pattern1MaximumProductVersionPSA_Portable = "2.0.0.0";
		/// <summary>
		/// 会社Global Support サイトの URL(JP)
		/// </summary>
		public const string StarGrobalSupportSiteUrlJp = @"http://support-jp.example/Default.aspx";
		/// <summary>
		/// 会社のGlobal Support サイトの URL(EN)
		/// </summary>
		public const string StarGrobalSupportSiteUrlEn = @"http://www.printer-vendor.example/support/";

		/// <summary>
		/// コンソール引数 PSA_Legacy
		/// </summary>
		public const string ConsoleOptionPSA_Legacy = "/LEGACY";
		/// <summary>
		/// コンソール引数 PSA_mPOP
		/// </summary>
		public const string ConsoleOptionPSA_mPOP = "/MPOP";
		/// <summary>
		/// コンソール引数 PSA_Portable
		/// </summary>
		public const string ConsoleOptionPSA_Portable = "/PORTABLE";
		/// <summary>
		/// コンソール引数 PSA_BSC10
		/// </summary>
		public const string ConsoleOptionPSA_BSC10 = "/BSC10";
		/// <summary>
		/// コンソール引数 PSA_BSC10BR
		/// </summary>
		public const string ConsoleOptionPSA_BSC10BR = "/BSC10BR";
		/// <summary>
		/// コンソール引数 PSA_TSP043
		/// </summary>
		public const string ConsoleOptionPSA_TSP043 = "/TSP043";
		/// <summary>
		/// コンソール引数 Silentモード
		/// </summary>
		public const string ConsoleOptionSilent = "/Q";
		/// <summary>
		/// コンソール引数 復旧(リストア)
		/// </summary>
		public const string ConsoleOptionRestore = "/R";

		/// <summary>
		/// ファイル(dll)のバックアップディレクトリ名
		/// </summary>
		public const string BackupFileDirectoryName = "backup";

		/// <summary>
		/// BSC10アンインストールレジストリのDisplayName
		/// </summary>
		public const string UninstallDiplayNamePSA_BSC10 = "Star Norberia Printer Software for BSC10";
		/// <summary>
		/// BSC10BRアンインストールレジストリのDisplayName
		/// </summary>
		public const string UninstallDiplayNamePSA_BSC10BR = "Star Norberia Printer Software for BSC10BR";
	}
}
