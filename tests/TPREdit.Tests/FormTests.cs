/*
 * Drives TPREditForm the way a user would, reaching its private fields and event handlers through
 * reflection. Get reads a field and Call runs a handler with the form as sender. Open starts the
 * editor on a copy of an example and waits for the load. Wait pumps messages until the loadWorker
 * background job and its completion are done, and Modal answers modal dialogs from a timer while
 * the action is blocked in ShowDialog. Most tests follow the same order: open, change something,
 * call a handler, Wait for any background job, then check the tabs, the DataModel, the preview
 * bytes or the saved RTX file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using TextControl.TPREdit;
using TextControl.TPREdit.Config;
using Xunit;

namespace TextControl.Tests
{
	/// <summary>
	/// The main window's jobs, driven through its own handlers on a shown form with the example report.
	/// </summary>
	public class FormTests
	{
		/// <summary>
		/// Reads a private instance field by name and casts it. A misspelled name gives a null
		/// FieldInfo and so a NullReferenceException, and a wrong T gives an InvalidCastException.
		/// </summary>
		internal static T Get<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		}

		/// <summary>
		/// Passes (owner, EventArgs.Empty), which fits handlers taking EventArgs. Handlers that
		/// need other arguments, such as CancelEventArgs or a specific sender, are invoked by hand
		/// in the tests.
		/// </summary>
		internal static void Call(object owner, string handler)
		{
			owner.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, new object[] { owner, EventArgs.Empty });
		}

		/// <summary>
		/// Pumps messages until the background job is done and its completion has run. A dialog that a failing
		/// job leaves open is closed after 10 seconds, so that the test fails instead of hanging.
		/// </summary>
		internal static void Wait(TPREditForm form)
		{
			// The tests call Wait after loading, preview and save jobs, all of which they expect
			// to run on this one worker.
			BackgroundWorker worker = Get<BackgroundWorker>(form, "loadWorker");
			// The loop gives up after 30 seconds even if the worker is still busy, so Wait itself
			// never blocks longer.
			DateTime end = DateTime.Now.AddSeconds(30);
			using (Timer guard = new Timer())
			{
				guard.Interval = 10000;
				// A modal dialog runs its own message loop, in which this WinForms timer still
				// ticks. Closing every modal form lets ShowDialog return so the loop here can
				// continue.
				guard.Tick += (sender, e) => Application.OpenForms.Cast<Form>().Where(x => x.Modal).ToList().ForEach(x => x.Close());
				guard.Start();
				do
				{
					Application.DoEvents();
					System.Threading.Thread.Sleep(20);
				}
				while (worker.IsBusy && DateTime.Now < end);
				// Once the worker is idle, about 100 ms more of pumping (20 rounds of 5 ms) lets
				// RunWorkerCompleted run before the test reads results. It is posted to the UI
				// thread, and the UI updates it starts need the same pumping.
				for (int i = 0; i < 20; i++)
				{
					Application.DoEvents();
					System.Threading.Thread.Sleep(5);
				}
			}
		}

		/// <summary>
		/// Runs the action; each modal dialog that opens meanwhile is handed to answer, which closes it. Returns
		/// the dialogs in their order. A failure of answer closes the dialog and is thrown after the action.
		/// </summary>
		internal static List<Form> Modal(Action action, Action<Form> answer)
		{
			// Dialogs already handed to answer stay in this list, so a dialog that is still
			// closing on the next tick is not answered twice.
			List<Form> dialogs = new List<Form>();
			Exception failure = null;
			using (Timer timer = new Timer())
			{
				timer.Interval = 50;
				// The WinForms timer ticks on the UI thread, even inside a modal dialog's message
				// loop. That is how answer can work the dialog while action is blocked in
				// ShowDialog.
				timer.Tick += (sender, e) =>
				{
					foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(x => x.Modal && !dialogs.Contains(x)).ToList())
					{
						dialogs.Add(dialog);
						try
						{
							answer(dialog);
						}
						catch (Exception ex)
						{
							// Only the first failure is kept. The dialog is closed anyway so that
							// action can return instead of blocking on it.
							failure = failure ?? ex;
							dialog.Close();
						}
					}
				};
				timer.Start();
				action();
			}
			if (failure != null)
			{
				throw failure;
			}
			return dialogs;
		}

		/// <summary>
		/// Starts the editor as Start does, with a copy of the example on the command line; prepare may change
		/// the start values first. The window settings go to a folder of the test area.
		/// </summary>
		internal static TPREditForm Open(string name, Action<RuntimeConfig> prepare = null)
		{
			// This must be set before the form is built. The quit test expects settings.xml below
			// an "appdata" folder here.
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "tpredit-tests", "appdata"));
			RuntimeConfig runtimeConfig = ModelTests.Runtime(EditMode.Entwickler);
			// Each form starts from a new LocalSettings object of its own.
			runtimeConfig.localSettings = new Xml.LocalSettings();
			runtimeConfig.commandLine.document = ModelTests.CopyExample(name);
			// prepare runs after the document is set, so it can replace the document, as the
			// no-report test does, or point to a data file beside it.
			prepare?.Invoke(runtimeConfig);
			TPREditForm form = new TPREditForm(runtimeConfig);
			form.Show();
			Wait(form);
			return form;
		}

		/// <summary>
		/// The example's data file beside the copy of the report.
		/// </summary>
		private static void ExampleData(RuntimeConfig runtimeConfig)
		{
			runtimeConfig.currentDataDocument = Path.Combine(Path.GetDirectoryName(runtimeConfig.commandLine.document), "BEISPIEL+BEISPIEL.RTX-DAT");
		}

		private static TabControl Tabs(TPREditForm form)
		{
			return Get<TabControl>(form, "tabControl");
		}

		/// <summary>
		/// Decodes a block's stored data as UTF-8 so the tests can search it as text.
		/// </summary>
		private static string Text(DataModel dataModel, string control)
		{
			return Encoding.UTF8.GetString(dataModel.GetControlData(control));
		}

		[Fact]
		public void OpeningTheExampleShowsATabPerBlockAndTheOverallView()
		{
			using (TPREditForm form = Open("fenster"))
			{
				TabControl tabs = Tabs(form);
				// The tabs come in block order and are followed by "Gesamt", the overall view. The
				// title shows only the report's file name.
				Assert.Equal(new[] { "Vorwort", "Position", "Gesamt" }, new[] { tabs.TabPages[0].Text, tabs.TabPages[1].Text, tabs.TabPages[2].Text });
				Assert.Equal("TPREdit - BEISPIEL.RTX", form.Text);
				Assert.Contains("Sehr geehrte", ((ReportControl)tabs.TabPages[0].Controls[0]).TextControl.Text);
			}
		}

		[Fact]
		public void AFileThatIsNoReportGivesOnlyItsErrorDialogAndNothingToSave()
		{
			string details = null;
			TPREditForm form = null;
			// The form is built inside Modal because loading the broken file raises its error
			// dialog modally. answer records that dialog's details text and closes every dialog it
			// gets.
			List<Form> dialogs = Modal(() => form = Open("keinbericht", runtimeConfig =>
			{
				// The document is swapped for a file that holds plain text, so the load fails on
				// its XML.
				runtimeConfig.commandLine.document = Path.Combine(Path.GetDirectoryName(runtimeConfig.commandLine.document), "KEINBERICHT.RTX");
				System.IO.File.WriteAllText(runtimeConfig.commandLine.document, "kein Bericht");
			}), dialog =>
			{
				details = dialog is FailureDetailsDialog ? Get<TextBox>(dialog, "textBoxDetails").Text : details;
				dialog.Close();
			});
			using (form)
			{
				Assert.IsType<FailureDetailsDialog>(Assert.Single(dialogs));
				Assert.StartsWith("Unerwarteter Fehler bei der Verarbeitung: XML", details);
				// The orb menu's opening handler sets the state of its items. It takes
				// CancelEventArgs, so it is invoked directly instead of through Call.
				typeof(TPREditForm).GetMethod("ribbonMain_OrbDropDown_Opening", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, new CancelEventArgs() });
				Assert.False(Get<RibbonButton>(form, "ribbonOrbMenuItemRtxSave").Enabled);
				Assert.Null(Get<DataModel>(form, "dataModel").UserReport);
				// The failed load must leave the file untouched.
				Assert.Equal("kein Bericht", System.IO.File.ReadAllText(Get<RuntimeConfig>(form, "runtimeConfig").commandLine.document));
			}
		}

		[Fact]
		public void TheLogoPlaceholderGetsASizeAndThePreviewTheLogoBesideTheReport()
		{
			using (TPREditForm form = Open("fenster-logo", ExampleData))
			{
				// The logo goes into the active text control, so the first block's tab is selected
				// first and DoEvents lets the switch take effect.
				Tabs(form).SelectedIndex = 0;
				Application.DoEvents();
				Call(form, "ribbonButtonAddImageLogo_Click");
				TXTextControl.Image placeholder = form.GetActiveTextControl().Images.Cast<TXTextControl.Image>().Single();
				Assert.True(placeholder.HorizontalScaling > 0 && placeholder.VerticalScaling > 0);

				DataModel dataModel = Get<DataModel>(form, "dataModel");
				string folder = Path.GetDirectoryName(dataModel.CurrentDocument);
				// A 50 x 20 PNG is written under this name into the report's folder. The preview
				// is expected to reference it by its full path in a name attribute.
				string logo = Path.Combine(folder, "!TBMLOGO");
				using (Bitmap bitmap = new Bitmap(50, 20))
				{
					bitmap.Save(logo, System.Drawing.Imaging.ImageFormat.Png);
				}
				Call(form, "ribbonButtonPreviewCreate_Click");
				Wait(form);
				Assert.Empty(dataModel.Errors);
				Assert.Contains("name=\"" + logo + "\"", Encoding.UTF8.GetString(dataModel.PreviewData));
			}
		}

		[Fact]
		public void OverallViewCommitsAnEditIntoItsBlockAndRollsBackTheNext()
		{
			using (TPREditForm form = Open("fenster-gesamt"))
			{
				DataModel dataModel = Get<DataModel>(form, "dataModel");
				TabControl tabs = Tabs(form);
				// Tab 2 is the overall view built from Vorwort and Position.
				tabs.SelectedIndex = 2;
				Application.DoEvents();
				TXTextControl.TextControl overall = form.GetActiveTextControl();
				// The caret goes two characters before the start of Sections[2], which lies in
				// Vorwort's part of the view, as the commit's result shows.
				overall.Selection.Start = overall.Sections[2].Start - 2;
				overall.Selection.Text = "Neu";
				Assert.True(dataModel.IsDirty("Gesamt"));

				// The commit writes the edit back into Vorwort alone, without Position's text.
				// Vorwort's tab is marked "*" for an unsaved change.
				Call(form, "ribbonButtonChangesCommit_Click");
				Assert.Contains("an:\nNeu</text>", Text(dataModel, "Vorwort"));
				Assert.DoesNotContain("Position", Text(dataModel, "Vorwort"));
				Assert.Equal("Vorwort*", tabs.TabPages[0].Text);

				// "Gesamt > Bausteine > Vorwort" after the question
				overall = form.GetActiveTextControl();
				overall.Selection.Start = overall.Sections[2].Start - 2;
				overall.Selection.Text = "Weg";
				// The rollback rebuilds the overall view, so the active text control is fetched
				// again. The committed "Neu" stays, the uncommitted "Weg" is gone, the view has
				// its two sections and "Gesamt" is no longer dirty.
				MethodInfo rollback = typeof(TPREditForm).GetMethod("RollbackChangeOverallView", BindingFlags.NonPublic | BindingFlags.Instance);
				rollback.Invoke(form, new object[] { 1, dataModel.GetControl("Vorwort") });
				overall = form.GetActiveTextControl();
				Assert.Contains("Neu", overall.Text);
				Assert.DoesNotContain("Weg", overall.Text);
				Assert.Equal(2, overall.Sections.Count);
				Assert.False(dataModel.IsDirty("Gesamt"));
			}
		}

		[Fact]
		public void ARenamedBlockKeepsItsTabThroughEditingAndIsSavedUnderTheNewName()
		{
			using (TPREditForm form = Open("fenster-umbenennen"))
			{
				// the property grid's rename of "Vorwort"
				MethodInfo rename = typeof(TPREditForm).GetMethod("ChangeControlName", BindingFlags.NonPublic | BindingFlags.Instance);
				// ChangeControlName takes the new name first and the old one second, and returns
				// true when the rename succeeds.
				Assert.True((bool)rename.Invoke(form, new object[] { "Anrede", "Vorwort" }));
				TabControl tabs = Tabs(form);
				// Visiting tabs 1 and 2 ends on the overall view, which is expected to start with
				// the new name followed by the block's description.
				foreach (int tab in new[] { 1, 2 })
				{
					tabs.SelectedIndex = tab;
					Application.DoEvents();
				}
				Assert.StartsWith("Anrede: Anschreiben", form.GetActiveTextControl().Text);
				tabs.SelectedIndex = 0;
				Application.DoEvents();
				// An edit in tab 0 marks it "Anrede*", which shows the tab is still bound to the
				// renamed block.
				form.GetActiveTextControl().Selection.Text = "Neu ";
				Assert.Equal("Anrede*", tabs.TabPages[0].Text);

				Call(form, "ribbonOrbMenuItemRtxSave_Click");
				Wait(form);
				string saved = System.IO.File.ReadAllText(Path.Combine(Path.GetDirectoryName(Get<DataModel>(form, "dataModel").CurrentDocument), "BEISPIEL.RTX"));
				Assert.Contains("Name=\"Anrede\"", saved);
				Assert.Contains("Neu Sehr", Encoding.UTF8.GetString(Get<DataModel>(form, "dataModel").GetControlData("Anrede")));
			}
		}

		[Fact]
		public void SavingWorksWithAllTabsHidden()
		{
			using (TPREditForm form = Open("fenster-ohne-reiter"))
			{
				RibbonCheckBox blocks = Get<RibbonCheckBox>(form, "ribbonCheckBoxControls");
				RibbonCheckBox overall = Get<RibbonCheckBox>(form, "ribbonCheckBoxOverallView");
				// Checked is set before each handler is called, so the handler reads the new
				// state. With both unchecked no tab remains, and saving must work without any
				// active block tab.
				blocks.Checked = false;
				Call(form, "ribbonCheckBoxControls_CheckBoxCheckChanged");
				overall.Checked = false;
				Call(form, "ribbonCheckBoxOverallView_CheckBoxCheckChanged");
				Assert.Equal(0, Tabs(form).TabCount);

				Call(form, "ribbonOrbMenuItemRtxSave_Click");
				Wait(form);
				Assert.Empty(Get<DataModel>(form, "dataModel").Errors);
			}
		}

		[Fact]
		public void ClosingATabHidesItsBlockAndShowsTheNextTab()
		{
			using (TPREditForm form = Open("fenster-schliessen"))
			{
				TabControl tabs = Tabs(form);
				tabs.SelectedIndex = 0;
				Application.DoEvents();
				// clickedTab is normally set by the tab's context menu; here it names tab 0.
				typeof(TPREditForm).GetField("clickedTab", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, 0);
				Call(form, "closeTabMenuItem_Click");
				Wait(form);

				// Closing a tab only hides its block (designVisible false). The next block moves
				// to position 0 and is shown.
				Assert.False(Get<DataModel>(form, "dataModel").GetControl("Vorwort").designVisible);
				Assert.Equal("Position", tabs.TabPages[0].Text);
				Assert.True(tabs.SelectedTab.Visible);
			}
		}

		[Fact]
		public void ZoomAppliesToTheActiveTabAndGoesWithTheNextOne()
		{
			using (TPREditForm form = Open("fenster-zoom"))
			{
				TabControl tabs = Tabs(form);
				tabs.SelectedIndex = 0;
				Application.DoEvents();
				// The zoom handler reads the percentage from the sender's Tag, so a new
				// RibbonButton with Tag "200" serves as the menu item.
				RibbonButton item = new RibbonButton();
				item.Tag = "200";
				form.GetType().GetMethod("ribbonButtonLayoutZoom_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { item, EventArgs.Empty });
				Assert.Equal(200, form.GetActiveTextControl().ZoomFactor);

				// Switching tabs carries the zoom over to the newly active text control.
				tabs.SelectedIndex = 1;
				Application.DoEvents();
				Assert.Equal(200, form.GetActiveTextControl().ZoomFactor);
			}
		}

		[Fact]
		public void UndoAndRedoOfAnEdit()
		{
			using (TPREditForm form = Open("fenster-rueckgaengig"))
			{
				Tabs(form).SelectedIndex = 1;
				Application.DoEvents();
				TXTextControl.TextControl text = form.GetActiveTextControl();
				string before = text.Text;
				// The text is inserted at the caret. After redo the text is expected to start with
				// it.
				text.Selection.Text = "Neu";
				Application.DoEvents();

				Call(form, "ribbonButtonUndo_Click");
				Assert.Equal(before, text.Text);
				Call(form, "ribbonButtonRedo_Click");
				Assert.StartsWith("Neu", text.Text);
			}
		}

		[Fact]
		public void QuittingWithoutSavableChangesClosesAndKeepsTheWindowSettings()
		{
			using (TPREditForm form = Open("fenster-beenden"))
			{
				// The settings file is deleted first, so if it exists after quitting, it was
				// written while closing.
				string settings = Path.Combine(Path.GetTempPath(), "tpredit-tests", "appdata", "NORLELIN_Software_GmbH", "teamBAU", "TPREdit", "settings.xml");
				System.IO.File.Delete(settings);
				// read-only (/RO): changes are not asked for
				Get<DataModel>(form, "dataModel").SetDirty();
				Get<RuntimeConfig>(form, "runtimeConfig").readOnly = true;

				Call(form, "ribbonOrbMenuItemQuit_Click");
				Application.DoEvents();
				Assert.True(form.IsDisposed);
				Assert.True(System.IO.File.Exists(settings));
			}
		}

		[Fact]
		public void OptionsKeepTheCopyWatermarkSettingThatTheExportOfCopiesReads()
		{
			using (TPREditForm form = Open("optionen", ExampleData))
			{
				Modal(() => Call(form, "ribbonOrbMenuItemOptions_Click"), dialog =>
				{
					// Clearing the box is kept in localSettings. Since true is passed as the
					// default, the assert only passes if false was actually stored.
					Get<CheckBox>(dialog, "checkBoxCopyWatermark").Checked = false;
					Get<Button>(dialog, "okButton").PerformClick();
				});
				RuntimeConfig runtimeConfig = Get<RuntimeConfig>(form, "runtimeConfig");
				Assert.False(runtimeConfig.localSettings.GetBoolParameter("StartConfig.copyWatermark", true));

				// as /PDF: with /PRINT:2: without the copy watermark and a copy field no marked copy is written
				runtimeConfig.commandLine.print = 2;
				DataModel dataModel = Get<DataModel>(form, "dataModel");
				dataModel.ExportType = TXTextControl.StreamType.AdobePDF;
				dataModel.ExportPath = Path.Combine(Path.GetDirectoryName(dataModel.CurrentDocument), "kopien.pdf");
				// PREVIEW and FILEEXPORT together build the preview and export it to ExportPath.
				// The copy file beside it, with the "-Kopie.pdf" ending, is expected to be absent.
				dataModel.Process(DataModel.PREVIEW | DataModel.FILEEXPORT);
				Assert.True(System.IO.File.Exists(dataModel.ExportPath));
				Assert.False(System.IO.File.Exists(dataModel.ExportPath.Replace(".pdf", "-Kopie.pdf")));
			}
		}

		[Fact]
		public void LeavingThePreviewBringsBackTheEditingTabsAndRibbon()
		{
			using (TPREditForm form = Open("vorschau-bearbeiten", runtimeConfig =>
			{
				// With notify and a data file given, the form opens in its preview state:
				// flat-button tabs, the Start ribbon tab shown and Home hidden.
				runtimeConfig.commandLine.notify = 1000;
				ExampleData(runtimeConfig);
			}))
			{
				TabControl tabs = Tabs(form);
				Assert.Equal(TabAppearance.FlatButtons, tabs.Appearance);
				Assert.True(Get<RibbonTab>(form, "ribbonTabStart").Visible);
				Assert.False(Get<RibbonTab>(form, "ribbonTabHome").Visible);

				// The edit handler restores the editing layout. The normal tabs return with the
				// block tabs first, the Home and Advanced tabs show, and the first block's
				// ReportControl is no longer read-only.
				Call(form, "ribbonButtonPreviewEdit_Click");
				Assert.Equal(TabAppearance.Normal, tabs.Appearance);
				Assert.False(Get<RibbonTab>(form, "ribbonTabStart").Visible);
				Assert.True(Get<RibbonTab>(form, "ribbonTabHome").Visible && Get<RibbonTab>(form, "ribbonTabAdvanced").Visible);
				Assert.Equal(new[] { "Vorwort", "Position" }, tabs.TabPages.Cast<TabPage>().Take(2).Select(x => x.Text));
				Assert.False(Get<bool>(tabs.TabPages[0].Controls[0], "readOnly"));
			}
		}

		[Fact]
		public void TableActionsWithTheInputPositionOutsideATableChangeNothing()
		{
			using (TPREditForm form = Open("tabelle-ohne"))
			{
				TXTextControl.TextControl text = form.GetActiveTextControl();
				string before = text.Text;
				// After opening, the caret of this example lies outside any table. Each table
				// handler runs in turn and must leave the text unchanged without throwing.
				foreach (string action in new[] { "AddColumnLeft", "AddColumnRight", "AddRowAbove", "AddRowBelow", "RemoveRow", "RemoveColumn", "Split" })
				{
					Call(form, "ribbonButtonFormatTable" + action + "_Click");
				}
				Assert.Equal(before, text.Text);
			}
		}

		[Fact]
		public void ThePrintDialogTakesTheCopiesOfTheSwitch()
		{
			using (TPREditForm form = Open("drucken-exemplare", runtimeConfig =>
			{
				runtimeConfig.commandLine.print = 150;
				ExampleData(runtimeConfig);
			}))
			{
				Call(form, "ribbonButtonPreviewCreate_Click");
				Wait(form);
				// Wait runs inside the action, so any job that printing starts finishes before
				// Modal returns. The single modal dialog must be PageSettings, with its copies
				// field taken from the print switch.
				List<Form> dialogs = Modal(() =>
				{
					Call(form, "ribbonButtonPreviewPrint_Click");
					Wait(form);
				}, dialog =>
				{
					Assert.Equal(150, Get<NumericUpDown>(dialog, "numericUpDownExemplare").Value);
					dialog.Close();
				});
				Assert.IsType<PageSettings>(Assert.Single(dialogs));
			}
		}

		[Fact]
		public void PageFormatChangesTheReportAndTheSavedRtx()
		{
			using (TPREditForm form = Open("seite"))
			{
				Modal(() => Call(form, "ribbonButtonFormatPage_Click"), dialog =>
				{
					// Choosing A5 and a left margin of 30 sets the system format's width to 148.
					// The saved RTX is expected to carry them as Groesse and Rand attributes.
					Get<ComboBox>(dialog, "comboBoxFormat").SelectedItem = "A5 (148 x 210mm)";
					Get<NumericUpDown>(dialog, "marginLeft").Value = 30;
					Get<Button>(dialog, "okButton").PerformClick();
				});
				DataModel dataModel = Get<DataModel>(form, "dataModel");
				Assert.Equal(148, dataModel.UserReport.System.format.page.size.width);

				Call(form, "ribbonOrbMenuItemRtxSave_Click");
				Wait(form);
				string saved = System.IO.File.ReadAllText(Path.Combine(Path.GetDirectoryName(dataModel.CurrentDocument), "BEISPIEL.RTX"));
				Assert.Contains("<Rand Links=\"30\"", saved);
				Assert.Contains("<Groesse Breite=\"148\" Hoehe=\"210\"", saved);
			}
		}

		[Fact]
		public void ATextWatermarkReachesTheReportAndThePreview()
		{
			// the dialog takes the mode from the program's runtime configuration
			RuntimeConfig.Instance.editMode = EditMode.Entwickler;
			using (TPREditForm form = Open("hintergrund", ExampleData))
			{
				// A preview exists before the watermark dialog opens. Afterwards the active text
				// control must show the watermark, and a second preview must carry it in
				// PreviewData.
				Call(form, "ribbonButtonPreviewCreate_Click");
				Wait(form);
				Modal(() => Call(form, "ribbonButtonFormatWatermark_Click"), dialog =>
				{
					Get<RadioButton>(dialog, "radioButtonTypeText").Checked = true;
					Get<ComboBox>(dialog, "comboBoxText").SelectedItem = "Vertraulich";
					Get<Button>(dialog, "okButton").PerformClick();
				});
				DataModel dataModel = Get<DataModel>(form, "dataModel");
				// The "Vertraulich" entry is stored as ImageText.Secret.
				Assert.Equal(TPREdit.Xml.Watermark.ImageText.Secret, dataModel.UserReport.System.watermark.textText);
				Assert.True(WatermarkUtils.ContainsWatermark(form.GetActiveTextControl()));

				Call(form, "ribbonButtonPreviewCreate_Click");
				Wait(form);
				TXTextControl.ServerTextControl preview = new TXTextControl.ServerTextControl();
				// The ServerTextControl is created before SetData loads the preview bytes into it
				// for the watermark check.
				preview.Create();
				TextControlUtils.SetData("Vorschau", preview, dataModel.PreviewData, null);
				Assert.True(WatermarkUtils.ContainsWatermark(preview));
			}
		}

		[Fact]
		public void UsageListsEachBlockOfThePreviewWithItsCount()
		{
			using (TPREditForm form = Open("verwendung", ExampleData))
			{
				Call(form, "ribbonButtonPreviewCreate_Click");
				Wait(form);
				string[] rows = null;
				Modal(() => Call(form, "ribbonButtonControlUsages_Click"), dialog =>
				{
					// Columns 1 and 6 of each row give the block name and its "n von m" count.
					// Position appears twice because the preview holds two positions.
					rows = Get<ListView>(dialog, "listView").Items.Cast<ListViewItem>().Select(x => x.SubItems[1].Text + " " + x.SubItems[6].Text).ToArray();
					dialog.Close();
				});
				Assert.Equal(new[] { "Vorwort 1 von 1", "Position 1 von 2", "Position 2 von 2" }, rows);
			}
		}

		[Fact]
		public void ABlockSwitchedOffLosesItsTabAndIsSavedInvisible()
		{
			using (TPREditForm form = Open("bausteine-anzeigen"))
			{
				Modal(() => Call(form, "ribbonButtonViewControls_Click"), dialog =>
				{
					// Unchecking item 0 switches Vorwort off. It loses its tab, and the saved RTX
					// keeps it with Sichtbar="false".
					Get<CheckedListBox>(dialog, "checkedListBox").SetItemChecked(0, false);
					Get<Button>(dialog, "okButton").PerformClick();
				});
				Assert.DoesNotContain("Vorwort", Tabs(form).TabPages.Cast<TabPage>().Select(x => x.Text));

				Call(form, "ribbonOrbMenuItemRtxSave_Click");
				Wait(form);
				Assert.Contains("Name=\"Vorwort\" Beschreibung=\"Anschreiben\" Index=\"0\" DatenArt=\"1000\" DatenArtBez=\"DAVORWORT\" Typ=\"Content\" Sichtbar=\"false\"",
					System.IO.File.ReadAllText(Path.Combine(Path.GetDirectoryName(Get<DataModel>(form, "dataModel").CurrentDocument), "BEISPIEL.RTX")));
			}
		}

		[Fact]
		public void ThePreviewTakesItsRowsFromTheOpenedDataFileUntilItIsClosed()
		{
			using (TPREditForm form = Open("datendatei"))
			{
				DataModel dataModel = Get<DataModel>(form, "dataModel");
				string data = Path.Combine(Path.GetDirectoryName(dataModel.CurrentDocument), "BEISPIEL+BEISPIEL.RTX-DAT");
				// The open handler shows openFileDialog modally. Under Mono that dialog is a form,
				// so answer types the path into its private combo box and presses its open button.
				Modal(() => Call(form, "ribbonButtonOpenData_Click"), dialog =>
				{
					// the file name typed into Mono's file dialog, then its open button
					FileDialog fileDialog = Get<OpenFileDialog>(form, "openFileDialog");
					BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
					((Control)typeof(FileDialog).GetField("fileNameComboBox", flags).GetValue(fileDialog)).Text = data;
					((Button)typeof(FileDialog).GetField("openSaveButton", flags).GetValue(fileDialog)).PerformClick();
				});
				Call(form, "ribbonButtonPreviewCreate_Click");
				Wait(form);
				Assert.Contains("Schrauben M8", Encoding.UTF8.GetString(dataModel.PreviewData));

				// without a data file the preview reads the database, which none is given here
				Call(form, "ribbonButtonCloseData_Click");
				// With the data file closed, creating the preview raises an error dialog, which
				// answer closes, and PreviewData stays null.
				Modal(() =>
				{
					Call(form, "ribbonButtonPreviewCreate_Click");
					Wait(form);
				}, dialog => dialog.Close());
				Assert.Null(dataModel.PreviewData);
			}
		}

		[Fact]
		public void ProtocolDialogSetsTheLogLevelAndKeepsItAsStartValue()
		{
			RuntimeConfig runtimeConfig = ModelTests.Runtime(EditMode.Entwickler);
			runtimeConfig.localSettings = new Xml.LocalSettings();
			// Checking a level radio button changes log4net's level at once. buttonLevelDefault
			// stores the level in effect, "DEBUG", under "System.LogLevel" in localSettings.
			using (ProtocolDialog dialog = new ProtocolDialog(runtimeConfig, new DataModel(runtimeConfig)))
			{
				dialog.Show();
				Get<RadioButton>(dialog, "radioButtonLevelDebug").Checked = true;
				Assert.Equal(log4net.Core.Level.Debug, Common.LogUtils.GetLogLevel());
				Get<Button>(dialog, "buttonLevelDefault").PerformClick();
				Assert.Equal("DEBUG", runtimeConfig.localSettings.GetParameter("System.LogLevel"));
				Get<RadioButton>(dialog, "radioButtonLevelWarn").Checked = true;
				Assert.Equal(log4net.Core.Level.Warn, Common.LogUtils.GetLogLevel());
			}
		}
	}
}
