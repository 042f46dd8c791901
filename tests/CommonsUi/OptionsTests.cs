using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using Draridex.Commons.Configuration;
using Draridex.Commons.Forms.Options;
using Xunit;

namespace Tests.CommonsUi
{
	[Collection("CommonsUi")]
	public class OptionsTests : IDisposable
	{
		public sealed class Sample : IConfigurationSection
		{
			private readonly string code;
			public string Value;
			public Sample(string code, string value) { this.code = code; Value = value; }
			/// <summary>
			/// Both samples share Guid.Empty; pages are paired to them by Code in BuildDescription.
			/// </summary>
			public Guid Id { get { return Guid.Empty; } }
			public string Code { get { return code; } }
			public bool HasSubsections() { return false; }
			public IConfigurationSection[] GetSubsections() { return new IConfigurationSection[0]; }
			/// <summary>
			/// No XML is involved: the service below keeps sections in memory.
			/// </summary>
			public void Load(XElement data) { }
			public void Save(XElement data) { }
		}

		public sealed class Settings : ConfigurationBase
		{
			public readonly Sample First = new Sample("FIRST", "one");
			public readonly Sample Second = new Sample("SECOND", "two");
			public Settings() { RegisterSection(First); RegisterSection(Second); }
			protected override Guid GetId() { return Guid.Empty; }
		}

		public sealed class Page : UserControl, IConfigurator<Sample>
		{
			public readonly TextBox Box = new TextBox();
			public bool Fail;
			public Page() { Controls.Add(Box); }
			void IConfigurator<Sample>.Load(Sample section) { Box.Text = section.Value; }
			void IConfigurator<Sample>.Save(Sample section)
			{
				if (Fail)
					throw new InvalidOperationException("bad value");
				section.Value = Box.Text;
			}
		}

		/// <summary>
		/// Keeps the configuration in memory; imports "first|second".
		/// </summary>
		private sealed class Service : IConfigurationService<Settings>
		{
			public readonly Settings Current = new Settings();
			public Settings Persisted;
			public bool Exists() { return true; }
			public Settings GetConfiguration() { return Current; }
			/// <summary>
			/// Records the instance handed over, so tests can check which object was persisted.
			/// </summary>
			public void Persist(Settings configuration) { Persisted = configuration; }
			public Stream Export() { return new MemoryStream(Encoding.UTF8.GetBytes("exported")); }
			public Settings Import(Stream data)
			{
				// Import expects "first|second"; fewer than two parts throws.
				var values = new StreamReader(data).ReadToEnd().Split('|');
				var settings = new Settings();
				settings.First.Value = values[0];
				settings.Second.Value = values[1];
				return settings;
			}
		}

		private sealed class Starter : OptionsStarterBase<Settings>
		{
			public readonly Page First = new Page(), Second = new Page();
			public Starter(Service service) : base(service) { }
			protected override ConfigurationDescription BuildDescription()
			{
				var root = new ConfigurationDescription();
				// The code must match Sample.Code for the page to get that section.
				root.AddChild(new SectionDescription("FIRST", "First", First));
				root.AddChild(new SectionDescription("SECOND", "Second", Second));
				return root;
			}
		}

		private readonly Service service = new Service();
		private readonly Starter starter;
		private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

		public OptionsTests()
		{
			starter = new Starter(service);
			Directory.CreateDirectory(folder);
		}

		public void Dispose()
		{
			Directory.Delete(folder, true);
		}

		private static void Click(Form form, string button)
		{
			Ui.Find<Button>(form, button).PerformClick();
		}

		[Fact]
		public void OpensAPagePerSectionAndSavesOnOk()
		{
			bool confirmed = false;
			Ui.Answer(() => confirmed = starter.Open(null), options =>
			{
				var tree = Ui.Find<TreeView>(options, "tvCategories");
				Assert.Equal(new[] { "First", "Second" }, tree.Nodes.Cast<TreeNode>().Select(x => x.Text));
				Assert.Equal("one", starter.First.Box.Text);
				Assert.Equal("two", starter.Second.Box.Text);

				tree.SelectedNode = tree.Nodes[1];
				// Selecting a node puts its page in the panel as the only control.
				Assert.Same(starter.Second, Ui.Find<Panel>(options, "pnlCategoryContent").Controls.Cast<Control>().Single());
				starter.Second.Box.Text = "deux";
				Click(options, "btnOK");
			});

			Assert.True(confirmed);
			// OK persists the very instance GetConfiguration returned, with the pages' values
			// saved into it.
			Assert.Same(service.Current, service.Persisted);
			Assert.Equal("deux", service.Persisted.Second.Value);
			Assert.Equal("one", service.Persisted.First.Value);
		}

		[Fact]
		public void ExportsAndImportsThroughFileDialogs()
		{
			var exported = Path.Combine(folder, "exported.xml");
			var imported = Path.Combine(folder, "imported.xml");
			File.WriteAllText(imported, "uno|dos");

			bool confirmed = true;
			Ui.Answer(() => confirmed = starter.Open(null), options =>
			{
				Click(options, "btnExport");
				Click(options, "btnImport");
				// Import loads the values into the pages without persisting.
				Assert.Equal("uno", starter.First.Box.Text);
				Assert.Equal("dos", starter.Second.Box.Text);
				Click(options, "btnCancel");
			}, save => Ui.ChooseFile(save, exported), open => Ui.ChooseFile(open, imported));

			// Cancel persists nothing, but the export file was already written.
			Assert.False(confirmed);
			Assert.Null(service.Persisted);
			Assert.Equal("exported", File.ReadAllText(exported));
		}

		/// <summary>
		/// Needs the woven [ExceptionHandled] on OnCommitConfiguration.
		/// </summary>
		[Fact]
		public void PageThatFailsToSaveKeepsTheDialogOpenWithTheError()
		{
			starter.First.Fail = true;
			string error = null, caption = null;
			bool open = false;
			Ui.Answer(() => starter.Open(null), options =>
			{
				Click(options, "btnOK");
				// A failing Save leaves the dialog visible with DialogResult None.
				open = options.Visible && options.DialogResult == DialogResult.None;
				Click(options, "btnCancel");
			}, box =>
			{
				error = Ui.MessageText(box);
				caption = box.Text;
				box.Close();
			});

			Assert.True(open);
			Assert.Equal("bad value", error);
			// The error box is captioned with the dialog's name.
			Assert.Equal("Options", caption);
			Assert.Null(service.Persisted);
		}
	}
}
