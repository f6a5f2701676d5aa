/*
 * Reads and writes report tasks and their related rows through an Entity Framework 6 context. Each
 * public method opens its own ReportConfigContext2005 on the shared connectionString and saves its
 * changes before the context is disposed. Task emails are stored comma-separated: on write the
 * first element of emailSeparator is turned into commas, and on read the commas are turned back.
 * Deleting a task is either a soft delete that marks the row, or a permanent delete that first
 * removes its dependent rows. Column listings combine names for one language with default
 * positions for the report type, which a task's custom positions can override.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Objects;
using System.Globalization;
using System.Linq;
using System.Security;
using System.Security.Principal;
using AutoMapper;
using ReportingConfig.DataAccess.EF6.DbModel2005;
using ReportingConfig.ModelsAndContracts.Contracts;
using ReportingConfig.ModelsAndContracts.ModelsDto;
using Gurock.SmartInspect;
using Task = ReportingConfig.DataAccess.EF6.DbModel2005.Task;

namespace ReportingConfig.DataAccess
{
	public partial class DataAcces : IDataAccess
	{
		public void UpdateConnectionConfig(ConnectionConfigDto connectionConfig)
		{
			using (ReportConfigContext2005 context = new ReportConfigContext2005(connectionString))
			{
				// An unknown ID makes the whole call a silent no-op, since nothing is changed or
				// saved.
				var dbConnectionConfig = context.ConnectionConfigs.FirstOrDefault(cc => cc.ID == connectionConfig.ID);
				if (dbConnectionConfig != null)
				{
					dbConnectionConfig.TableName = connectionConfig.TableName;
					dbConnectionConfig.LinkServerName = connectionConfig.LinkServerName;
					dbConnectionConfig.DatabaseName = connectionConfig.DatabaseName;
					context.SaveChanges();
				}
			}
		}

		public void UpdateViews(string connectionType)
		{
			using (ReportConfigContext2005 context = new ReportConfigContext2005(connectionString))
			{
				context.UpdateViews(connectionType);
			}
		}

		public void AssignDefaultLanguage(int reportId)
		{
			using (ReportConfigContext2005 context = new ReportConfigContext2005(connectionString))
			{
				var report = context.ReportConfigs.FirstOrDefault(rc => rc.ReportConfig_ID == reportId);
				// Language_ID 1 is the fixed default language, the same ID that AddTask uses when
				// languageId is 0.
				var language = context.Languages.FirstOrDefault(l => l.Language_ID == 1);
				if (report != null && language != null)
				{
					report.Languages.Add(language);
					context.SaveChanges();
				}
			}
		}

		public int AddTask(int reportId, int languageId, string taskName, string taskEmails, string nameInTaskPlanner, DateTime? creationDate, string range, int rangeCode, string pdfTemplate, string htmlTemplate, SecureString pdfPassword, string xmlText, bool withCharts, string taskEmailSubject, string customNamePrefix, int intervalValue, bool withLegend, bool joinTransferredCalls)
		{
			using (ReportConfigContext2005 context = new ReportConfigContext2005(connectionString))
			{
				// Emails that are null or empty are stored unchanged. Otherwise, if
				// emailSeparator[0] is ';', then "a@x;b@y; " becomes "a@x,b@y" once trailing
				// commas and spaces are trimmed.
				var t = new Task
				{
					Name = taskName,
					TaskEmails = string.IsNullOrEmpty(taskEmails) ? taskEmails : taskEmails.Replace(emailSeparator[0], ',').TrimEnd(new[] { ',', ' ' }),
					TaskEmailSubject = taskEmailSubject,
					NameInTaskPlanner = nameInTaskPlanner,
					CreationDate = creationDate,
					Range = range,
					RangeCode = rangeCode,
					ReportConfig_ID = reportId,
					PDFTemplate = pdfTemplate,
					HTMLTemplate = htmlTemplate,
					Language_ID = (languageId == 0 ? 1 : languageId),
					PDFPassword = this.SecurePasswodToBase64(pdfPassword),
					XmlText = xmlText,
					WithCharts = withCharts,
					CustomNamePrefix = customNamePrefix,
					IntervalValue = intervalValue,
					WithLegend = withLegend,
					JoinTransferredCalls = joinTransferredCalls
				};
				context.Tasks.Add(t);
				context.SaveChanges();
				// Task_ID is read only after SaveChanges, which fills in the key the store
				// generated for the inserted row.
				return t.Task_ID;
			}
		}

		/// <summary>
		/// This overload differs only in also setting DataProtectionDelete; the other overload
		/// leaves that property at its default.
		/// </summary>
		public int AddTask(int reportId, int languageId, string taskName, string taskEmails, string nameInTaskPlanner, DateTime? creationDate, string range, int rangeCode, string pdfTemplate, string htmlTemplate, SecureString pdfPassword, string xmlText, bool withCharts, string taskEmailSubject, string customNamePrefix, int intervalValue, bool withLegend, bool joinTransferredCalls, bool dataProtectionDelete)
		{
			using (ReportConfigContext2005 context = new ReportConfigContext2005(connectionString))
			{
				var t = new Task
				{
					Name = taskName,
					TaskEmails = string.IsNullOrEmpty(taskEmails) ? taskEmails : taskEmails.Replace(emailSeparator[0], ',').TrimEnd(new[] { ',', ' ' }),
					TaskEmailSubject = taskEmailSubject,
					NameInTaskPlanner = nameInTaskPlanner,
					CreationDate = creationDate,
					Range = range,
					RangeCode = rangeCode,
					ReportConfig_ID = reportId,
					PDFTemplate = pdfTemplate,
					HTMLTemplate = htmlTemplate,
					Language_ID = (languageId == 0 ? 1 : languageId),
					PDFPassword = this.SecurePasswodToBase64(pdfPassword),
					XmlText = xmlText,
					WithCharts = withCharts,
					CustomNamePrefix = customNamePrefix,
					IntervalValue = intervalValue,
					WithLegend = withLegend,
					JoinTransferredCalls = joinTransferredCalls,
					DataProtectionDelete = dataProtectionDelete
				};
				context.Tasks.Add(t);
				context.SaveChanges();
				return t.Task_ID;
			}
		}

		public List<TaskDto> GetAllTasks(int reportId)
		{
			using (ReportConfigContext2005 context = new ReportConfigContext2005(connectionString))
			{
				// Soft-deleted tasks are excluded.
				var dbTasks =
					context.Tasks.Where(t => t.ReportConfig_ID == reportId && !t.Deleted).ToList();
				foreach (var dbTask in dbTasks)
				{
					// This changes tracked entities only in memory to give callers the separator
					// form; calling SaveChanges later in this method would write that form back to
					// the database.
					dbTask.TaskEmails = string.IsNullOrEmpty(dbTask.TaskEmails) ? dbTask.TaskEmails : dbTask.TaskEmails.Replace(',', emailSeparator[0]);
				}
				var taskDto = Mapper.Map<List<Task>, List<TaskDto>>(dbTasks);

				foreach (var task in taskDto)
				{
					//execute stored procedure
					//get last execution date
					var dateString = new ObjectParameter("Result", typeof(string));
					// The stored procedure is called once per task, so N tasks cost N extra round
					// trips; its output parameter "Result" becomes LastExecutionDate.
					context.GetLastExecution(task.Task_ID, dateString);
					task.LastExecutionDate = dateString.Value.ToString();
				}
				return taskDto;
			}
		}

		public void UpdateTaskXmlText(int taskId, string xmlText)
		{
			using (ReportConfigContext2005 context = new ReportConfigContext2005(connectionString))
			{
				var task = context.Tasks.FirstOrDefault(t => t.Task_ID == taskId);
				if (task != null)
				{
					task.XmlText = xmlText;
					context.SaveChanges();
				}
			}
		}

		public void DeleteTask(int taskId, bool permanently)
		{
			using (ReportConfigContext2005 context = new ReportConfigContext2005(connectionString))
			{
				var task = context.Tasks.FirstOrDefault(t => t.Task_ID == taskId);
				if (task != null)
				{
					if (permanently)
					{
						// Each navigation collection is copied with ToList before its items are
						// removed, because removing from a collection while enumerating it would
						// throw.
						var columnList = task.Columns.ToList();
						SiAuto.Main.LogCollection(string.Format("Deleting columns from DeleteTask call for task {0}", taskId), columnList);
						foreach (var column in columnList)
						{
							task.Columns.Remove(column);
						}
						var aliases = task.Aliases.ToList();
						foreach (var a in aliases)
						{
							task.Aliases.Remove(a);
						}
						var customPositions = task.CustomPositions.ToList();
						foreach (var customPosition in customPositions)
						{
							task.CustomPositions.Remove(customPosition);
						}
						// Runs are removed before their call history, then the call histories,
						// then the task itself, and one SaveChanges commits the whole permanent
						// delete.
						var callHistories = task.CallHistories.ToList();
						foreach (var callHistory in callHistories)
						{
							var runs = callHistory.Runs.ToList();
							foreach (var run in runs)
							{
								context.Runs.Remove(run);
							}
							context.CallHistories.Remove(callHistory);
						}
						context.Tasks.Remove(task);
						context.SaveChanges();
					}
					else
					{
						// If there is no Windows identity, DeletedBy is recorded as an empty
						// string.
						string userName = string.Empty;
						{
							WindowsIdentity userIdentity = WindowsIdentity.GetCurrent();

							if (userIdentity != null)
							{
								userName = userIdentity.Name;
							}

							task.Deleted = true;
							// The deletion time is stored as an invariant-culture string, so its
							// format does not depend on the server's locale.
							task.DeletedOn = DateTime.Now.ToString(CultureInfo.InvariantCulture);
							task.DeletedBy = userName;
							// For example, a task named "Daily" with planner name "Job1" is
							// renamed "Daily (Job1)".
							task.Name = task.Name + " (" + task.NameInTaskPlanner + ")";
							context.SaveChanges();
						}
					}
				}
			}
		}

		public List<ColumnDto> GetAllColumns(int taskId, int reportId, int languageId)
		{
			using (ReportConfigContext2005 context = new ReportConfigContext2005(connectionString))
			{
				var report =
					context.ReportConfigs.FirstOrDefault(r => r.ReportConfig_ID == reportId);
				if (report == null)
				{
					// Callers must handle null here, which differs from the empty list they get
					// when no columns match.
					return null;
				}
				// Names and positions are both ordered by Column_ID, so the i-th name is paired
				// with the i-th position. The position list must be at least as long as the name
				// list, or the indexing below throws.
				var dbColumnNameList =
					context.ColumnNames.Where(col => col.ReportType_ID == report.ReportType_ID && col.Language_ID == languageId).OrderBy(c => c.Column_ID).ToList();
				var dbColumnPositions =
					context.ColumnPositions.Where(col => col.ReportType_ID == report.ReportType_ID).OrderBy(c => c.Column_ID).ToList();
				
				var mappedGroupDtos = Mapper.Map<List<ColumnName>, List<ColumnDto>>(dbColumnNameList);
				var columnPositionList = dbColumnPositions.Select(tcp => tcp.Position).ToList();

				var task = context.Tasks.FirstOrDefault(t => t.Task_ID == taskId);
				if (task != null)
				{
					
					//if task is not null, we get a list of assigned columns
					var assignedColumnList = task.Columns.Select(c => c.Column_ID).ToList();

					//then we look up the CustomPosition table (customized list of columns by the user)
					var customPositions =
						context.CustomPositions.Where(col => col.Task_ID == taskId).ToList();

					//do the update of the positions for the task
					if (customPositions.Any())
					{
						// Custom positions overwrite Position on the tracked ColumnPosition
						// entities in memory only. No SaveChanges follows, so the defaults in the
						// database stay unchanged.
						foreach (var cusPosition in customPositions)
						{
							var dbColumn =
								dbColumnPositions.FirstOrDefault(c => c.ColumnPosition_ID == cusPosition.ColumnPosition_ID);
							if (dbColumn != null)
							{
								dbColumn.Position = cusPosition.Position;
							}

							//if not empty, we replace the value in the lists that will be mapped with the custom values
						}

						//update position list accordingly
						columnPositionList =
							dbColumnPositions.Select(tcp => tcp.Position).ToList();
					}

					int i = 0;
					foreach (var mappedGroupDto in mappedGroupDtos)
					{
						// If no alias exists for this column name and language, Alias is set to an
						// empty string.
						var pdfColumn =
													task.Aliases.FirstOrDefault(
														a => a.Task_ID == taskId && a.ColumnName_ID == mappedGroupDto.ColumnName_ID && a.ColumnName.Language_ID == languageId);
						mappedGroupDto.Alias = pdfColumn != null ? pdfColumn.Name : string.Empty;

						// Only columns already linked to the task are marked selected.
						if (assignedColumnList.Contains(mappedGroupDto.Column_ID))
						{
							mappedGroupDto.SetSelected(true);
						}
						// For example, with positions [3, 1, 2], names A, B and C get 3, 1 and 2,
						// and sorting below returns B, C, A.
						mappedGroupDto.Position = columnPositionList[i++];
					}

					//retun results mapped and sorted in a list
					return (mappedGroupDtos.OrderBy(c => c.Position)).ToList();
				}
				//else is the creation of a new task, we return all, not checked with the default column positions
				var j = 0;
				// With no task, every column is returned unselected at its default position.
				foreach (var mappedGroupDto in mappedGroupDtos)
				{
					mappedGroupDto.Position = columnPositionList[j++];
				}
				return (mappedGroupDtos.OrderBy(c => c.Position)).ToList();
			}
		}

		public void AssignColumn(int taskId, int columnId)
		{
			using (ReportConfigContext2005 context = new ReportConfigContext2005(connectionString))
			{

				var task = context.Tasks.FirstOrDefault(t => t.Task_ID == taskId);
				// SaveChanges runs even when either lookup failed; in that case nothing is
				// pending, so no row changes.
				var col = context.Columns.FirstOrDefault(c => c.Column_ID == columnId);

				//if task and col are not null, we should be fine, else, nothihng to do
				if (task != null && col != null)
				{
					task.Columns.Add(col);	
				}
				context.SaveChanges();
			}
		}

		public void DeassignColumn(int taskId, int columnId)
		{
			using (ReportConfigContext2005 context = new ReportConfigContext2005(connectionString))
			{
				var task = context.Tasks.FirstOrDefault(t => t.Task_ID == taskId);
				var col = context.Columns.FirstOrDefault(c => c.Column_ID == columnId);
				// The log entry is written before the null check, so a missing column is logged as
				// null.
				SiAuto.Main.LogObject(string.Format("Deleting column from DeassignColumn call for task {0}", taskId), col);
				//if task and col are not null, we should be fine, else, nothing to do
				if (task != null && col != null)
				{
					task.Columns.Remove(col);
				}
				context.SaveChanges();
			}
		}

		/// <summary>
		/// Collects distinct addresses from every task, including soft-deleted ones, in the comma
		/// form they are stored in.
		/// </summary>
		public List<string> GetAllEmails()
		{
			//create a list to return afterwards
			List<string> emailList = new List<string>();
			using (ReportConfigContext2005 context = new ReportConfigContext2005(connectionString))
			{
				var tasks = context.Tasks.Select(t => t.TaskEmails).ToList();
				foreach (var task in tasks)
				{
					if (!string.IsNullOrEmpty(task))
					{
						if (task.Contains(","))
						{
							//if value contains a coma then split and add all values in the list if not they are not already
							//there
							var splittedEmails = task.Split(',');
							foreach (var splittedEmail in splittedEmails)
							{
								// For example, "a,b" and "b,c" give [a, b, c]. Entries are not
								// trimmed, so " b" and "b" count as different addresses.
								if (!string.IsNullOrEmpty(splittedEmail) && !emailList.Contains(splittedEmail))
								{
									emailList.Add(splittedEmail);
								}
							}
						}
						else
						{
							if (!emailList.Contains(task))
							{
								emailList.Add(task);
							}
						}
					}
				}
				return emailList;
			}
		}

		public List<LanguageDto> GetAllLanguages()
		{
			using (ReportConfigContext2005 context = new ReportConfigContext2005(connectionString))
			{
				return Mapper.Map<List<Language>, List<LanguageDto>>(context.Languages.ToList());
			}
		}

		public void DefineAlias(int taskId, int columnId, int reportId, int languageId, string alias)
		{
			using (ReportConfigContext2005 context = new ReportConfigContext2005(connectionString))
			{
				// The task is loaded first because the column name lookup depends on the report
				// type of its ReportConfig.
				var tsk = context.Tasks.FirstOrDefault(t => t.Task_ID == taskId);
				if (tsk == null)
				{
					return;
				}
				var colName =
												context.ColumnNames.FirstOrDefault(cn => cn.Column_ID == columnId && cn.Language_ID == languageId && cn.ReportType_ID == tsk.ReportConfig.ReportType_ID);
				if (tsk == null || colName == null)
				{
					return;
				}
				// Keeps at most one alias per column name per task: an existing alias is renamed,
				// otherwise a new one is added.
				var currentAlias = context.Aliases.FirstOrDefault(a => a.ColumnName_ID == colName.ColumnName_ID && a.Task_ID == taskId);
				if (currentAlias == null)
				{
					tsk.Aliases.Add(new Alias() { ColumnName_ID = colName.ColumnName_ID, Task_ID = taskId, Name = alias });
				}
				else
				{
					currentAlias.Name = alias;
				}
				context.SaveChanges();
			}
		}
	}
}
