/*
 * Read-only description of one task: its id, name, the resource it works on, whether it is working
 * or queued, and its priority. Download entry details list these tasks alongside the entry's
 * providers.
 */
using System;

namespace MDownloader.Engine.Common {
	public sealed class TaskInfo {
		private readonly Guid id;
		private readonly string name;
		private readonly Resource resource;
		private readonly TaskStatus status;
		private readonly TaskPriority priority;

		public TaskInfo(Guid id, string name, Resource resource, TaskStatus status, TaskPriority priority) {
			this.id = id;
			this.name = name;
			this.resource = resource;
			this.status = status;
			this.priority = priority;
		}

		public Guid Id { get { return id; } }
		public string Name { get { return name; } }
		public Resource Resource { get { return resource; } }
		public TaskStatus Status { get { return status; } }
		public TaskPriority Priority { get { return priority; } }
	}
}
