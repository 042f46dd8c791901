/*
 * Lets the user query a release database through the module and shows the matching releases in a
 * list that can be grouped and extended. A search builds a query from the filter controls and runs
 * it through the module in a method marked Asynchronous. A MethodSynchronizer-marked completion
 * method then refills the list. The last query and result are kept so that "More" can ask the
 * module to extend that result and append the new items. While a call runs, the IAsynchronous
 * callbacks lock the filter and list, show Break and record the running thread, which also blocks
 * closing.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using Draridex.Commons.Aspects.WinForms.Asynchronousity;
using Draridex.Commons.Aspects.WinForms.ExceptionHandling;
using Draridex.Commons.Aspects.WinForms.Synchronization;
using Draridex.Commons.Extensions;
using MDownloader.Extensibility.Modules.ReleaseDatabase.Engine;
using MDownloader.Extensibility.Modules.ReleaseDatabase.Forms.Commands;

using System.Collections.Generic;
using MDownloader.Extensibility.Components;


namespace MDownloader.Extensibility.Modules.ReleaseDatabase.Forms {
  partial class ReleaseDatabaseForm : Form, IExceptionHandler, IAsynchronous {
    private ReleaseDatabaseModule module;
    private Thread currentThread;
    /// <summary>
    /// Last query and its result, set only after a completed search; Extend needs both, and btnMore
    /// starts disabled so it cannot run before a search has succeeded.
    /// </summary>
    private DatabaseQuery query;
    private DatabaseQueryResult result;

    public ReleaseDatabaseForm(ReleaseDatabaseModule module, ISearchForItComponent searcher) {
      this.module = module;

      InitializeComponent();
      // ---------------------------------------------------------------------------------------------------
      lvReleases.Spring(chTitle);
      // ---------------------------------------------------------------------------------------------------
      ctxReleases.Bind(lvReleases.ToSelector(), ctxReleasesCopy, new CopyCommand(this, lvReleases));
      ctxReleases.Bind(lvReleases.ToSelector(), ctxReleasesSearch, new SearchForItCommand(this, searcher, lvReleases));
      var groupByCategory = new GroupByCategoryCommand(this, lvReleases);
      ctxReleases.Bind(lvReleases.ToSelector(), ctxReleasesGroupByCategory, groupByCategory);
      ctxReleases.Bind(lvReleases.ToSelector(), ctxReleasesGroupByGroup, new GroupByGroupCommand(this, lvReleases));
      // ---------------------------------------------------------------------------------------------------
      this.lvReleases.ListViewItemSorter = new ReleaseComparer();
      // Runs the category grouping once so the list matches the Category menu item, which the
      // designer leaves checked.
      groupByCategory.Execute(null);
    }

    protected override void OnClosing(CancelEventArgs e) {
      // While a thread is recorded the close is cancelled; the |= keeps any cancellation set
      // earlier.
      e.Cancel |= (currentThread != null);

      base.OnClosing(e);
    }

    protected override void OnLoad(EventArgs e) {
      var providerSource = module
        .GetAvailableProviders()
        .OrderBy(provider => provider.Name)
        .Select(provider => new Pair<IReleaseProviderInfo, string>(provider, provider.Name));

      cmbProvider.ValueMember = "Key";
      cmbProvider.DisplayMember = "Value";
      cmbProvider.DataSource = providerSource.ToList();
      // Assumes the module returns at least one provider, since index 0 must exist.
      cmbProvider.SelectedIndex = 0;

      base.OnLoad(e);
    }

    private DatabaseQuery BuildQuery() {
      IReleaseProviderInfo provider = (IReleaseProviderInfo) cmbProvider.SelectedValue;
      string searchText = tbQueryText.Text.Trim();
      string group = cmbGroup.Text;
      // An unchecked date picker means no published filter, passed as null.
      DateTime? published = dtpFilterPublished.Checked ? dtpFilterPublished.Value : (DateTime?) null;

      return new DatabaseQuery(provider, searchText, group, published);
    }

    private ListViewItem BuildItem(Release release) {
      string title = release.Title;
      string category = release.Category;
      string published = release.Published.ToString();
      string group = release.Group;

      // The grouping factory comes from the list's tag; when it is null, items are added without a
      // group.
      IGroupFactory grouper = this.lvReleases.GetTag<IGroupFactory>("GROUP_FACTORY");

      ListViewItem item = new ListViewItem(new[] { title, category, published, group });
      item.Tag = release;

      if (grouper != null) {
        grouper.CreateGroupFor(this.lvReleases.Groups, item);
      }

      return item;
    }

    private void Search() {
      Search(BuildQuery());
    }

    [Asynchronous("Searching...")]
    [ExceptionHandled]
    private void Search(DatabaseQuery query) {
      // The query and result are stored only after OnSearchCompleted returns, so a throwing search
      // leaves the previous pair in place for Extend.
      DatabaseQueryResult result = module.Search(query);
      OnSearchCompleted(result);

      this.query = query;
      this.result = result;
    }

    [MethodSynchronizer]
    [ExceptionHandled]
    private void OnSearchCompleted(DatabaseQueryResult result) {
      // Select is lazy; the items, and any groups, are built when ToArray runs inside the
      // synchronized method.
      IEnumerable<ListViewItem> items = result.GetReleases().Select(entry => BuildItem(entry));

      lvReleases.SuspendLayout();
      lvReleases.Items.Clear();
      lvReleases.Items.AddRange(items.ToArray());
      lvReleases.ResumeLayout();
      // "More" stays available only while the result is not sealed.
      btnMore.Enabled = !result.IsSealed;
    }

    private void Extend() {
      Extend(query);
    }

    [Asynchronous("Searching...")]
    [ExceptionHandled]
    private void Extend(DatabaseQuery query) {
      // The previous result is handed in and the returned one replaces it, so each "More"
      // continues from the last extension.
      DatabaseQueryResult result = module.Extend(query, this.result);
      OnExtendCompleted(result);

      this.result = result;
    }

    [MethodSynchronizer]
    [ExceptionHandled]
    private void OnExtendCompleted(DatabaseQueryResult result) {
      IEnumerable<ListViewItem> items = result.GetReleases().Select(entry => BuildItem(entry));

      lvReleases.SuspendLayout();
      // Unlike a search, the list is not cleared; new items are appended.
      lvReleases.Items.AddRange(items.ToArray());
      lvReleases.ResumeLayout();
      btnMore.Enabled = !result.IsSealed;
    }

    private void OnSearch(object sender, EventArgs e) {
      Search();
    }

    private void OnKeyEnter(object sender, KeyEventArgs e) {
      if (e.KeyCode != Keys.Return)
        return;

      Search();
    }

    private void OnClose(object sender, EventArgs e) {
      Close();
    }

    private void OnBreak(object sender, EventArgs e) {
      if (currentThread != null)
        currentThread.Abort();
    }

    private void OnMore(object sender, EventArgs e) {
      Extend();
    }

    /// <summary>
    /// Unchecking one item raises the other's CheckStateChanged; this flag stops the two handlers
    /// from calling each other back.
    /// </summary>
    private bool checking = false;
    private void OnGroupByCategoryChanged(object sender, EventArgs e) {
      if (!checking) {
        checking = true;

        ctxReleasesGroupByGroup.Checked = false;

        checking = false;
      }
    }

    private void OnGroupByGroupChanged(object sender, EventArgs e) {
      if (!checking) {
        checking = true;

        ctxReleasesGroupByCategory.Checked = false;

        checking = false;
      }
    }

    [MethodSynchronizer]
    void IExceptionHandler.Handle(Exception ex) {
      MessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    [MethodSynchronizer]
    void IAsynchronous.OnStart(string message) {
      this.gbFilter.Enabled = false;
      this.gbReleases.Enabled = false;
      this.btnClose.Enabled = false;
      this.btnBreak.Visible = true;
      this.lblProgress.Text = message;
    }

    /// <summary>
    /// Only records the thread, so Break can abort it and OnClosing can refuse while it runs.
    /// </summary>
    void IAsynchronous.OnTick(Thread thread) {
      this.currentThread = thread;
    }

    [MethodSynchronizer]
    void IAsynchronous.OnComplete() {
      this.gbFilter.Enabled = true;
      this.gbReleases.Enabled = true;
      this.btnClose.Enabled = true;
      this.btnBreak.Visible = false;
      this.lblProgress.ResetText();
      // Clearing the thread allows closing again and makes Break do nothing.
      this.currentThread = null;
      this.lvReleases.Focus();
    }

    private sealed class ReleaseComparer : IComparer {
      public int Compare(object x, object y) {
        Release xx = (Release) ((ListViewItem) x).Tag;
        Release yy = (Release) ((ListViewItem) y).Tag;

        // Negated so later dates sort first; for example, an item published on the 5th compared
        // with one from the 3rd gives -1, placing it above.
        return -DateTime.Compare(xx.Published, yy.Published);
      }
    }
  }
}
