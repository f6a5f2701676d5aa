// Stand-in for the Windows Task Scheduler managed wrapper (Microsoft.Win32.TaskScheduler).
// Only the members ReportGenerator's NorderiaHandler calls. The scheduler's folders are
// directories and each registered task is one XML file (<task name>.xml) holding its
// definition, under <LocalApplicationData>\Microsoft.Win32.TaskScheduler\Tasks. Nothing runs
// the tasks; the store only keeps what is registered, as the Windows service would.
namespace Microsoft.Win32.TaskScheduler
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;

    public enum TaskCreation { Create = 2, Update = 4, CreateOrUpdate = 6 }

    public enum TaskLogonType { None, Password, S4U, InteractiveToken, Group, ServiceAccount, InteractiveTokenOrPassword }

    public class TaskService
    {
        public TaskService()
        {
            Directory.CreateDirectory(StorePath);
        }

        /// <summary>The folder that holds this stand-in's task folders and task files.</summary>
        public static string StorePath
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
                    "Microsoft.Win32.TaskScheduler", "Tasks");
            }
        }

        public TaskFolder RootFolder
        {
            get { return new TaskFolder(this, @"\"); }
        }

        /// <summary>A folder that does not exist throws FileNotFoundException.</summary>
        public TaskFolder GetFolder(string folderName)
        {
            var folder = new TaskFolder(this, folderName);
            if (!Directory.Exists(folder.Directory))
            {
                throw new FileNotFoundException("The task folder does not exist.", folderName);
            }
            return folder;
        }

        public TaskDefinition NewTask()
        {
            return new TaskDefinition();
        }
    }

    public class TaskFolder
    {
        private readonly TaskService service;

        internal TaskFolder(TaskService service, string path)
        {
            this.service = service;
            Path = @"\" + (path ?? string.Empty).Trim('\\');
        }

        /// <summary>Folder path inside the scheduler, e.g. \valdaNo\Reporting Services.</summary>
        public string Path { get; private set; }

        internal string Directory
        {
            get
            {
                var parts = Path.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                return System.IO.Path.Combine(new[] { TaskService.StorePath }.Concat(parts).ToArray());
            }
        }

        public IEnumerable<Task> AllTasks
        {
            get
            {
                return System.IO.Directory.GetFiles(Directory, "*.xml")
                    .OrderBy(f => f, StringComparer.OrdinalIgnoreCase)
                    .Select(f => new Task(this, System.IO.Path.GetFileNameWithoutExtension(f), File.ReadAllText(f)))
                    .ToList();
            }
        }

        public TaskFolder CreateFolder(string subFolderName)
        {
            var folder = new TaskFolder(service, Path.TrimEnd('\\') + @"\" + subFolderName.Trim('\\'));
            System.IO.Directory.CreateDirectory(folder.Directory);
            return folder;
        }

        public IEnumerable<Task> GetTasks(Regex filter = null)
        {
            return AllTasks.Where(t => filter == null || filter.IsMatch(t.Name)).ToList();
        }

        /// <summary>CreateOrUpdate replaces a task of the same name; Create fails on one, Update without one.</summary>
        public Task RegisterTaskDefinition(string path, TaskDefinition definition, TaskCreation createType, string userId,
            string password = null, TaskLogonType logonType = TaskLogonType.S4U, string sddl = null)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException("A task needs a name.", "path");
            }
            var file = TaskFile(path);
            if (createType == TaskCreation.Create && File.Exists(file))
            {
                throw new IOException("The task already exists: " + path);
            }
            if (createType == TaskCreation.Update && !File.Exists(file))
            {
                throw new FileNotFoundException("The task does not exist.", path);
            }

            definition.Principal.UserId = userId;
            definition.Principal.LogonType = logonType;
            var xml = definition.XmlText;
            File.WriteAllText(file, xml);
            return new Task(this, path, xml);
        }

        /// <summary>A task that does not exist throws FileNotFoundException.</summary>
        public void DeleteTask(string name)
        {
            var file = TaskFile(name);
            if (!File.Exists(file))
            {
                throw new FileNotFoundException("The task does not exist.", name);
            }
            File.Delete(file);
        }

        private string TaskFile(string name)
        {
            if (name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0 || name.Contains("\\"))
            {
                throw new ArgumentException("The task name is not valid: " + name);
            }
            return System.IO.Path.Combine(Directory, name + ".xml");
        }

        public override string ToString()
        {
            return Path;
        }
    }

    public class Task
    {
        private readonly string xml;

        internal Task(TaskFolder folder, string name, string xml)
        {
            Folder = folder;
            Name = name;
            this.xml = xml;
        }

        public TaskFolder Folder { get; private set; }

        public string Name { get; private set; }

        public string Xml
        {
            get { return xml; }
        }

        public TaskDefinition Definition
        {
            get { return new TaskDefinition { XmlText = xml }; }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
