/*
 * Adds Oracle compilation and run-script generation to a project hierarchy. Compile gathers
 * deployable files, asks the completion repository for compilable objects in each schema, sorts
 * them by source position per file, and builds one script of ALTER ... COMPILE statements whose
 * starting offsets are mapped back to their objects. A single reused executor runs that script
 * asynchronously; errors it raises under the compile moniker pass through AddError, which
 * redirects them to the object's own file and position, and OnExecutorDone clears the offset map
 * and picks which tool window to show. GenerateRunScript writes a CONNECT line plus one @file line
 * per deployable file, and the project context menu triggers both operations.
 */
namespace JallaRel.DbTools.Projects.Oracle {
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing;
	using System.IO;
	using System.Xml.Serialization;
	using System.Text;
	using System.Windows.Forms;

	using Borland.Studio.ToolsAPI;
	using JallaRel.Oracle;
	using JallaRel.DbTools;
	using JallaRel.DbTools.Data;
	using JallaRel.DbTools.Grid;
	using JallaRel.DbTools.Utils;
	using JallaRel.DbTools.Miners;
	using JallaRel.DbTools.CommonRes;
	using JallaRel.DbTools.DbObjects;
	using JallaRel.DbTools.Oracle;
	using JallaRel.DbTools.Oracle.Serializable.Metadata;
	using JallaRel.DbTools.Parsers;
	using JallaRel.DbTools.IntelliSense;
	using JallaRel.DbTools.Serializable.Metadata;
	using JallaRel.DbTools.Serializable.Commands;
	using JallaRel.DbTools.DbObjects.Oracle;
	using JallaRel.DbTools.Controls;
	using JallaRel.XEditors;
	using JallaRel.XUtils;
	using JallaRel.XGrid;
	using JallaRel.XEditors.Svr;
	using JallaRel.XEditors.UI;

	using VelneNo.Common;
	using VelneNo.Editor;
	using VelneNo.Syntax;
	using VelneNo.Language;

	using JallaRel.DbTools.Interfaces;
	using ICUInterfaces = JallaRel.DbTools.Interfaces;

	internal class OracleProjectHierarchy : ProjectHierarchy {
		/// <summary>
		/// Moniker given to the compile executor; errors carrying it come from the generated script
		/// rather than a document, so AddError remaps them and NavigateToError ignores any left
		/// unmapped.
		/// </summary>
		private const string CompileMoniker = " ";

		private SqlExecutor executor = null;
		/// <summary>
		/// Maps the character offset where each ALTER statement starts in the script to its
		/// CodeCompletion; filled by Compile, read by AddError through the executor's current
		/// statement offset, and cleared when the run ends.
		/// </summary>
		private Hashtable objectByTextOffset = null;

		/// <summary>
		/// 建構函式。
		/// </summary>
		public OracleProjectHierarchy(
			IProjectFactory factory,
			string projectPath,
			bool isNew
		) : base(factory, projectPath, isNew) {
		}

		public bool IsCompiling {
			get {
				// False before the first Compile, because the executor is only created there.
				return executor != null && !executor.IsDone;
			}
		}

		private void OnExecutorDone(object sender, AsyncOperationEventArgs args) {
			// The offsets describe only the script just run, so they are dropped before the next
			// one.
			this.objectByTextOffset.Clear();

			// errorCount is raised in CreateError; with no errors the output window appears
			// without taking focus.
			if (errorCount == 0) {
				ServiceManager.Output.Window.ShowNoActivate();
			}

			ServiceManager.Output.OutputString("General", 
				string.Format(
					OracleSR.CompileReportOutput,
					Name, executor.ExecutedCount
				), true);

			if (errorCount > 0) {
				ServiceManager.ErrorList.Window.Activate();
			}
		}

		/// <summary>
		/// 編譯這個 Project 內所有被佈署過的 Package、Procedure、Function、View 和 Trigger。
		/// </summary>
		public void Compile(bool debug) {
			// Keys are paths of existing deployable files; each value collects that file's objects
			// in source order.
			Hashtable objectListByPath = new Hashtable();
			if (this.objectByTextOffset == null) {
				this.objectByTextOffset = new Hashtable();
			}
			foreach (ProjectFile file in DeployOrder) {
				if (!file.Exists || !file.Deployable) {
					continue;
				}
				if (!objectListByPath.Contains(file.Path)) {
					objectListByPath.Add(file.Path, new ArrayList());
				}
			}
			// With nothing deployable no script is built and the executor is not started.
			if (objectListByPath.Count == 0) {
				return;
			}

			// First lists the schemas, then each schema's objects of the compilable kinds below.
			ICodeCompletionCollection subList = 
				((SqlCompletionRepository)Repository).GetCodeCompletions(
					string.Empty,
					(long)DbElementType.Schema,
					true
				);
			foreach (CodeCompletion cc in subList) {
				long cct = (long)DbElementType.Package|(long)DbElementType.PackageBody|
					(long)DbElementType.Procedure|(long)DbElementType.Function|
					(long)DbElementType.AbstractType|(long)DbElementType.ObjectType|
					(long)DbElementType.View|(long)DbElementType.Trigger;
				// Outside debug mode External elements are added to the requested mask.
				if (!debug) {
					cct |= (long)DbElementType.External;
				}
				ICodeCompletionCollection ccl = ((SqlCompletionRepository)Repository).GetCodeCompletions(cc.DisplayText, cct, true);
				if (ccl == null) {
					continue;
				}
				foreach (CodeCompletion ccle in ccl) {
					SqlSyntaxNode node = (SqlSyntaxNode)ccle.SyntaxNode;
					// Objects whose document is not one of the deployable paths get null here and
					// are skipped.
					ArrayList scl = (ArrayList)objectListByPath[node.SyntaxTree.DocumentMoniker];
					if (scl == null) {
						continue;
					}
					int i;
					// Insertion sort on start point, by line Y then column X: with entries at
					// (3,0) and (10,4), a node at (10,2) has the same Y and a smaller X than the
					// second, so it goes in at index 1.
					for (i = 0; i < scl.Count; ++i) {
						IRange range = ((SqlSyntaxNode)((CodeCompletion)scl[i]).SyntaxNode).Range;
						IRange trange = (node).Range;
						if (trange.StartPoint.Y < range.StartPoint.Y || 
							(trange.StartPoint.Y == range.StartPoint.Y && 
								trange.StartPoint.X < range.StartPoint.X
							)
						) {
							scl.Insert(i, ccle);
							break;
						}
					}
					// No earlier entry was found, so the node starts last and is appended.
					if (i == scl.Count) {
						scl.Add(ccle);
					}
				}
			}

			StringBuilder script = new StringBuilder();

			foreach (ProjectFile file in DeployOrder) {
				ArrayList childList = (ArrayList)objectListByPath[file.Path];
				if (childList == null) {
					continue;
				}

				for (int i = 0; i < childList.Count; ++i) {
					string type = "";
					string suffix = "";

					CodeCompletion cc = childList[i] as CodeCompletion;
					// Maps element kind to keyword and suffix; a package body S.P in debug mode
					// yields "ALTER Package S.P COMPILE DEBUG BODY;".
					switch (cc.Type) {
						case (long)DbElementType.Procedure:
							type = "Procedure";
							break;
						case (long)DbElementType.Function:
							type = "Function";
							break;
						case (long)DbElementType.Package:
							type = "Package";
							suffix = " SPECIFICATION";
							break;
						case (long)DbElementType.PackageBody:
							type = "Package";
							suffix = " BODY";
							break;
						case (long)DbElementType.AbstractType:
							type = "TYPE";
							suffix = " SPECIFICATION";
							break;
						case (long)DbElementType.ObjectType:
							type = "TYPE";
							suffix = " BODY";
							break;
						case (long)DbElementType.Trigger:
							type = "Trigger";
							break;
						case (long)DbElementType.View:
							type = "View";
							break;
						default:
							// Other kinds are removed; decrementing i keeps the loop on the
							// element that moved into this slot.
							childList.RemoveAt(i--);
							if (childList.Count == 0) {
								objectListByPath.Remove(file.Path);
							}
							continue;
					}

					int scriptLength = script.Length;
					// Recorded before appending so the key is the statement's first character: a
					// first line "ALTER View S.V COMPILE;\n" is 24 characters, so the next
					// statement is keyed 24.
					this.objectByTextOffset[scriptLength] = cc;

					script.AppendFormat(
						debug ? "ALTER {0} {1} COMPILE DEBUG" : "ALTER {0} {1} COMPILE",
						type, cc.FullName);
					script.Append(suffix + ";\n");

					// The loop still holds childList, so it continues after the path's entry
					// leaves the map.
					objectListByPath.Remove(file.Path);
				}
			}

			// 編譯有幾個要點：
			// 1. Compile 開始時，要先清除錯誤錯誤視窗的錯誤訊息。
			// 2. 完成後，
			//      如果有錯誤，要啟動錯誤視窗
			//      如果沒有錯誤，要啟動輸出視窗，
			//      因為編譯到一半才去打開輸出視窗顯得不太自然。
			if (executor == null) {
				// Created once and reused, so the Done handler is attached a single time across
				// compiles.
				executor = new OracleSqlExecutor();
				executor.Moniker = CompileMoniker;
				executor.NavigateToError = false;
				executor.SqlType = SqlType.Ddl;
				executor.Done += new AsyncOperationEventHandler(OnExecutorDone);
			}

			executor.ConnectionSupport = Connection.ConnectionSupport;
			// Routes the executor's errors back through this class's AddError.
			executor.ErrorProvider = this;
			// Clears the previous run's errors before the new run starts.
			ServiceManager.ErrorList.RemoveErrors(this);

			ServiceManager.Output.OutputString("General", 
				string.Format(
					debug ? OracleSR.CompileDebugStartedOutput : OracleSR.CompileStartedOutput,
					Name
				), true);

			executor.Sql = script.ToString();
			executor.Start();
		}

		public override IError AddError(
			ErrorCategory category,
			string description,
			string moniker,
			int line,
			int column,
			int character
		) {
			if (moniker == CompileMoniker) {
				CodeCompletion cc = (CodeCompletion)this.objectByTextOffset[this.executor.CurrentStatement.Offset];
				if (cc != null) {
					moniker = ((SqlSyntaxNode)cc.SyntaxNode).SyntaxTree.DocumentMoniker;
					Point pt = cc.Position;
					line = pt.Y + 1;
					column = cc.Position.X + 1;
				}
			}

			return base.AddError(category, description, moniker, line, column, character);
		}

		/// <summary>
		/// 導引編輯器到指定的錯誤。
		/// </summary>
		public override void NavigateToError(IError error) {
			// Compile errors that could not be remapped have no document to open.
			if (error.Moniker == CompileMoniker) {
				return;
			}
			base.NavigateToError(error);
		}

		/// <summary>
		/// 取消編譯。
		/// </summary>
		public void CancelCompile() {
			if (!this.executor.IsDone) {
				executor.Cancel();
			}
		}

		/// <summary>
		/// 產生 Run Script。
		/// </summary>
		public void GenerateRunScript() {
			StringBuilder text = new StringBuilder();
			if (Connection != null) {
				OracleConnectionStringBuilder builder = new OracleConnectionStringBuilder(
					Connection.ConnectionSupport.ConnectionString
				);
				// A CONNECT line is written only with a user id and server, and for direct
				// connections also a SID; user u, password p, direct server h, port n, SID s give
				// "CONNECT u/p@h:n/s".
				if (builder.UserId != string.Empty && builder.Server != string.Empty &&
					(builder.Direct && builder.Sid != string.Empty ||
						!builder.Direct)
				) {
					text.AppendFormat("CONNECT {0}", builder.UserId);
					if (builder.Password != string.Empty) {
						text.AppendFormat("/{0}", builder.Password);
					}
					if (builder.Direct) {
						text.AppendFormat("@{0}:{1}/{2}",
							builder.Server, builder.Port, builder.Sid);
					} else {
						text.AppendFormat("@{0}", builder.Server);
					}

					if (builder.ConnectMode == OracleConnectMode.SysDba) {
						text.Append(" AS SYSDBA");
					} else if (builder.ConnectMode == OracleConnectMode.SysOper) {
						text.Append(" AS SYSOPER");
					}
				}
			}

			for (int i = 0; i < this.DeployOrder.Count; ++i) {
				ProjectFile file = (ProjectFile)this.DeployOrder[i];
				if (file.Deployable) {
					// Paths containing a space are quoted so the @ command reads them whole.
					if (file.Path.IndexOf(' ') < 0) {
						text.AppendFormat("\n@{0}", file.Path);
					} else {
						text.AppendFormat("\n@\"{0}\"", file.Path);
					}
				}
			}

			if (text.Length > 0) {
				string path = string.Empty;
				// Repeats the save dialog after an IOException while the user picks Retry (button
				// 0); Cancel (button 1) ends the method. An empty path means no file was chosen.
				while (true) {
					try {
						path = SelectFile(
							OracleSR.SaveRunScript,
							SR.SqlFileFilter,
							"sql",
							true,
							FormClosing
						);
						if (path != string.Empty) {
							FileUtils.WriteFile(
								text.ToString(), 
								path
							);
						}
						break;
					} catch (IOException e) {
						int result = ServiceManager.Messages.ShowCustomMessage(
							null, 
							e.Message, 
							Application.SafeTopLevelCaptionFormat,
							new string[] {SR.RetryButton, SR.CancelButton},
							0, 
							1, 
							MessageBoxIcon.Exclamation
						);
						if (result == 1) {
							// Cancel
							return;
						} else if (result == 0) {
							// Retry
							continue;
						}
					}
				}
				
				if (path == string.Empty) {
					return;
				}

				// An already open document is brought forward instead of asking to open it.
				IDocument document = ServiceManager.Documents.FindDocument(path);
				if (document != null) {
					document.Window.Activate();
				} else {
					if (ServiceManager.Messages.AskQuestion(
						null, 
						OracleSR.OpenAfterGenerateRunScript)
					) {
						DocumentUtils.OpenFile(
							path, 
							Factory.Provider, 
							false,
							null,
							null
						);
					}
				}
			}
		}

		public override IList GetContextMenuItems(INode node) {
			ArrayList menuItems = base.GetContextMenuItems(node) as ArrayList;

			if (node is ProjectNode) {
				// Both compile items are inserted at the same index two from the end, so the debug
				// item lands ahead of the plain one.
				int index = menuItems.Count - 2;
				// Compiling is offered only with a connection, no deploy or compile running, and
				// no active debugger session.
				bool enabled = Connection != null && !IsDeploying && !IsCompiling && 
					(!ServiceManager.IsServiceLoaded(typeof(IDebuggerService)) || 
					!ServiceManager.Debugger.HasDebugSession);

				ContextMenuItem item = new ContextMenuItem(
					SR.DbObject_CompileMenu, 
					true,
					new EventHandler(OnCompileMenuClicked)
				);
				item.Enabled = enabled;
				menuItems.Insert(index, item);
				item = new ContextMenuItem(
					SR.DbObject_CompileDebugMenu, 
					new EventHandler(OnCompileMenuClicked)
				);
				item.Enabled = enabled;
				menuItems.Insert(index, item);

				// Looks for the Export to Script item so the run-script item goes just before it;
				// if absent, the index from above is reused.
				for (int i = 0; i < menuItems.Count; ++ i) {
					ContextMenuItem mi = menuItems[i] as ContextMenuItem;
					if (mi.Text == SR.ProjectExportToScript) {
						index = i;
						break;
					}
				}
				item = new ContextMenuItem(
					OracleSR.ProjectGenerateRunScript, 
					false,
					new EventHandler(OnGenerateRunScriptClicked)
				);
				// Generating a run script needs at least one file in the deploy order.
				item.Enabled = DeployOrder.Count > 0;
				menuItems.Insert(index, item);
			}

			return menuItems;
		}

		protected override JallaRel.DbTools.Utils.Error CreateError(
			ErrorCategory category,
			string description,
			string moniker,
			int line,
			int column,
			int character
		) {
			// This count decides which window OnExecutorDone activates.
			++ errorCount;

			return base.CreateError(category, description, moniker, line, column, character);
		}

		#region 選單事件

		private void OnCompileMenuClicked(object sender, EventArgs args) {
			ContextMenuItem item = sender as ContextMenuItem;
			// Debug mode is chosen by comparing the clicked item's text with the debug menu
			// caption.
			Compile(item.Text == SR.DbObject_CompileDebugMenu);
		}

		private void OnGenerateRunScriptClicked(object sender, EventArgs args) {
			GenerateRunScript();
		}

		/// <summary>
		/// Runs as the save dialog closes: when the chosen path is already a file of this project,
		/// the user must confirm overwriting it, and declining keeps the dialog open.
		/// </summary>
		private void FormClosing(object sender, System.ComponentModel.CancelEventArgs args) {
			SaveFileDialog dialog = (SaveFileDialog)sender;
			string path = dialog.FileName;
			JallaRel.DbTools.Utils.FileItem file = GetFileByMoniker(path, false) 
				as JallaRel.DbTools.Utils.FileItem;
			if (file != null && 
				!ServiceManager.Messages.AskQuestion(
					null, 
					string.Format(
						OracleSR.GenerateToProjectFile, 
						path
					)
				)
			) {
				args.Cancel = true;
			}
		}

		#endregion
	}
}
