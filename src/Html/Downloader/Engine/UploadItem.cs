/*
 * Tracks one upload as a set of files and a set of target points, with one link for every file and
 * point pair. Adding a file creates links to all current points, and adding a point creates links
 * to all current files. Removing either one also removes its links, and each change is announced
 * through events. Link events are raised again as item-level LinkChanged or ProgressChanged, and
 * Size, WorkSize and Progress are recomputed on each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Html.Downloader.Engine.Tasks;
using Draridex.Commons.Aspects;
using Draridex.Commons.Downloader.Scheduler;
using MDownloader.Aspects;
using MDownloader.Engine.Common;

namespace Html.Downloader.Engine
{
  internal sealed class UploadItem : Item
  {    
    private readonly List<UploadFile> files;
    private readonly List<UploadItemPoint> points;
    private readonly List<UploadItemLink> links;

    /// <summary>
    /// Key for the task table. As a struct it uses field-wise default equality, so two pairs with
    /// the same file and point hit the same entry.
    /// </summary>
    private struct Pair
    {
      public UploadFile File;
      public UploadItemPoint Point;
    }
    private readonly Dictionary<Pair, ITaskInfo> tasks;

    private UploadStatus status;

    public UploadItem(Guid id, string name) : base(id, name)
    {
      files = new List<UploadFile>();
      points = new List<UploadItemPoint>();
      links = new List<UploadItemLink>();

      tasks = new Dictionary<Pair, ITaskInfo>();
    }

    public event EventHandler ProgressChanged;
    public event EventHandler StatusChanged;
 
    public event EventHandler<ObjectEventArgs<UploadFile>> FileAdded;
    public event EventHandler<ObjectEventArgs<UploadFile>> FileRemoved;
    
    public event EventHandler<ObjectEventArgs<UploadItemPoint>> PointAdded;
    public event EventHandler<ObjectEventArgs<UploadItemPoint>> PointRemoved;
    
    public event EventHandler<ObjectEventArgs<UploadItemLink>> LinkAdded;
    public event EventHandler<ObjectEventArgs<UploadItemLink>> LinkChanged;
    public event EventHandler<ObjectEventArgs<UploadItemLink>> LinkRemoved;

    #region OnSomethingChanged

    /// <summary>
    /// Each raiser checks for null because an event with no subscribers holds no delegate.
    /// </summary>
    private void OnProgressChanged()
    {
      if (ProgressChanged != null)
        ProgressChanged(this, EventArgs.Empty);
    }

    private void OnFileAdded(UploadFile file)
    {
      if (FileAdded != null)
        FileAdded(this, new ObjectEventArgs<UploadFile>(file));
    }

    private void OnFileRemoved(UploadFile file)
    {
      if (FileRemoved != null)
        FileRemoved(this, new ObjectEventArgs<UploadFile>(file));
    }

    private void OnPointAdded(UploadItemPoint point)
    {
      if (PointAdded != null)
        PointAdded(this, new ObjectEventArgs<UploadItemPoint>(point));
    }

    private void OnPointRemoved(UploadItemPoint point)
    {
      if (PointRemoved != null)
        PointRemoved(this, new ObjectEventArgs<UploadItemPoint>(point));
    }

    private void OnLinkAdded(UploadItemLink link)
    {
      if (LinkAdded != null)
        LinkAdded(this, new ObjectEventArgs<UploadItemLink>(link));
    }

    private void OnLinkChanged(UploadItemLink link)
    {
      if (LinkChanged != null)
        LinkChanged(this, new ObjectEventArgs<UploadItemLink>(link));
    }

    private void OnLinkRemoved(UploadItemLink link)
    {
      if (LinkRemoved != null)
        LinkRemoved(this, new ObjectEventArgs<UploadItemLink>(link));
    }

    #endregion

    public override ItemType Type { get { return ItemType.Upload; } }

    [NotifyChanged("StatusChanged")]
    public UploadStatus Status
    {
      get { return status; }
      set
      {
        status = value;
      }
    }

    public long Size
    { get { lock (files) { return files.Select(x => x.Size.GetBytes().Value).Sum(); } } }

    /// <summary>
    /// Counts each file once per point: files of 10 and 20 bytes with three points give (10 + 20) *
    /// 3 = 90.
    /// </summary>
    public long WorkSize
    { get { lock (files) lock (points) { return files.SelectMany(file => points, (file, point) => file.Size.GetBytes().Value).Sum(); } } }

    /// <summary>
    /// Pairs each link with its file by id. A link whose Download is null adds its own Progress,
    /// and a link with a Download counts as the whole file: for a 50-byte file, one link at 20 plus
    /// one with a Download gives 70.
    /// </summary>
    public long Progress
    {
      get
      {
        lock (files)
          lock (links)
            return links.Join(files, link => link.File, file => file.Id, (link, file) => link.Download == null ? link.Progress : file.Size.GetBytes().Value).Sum();
      }
    }

    public UploadFile GetFile(Guid id)
    { lock (files) { return files.FirstOrDefault(x => x.Id == id); } }

    public UploadFile[] GetFiles()
    { lock (files) { return files.ToArray(); } }

    public void AddFile(UploadFile file)
    {
      lock (files)
      {
        files.Add(file);
        // FileAdded fires before the links exist, so handlers see the file without its links.
        OnFileAdded(file);

        // Creates one new link, with a fresh id, for each point already present.
        var data = points.Select(point => new UploadItemLink(Guid.NewGuid(), file.Id, point.Id));
        foreach (var link in data)
          AddLink(link);
      }
    }

    public void RemoveFile(Guid id)
    {
      lock (files)
      {
        var file = files.FirstOrDefault(x => x.Id == id);

        // An unknown id is ignored and no event fires.
        if (file != null && files.Remove(file))
        {
          OnFileRemoved(file);

          var data = links.Where(link => link.File == id);

          // The matches are copied first because RemoveLink changes the list, and enumerating a
          // list while it changes throws.
          foreach (var link in data.ToArray())
            RemoveLink(link);
        }
      }
    }

    public UploadItemPoint GetPoint(Guid id)
    { lock (points) { return points.FirstOrDefault(x => x.Id == id); } }

    public UploadItemPoint[] GetPoints()
    { lock (points) { return points.ToArray(); } }

    public void AddPoint(UploadItemPoint point)
    {
      lock (points)
      {
        points.Add(point);
        OnPointAdded(point);

        // Mirrors AddFile: one link for each file already present.
        var data = files.Select(file => new UploadItemLink(Guid.NewGuid(), file.Id, point.Id));
        foreach (var link in data)
          AddLink(link);
      }
    }

    public void RemovePoint(Guid id)
    {
      lock (points)
      {
        var point = points.FirstOrDefault(x => x.Id == id);

        if (point != null && points.Remove(point))
        {
          OnPointRemoved(point);

          var data = links.Where(link => link.Point == id);

          foreach (var link in data.ToArray())
            RemoveLink(link);
        }
      }
    }

    public UploadItemLink GetLink(UploadFile file, UploadItemPoint point)
    {
      lock (links)
      {
        // Matches on ids and returns null if the pair has no link.
        return links.FirstOrDefault(link => link.File == file.Id && link.Point == point.Id);
      }
    }

    public UploadItemLink[] GetLinks()
    { lock (links) { return links.ToArray(); } }

    /// <summary>
    /// Handlers are attached before LinkAdded fires, so link changes are relayed from then on.
    /// Event handlers run while the links lock is held.
    /// </summary>
    private void AddLink(UploadItemLink link)
    {
      lock (links)
      {
        links.Add(link);
        AttachEvents(link);
        OnLinkAdded(link);
      }
    }

    private void RemoveLink(UploadItemLink link)
    {
      lock (links)
      {
        // Only a link that is actually in the list is detached and announced, so a second removal
        // does nothing.
        if (links.Remove(link))
        {
          DetachEvents(link);
          OnLinkRemoved(link);
        }
      }
    }

    public ITaskInfo[] GetTasks()
    { lock (tasks) { return tasks.Values.ToArray(); } }

    public void AddTask(UploadFile file, UploadItemPoint point, ITaskInfo task)
    {
      lock (tasks)
      {
        var check = new Pair() { File = file, Point = point };

        // The first task stored for a file and point pair stays, and later ones for the same pair
        // are dropped silently.
        if (!tasks.ContainsKey(check))
        {
          tasks.Add(check, task);
        }
      }
    }

    /// <summary>
    /// Removes every pair mapped to this task, looping over a copy so the dictionary can change
    /// during the loop.
    /// </summary>
    public void RemoveTask(ITaskInfo task)
    {
      lock (tasks)
        foreach (var pair in tasks.ToArray())
          if (pair.Value.Equals(task))
            tasks.Remove(pair.Key);
    }

    public bool IsUploading()
    { return Status == UploadStatus.Working; }

    /// <summary>
    /// Unlike IsUploading, this also counts Exporting as working.
    /// </summary>
    public bool IsWorking()
    { return Status == UploadStatus.Working || Status == UploadStatus.Exporting; }

    #region Links event management

    private void AttachEvents(UploadItemLink link)
    {
      // Delete, download and status changes on a link are all reported as the same LinkChanged
      // event.
      link.DeleteChanged += OnLinkChanged;
      link.DownloadChanged += OnLinkChanged;
      link.StatusChanged += OnLinkChanged;

      link.ProgressChanged += OnLinkProgressChanged;
    }

    private void DetachEvents(UploadItemLink link)
    {
      link.DeleteChanged -= OnLinkChanged;
      link.DownloadChanged -= OnLinkChanged;
      link.StatusChanged -= OnLinkChanged;

      link.ProgressChanged -= OnLinkProgressChanged;
    }

    /// <summary>
    /// The cast means these handlers rely on links raising events with themselves as sender.
    /// </summary>
    private void OnLinkChanged(object sender, EventArgs e)
    {
      OnLinkChanged((UploadItemLink)sender);
    }

    /// <summary>
    /// The event carries no data, so listeners read Progress again to get the new total.
    /// </summary>
    private void OnLinkProgressChanged(object sender, EventArgs e)
    {
      OnProgressChanged();
    }

    #endregion
  }
}
