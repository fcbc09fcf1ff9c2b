/*
 * Runs the player as a single instance. A second launch joins its arguments with "\n" into shared
 * data and exits, and the running MainWindow receives them. The first instance picks the module
 * from registry keys, loads options and the glossary, and shows MainWindow only if the command
 * line produced a dictation. The other window is hidden at start and shown again on both exit
 * paths after the lock is taken. The lock is released last.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using DSS.GUIControlLib;
using DSS.PlayerLib;
using DSS.DSSLogger;
using OptionManagement;
using DSS.GUIResourceLib;
using Microsoft.Win32;
using DSS.DeviceOperation;
using DSS.UtilityLib;
using DSS.DictationLib;
using DSS.FileOperationLib;
using DSS.WorkflowLib;
using System.Reflection;
using System.Text;

namespace DSS.App.PlaybackControl
{
	static class Program
	{
		/// <summary>
		/// These two registry keys choose the module type below.
		/// </summary>
		private const string cstrRegKeyDSSPlayerDictationModuleInstall = @"SOFTWARE\Minoza\ODMSR6\Dictation Module\Install";
		private const string cstrRegKeyDSSPlayerTranscriptionModuleInstall = @"SOFTWARE\Minoza\ODMSR6\Transcription Module\Install";

		#region (排他実行用クラスプロパティ)
		private static ExecuteAuthorize authorize = null;
		#endregion (排他実行用クラスプロパティ)

		#region (定数)
		private const int WM_APP = 0x8000;
		private const int WM_NEXT_REQ = WM_APP + 1;

		private const int WM_USER = 0x400;
		private const int WM_DSSPLAY = WM_USER + 512;

		private const int WM_DICTATION_SHOW = WM_DSSPLAY + 1;
		private const int WM_DICTATION_HIDE = WM_DSSPLAY + 2;
		private const int WM_RECORDER_CHANGE = WM_DSSPLAY + 3;
		#endregion

		#region (排他実行用クラス定義)
		
		private static string cMUTEX_PREVENT_MULTI_RUN = "DSSPlayMutexPreventMultiRun";

		[STAThread]
		static void Main()
		{
			//スレッド名を設定する
			Thread.CurrentThread.Name = "PlaybackControl - Main Thread";
			
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);


			//ログ関連処理の初期化
			Log.CreateInstance(ComponentType.PlaybackControl);

			//シェア情報
			PlaybackControlShareData shareData = new PlaybackControlShareData();

			//コネクション
			ConnectionPlaybackControl connectionPlayBack = new ConnectionPlaybackControl();

			//二重起動防止処理
			if ((authorize = ExecuteAuthorize.GetAuthorize(cMUTEX_PREVENT_MULTI_RUN)) == null)
			{
				Log.Output(Log.LogType.PERFORMANCE, "Program", "Main", "既に他のプロセスが起動しています（二重起動）。");

				StringBuilder strCmdline = new StringBuilder();

				string[] cmds = CommonMethods.GetCommandLines();

				foreach (string cmd in cmds)
				{
					// A separator goes only between entries, so {a, -P, b} becomes "a\n-P\nb".
					// MainWindow splits this string back on '\n'.
					if (strCmdline.ToString() != "")
					{
						strCmdline.Append("\n");
					}
					strCmdline.Append(cmd);
				}

				shareData.CommandLine = strCmdline.ToString();
				return;
			}

			AppCoreModule.NeedFileOperation = false;
			
			// The transcription key is checked first. If neither key exists, the module stays
			// TRANSCRIPTION.
			ModuleType moduleType = ModuleType.TRANSCRIPTION;

			//レジストリの情報だけでは起動モジュールの切り替えが反映されない現象に対応するため追加
			RegistryKey registryKey = null;
			registryKey = Registry.LocalMachine.OpenSubKey(cstrRegKeyDSSPlayerTranscriptionModuleInstall);
			if (registryKey == null)
			{
				registryKey = Registry.LocalMachine.OpenSubKey(cstrRegKeyDSSPlayerDictationModuleInstall);
				if (registryKey != null)
				{
					moduleType = ModuleType.DICTATION;
				}
			}
			if (registryKey != null)
			{
				registryKey.Close();
			}
			UtilDataManager.CreateInstance(moduleType);

			// This runs before any UI, and both exit paths below request the show again.
			connectionPlayBack.RequestHideWindow();

			string strLang = CommonData.DefaultLanguage;
			CfgUsGeneral cfgGeneral = UtilDataManager.GetInstance().CfgGeneral;
			if (cfgGeneral != null)
			{
				strLang = cfgGeneral.strLanguageSelectionLanguage;
			}
			else
			{
				Log.Output(Log.LogType.ERROR, "Program", "Main", "General情報が取得できません 。");
			}

			Glossary.GlossaryResult glossaryResult = Glossary.Initialize("app", strLang);
			if (!CommonMethods.GlossaryInitializeResult(glossaryResult))
			{
				// Shows the other window again and frees the single-run lock, as the normal end below does.
				connectionPlayBack.RequestShowWindow();
				authorize.Dispose();
				return;
			}

			OptionManager optMngr = UtilDataManager.GetInstance().OptionManager;
			if (optMngr != null)
			{
				// Both problems are only warned about. The repository warning takes precedence,
				// and the OAT warning appears only when the repository succeeded.
				if (optMngr.RepositorySuccess == false)
				{
					MessageBox.Show(Glossary.GetString(3080), Glossary.GetString(2804), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
				else if (optMngr.OATServerSuccess == false)
				{
					string strErrMsg = Glossary.GetString(2894) + Environment.NewLine + Glossary.GetString(3891);
					MessageBox.Show(strErrMsg, Glossary.GetString(2804), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}

			MainWindow win = new MainWindow();
			win.CommandLines = CommonMethods.GetCommandLines();
			// PlayDictationData stays null when any CommandLines check fails. Because ShareData
			// and Connection are attached only here, no forwarded command can arrive before a
			// valid start.
			if (win.PlayDictationData != null)
			{
				win.Visible = false;
				win.ShareData = shareData;
				win.Connection = connectionPlayBack;
				Application.Run(win);
			}
			else
			{
				Log.Output(Log.LogType.ERROR, "Program", "Main", "指定されたDictation（パス）が不正です。");
			}

			shareData.Dispose();
			AppCoreModule.Dispose();

			// Option data, including saved window positions, is written before the manager
			// instance is destroyed.
			UtilDataManager.GetInstance().WriteOptionData();
			UtilDataManager.DestoryInstance();
			connectionPlayBack.RequestShowWindow();

			//排他実行用の解放処理
			authorize.Dispose();

			LogManager.ReleaseLogger();
		}
		#endregion
	}
}
