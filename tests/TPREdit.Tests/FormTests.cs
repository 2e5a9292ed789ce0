using System;
using System.ComponentModel;
using System.IO;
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
		private static T Get<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
		}

		private static void Call(object owner, string handler)
		{
			owner.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, new object[] { owner, EventArgs.Empty });
		}

		/// <summary>
		/// Pumps messages until the background job is done and its completion has run.
		/// </summary>
		private static void Wait(TPREditForm form)
		{
			BackgroundWorker worker = Get<BackgroundWorker>(form, "loadWorker");
			DateTime end = DateTime.Now.AddSeconds(30);
			do
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(20);
			}
			while (worker.IsBusy && DateTime.Now < end);
			for (int i = 0; i < 20; i++)
			{
				Application.DoEvents();
				System.Threading.Thread.Sleep(5);
			}
		}

		/// <summary>
		/// Starts the editor as Start does, with a copy of the example on the command line. The window settings go to
		/// a folder of the test area.
		/// </summary>
		private static TPREditForm Open(string name)
		{
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Path.GetTempPath(), "tpredit-tests", "appdata"));
			RuntimeConfig runtimeConfig = ModelTests.Runtime(EditMode.Entwickler);
			runtimeConfig.localSettings = new Xml.LocalSettings();
			runtimeConfig.commandLine.document = ModelTests.CopyExample(name);
			TPREditForm form = new TPREditForm(runtimeConfig);
			form.Show();
			Wait(form);
			return form;
		}

		private static TabControl Tabs(TPREditForm form)
		{
			return Get<TabControl>(form, "tabControl");
		}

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
				Assert.Equal(new[] { "Vorwort", "Position", "Gesamt" }, new[] { tabs.TabPages[0].Text, tabs.TabPages[1].Text, tabs.TabPages[2].Text });
				Assert.Equal("TPREdit - BEISPIEL.RTX", form.Text);
				Assert.Contains("Sehr geehrte", ((ReportControl)tabs.TabPages[0].Controls[0]).TextControl.Text);
			}
		}

		[Fact]
		public void OverallViewCommitsAnEditIntoItsBlockAndRollsBackTheNext()
		{
			using (TPREditForm form = Open("gesamt"))
			{
				DataModel dataModel = Get<DataModel>(form, "dataModel");
				TabControl tabs = Tabs(form);
				tabs.SelectedIndex = 2;
				Application.DoEvents();
				TXTextControl.TextControl overall = form.GetActiveTextControl();
				overall.Selection.Start = overall.Sections[2].Start - 2;
				overall.Selection.Text = "Neu";
				Assert.True(dataModel.IsDirty("Gesamt"));

				Call(form, "ribbonButtonChangesCommit_Click");
				Assert.Contains("an:\nNeu</text>", Text(dataModel, "Vorwort"));
				Assert.DoesNotContain("Position", Text(dataModel, "Vorwort"));
				Assert.Equal("Vorwort*", tabs.TabPages[0].Text);

				// "Gesamt > Bausteine > Vorwort" after the question
				overall = form.GetActiveTextControl();
				overall.Selection.Start = overall.Sections[2].Start - 2;
				overall.Selection.Text = "Weg";
				MethodInfo rollback = typeof(TPREditForm).GetMethod("RollbackChangeOverallView", BindingFlags.NonPublic | BindingFlags.Instance);
				rollback.Invoke(form, new object[] { 1, dataModel.GetControl("Vorwort") });
				overall = form.GetActiveTextControl();
				Assert.Contains("Neu", overall.Text);
				Assert.DoesNotContain("Weg", overall.Text);
				Assert.Equal(2, overall.Sections.Count);
				Assert.False(dataModel.IsDirty("Gesamt"));
			}
		}
	}
}
