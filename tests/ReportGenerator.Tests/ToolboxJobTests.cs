using System.IO;
using System.Linq;
using Microsoft.Win32.TaskScheduler;
using ReportGenerator.Configuration;
using ReportGenerator.ParametersConfiguration;
using Xunit;

namespace ReportGenerator.Tests
{
    /// <summary>The program's jobs, started as Program starts them: Toolbox.PerformActions(args).</summary>
    public class ToolboxJobTests
    {
        public ToolboxJobTests()
        {
            ProgramFolder.Prepare();
        }

        [Fact]
        public void Configure_WritesTheKeyValuePairIntoTheSettingsFile()
        {
            Assert.Equal("OK", Toolbox.PerformActions(new[] { "-configure", "SomeKey=SomeValue" }));

            Assert.Equal("SomeValue", Configurator.Get("SomeKey"));
            Assert.Contains("key=\"SomeKey\" value=\"SomeValue\"", File.ReadAllText(ProgramFolder.ConfigFile));
        }

        [Fact]
        public void OptionWithoutItsValue_IsInvalidParams()
        {
            Assert.Equal("INVALID_PARAMS", Toolbox.PerformActions(new[] { "-TaskId" }));
        }

        [Fact]
        public void NoAction_IsOk()
        {
            Assert.Equal("OK", Toolbox.PerformActions(new string[0]));
        }

        [Fact]
        public void NorderiaDelete_RemovesTheTaskFromTheSchedulerFolder()
        {
            var folderName = Configurator.Get("NorderiaFolderName");
            var service = new TaskService();
            var folder = service.RootFolder.CreateFolder(folderName);
            folder.RegisterTaskDefinition("ReportGeneratorTestTask", service.NewTask(), TaskCreation.CreateOrUpdate, "SYSTEM", null, TaskLogonType.ServiceAccount, null);

            Assert.Equal("OK", Toolbox.PerformActions(new[] { "-norderia", "-norderia-action=delete", "-TaskName=ReportGeneratorTestTask" }));

            Assert.DoesNotContain(service.GetFolder(folderName).AllTasks, t => t.Name == "ReportGeneratorTestTask");
            // A task that is not there is nothing to delete.
            Assert.Equal("OK", Toolbox.PerformActions(new[] { "-norderia", "-norderia-action=delete", "-TaskName=ReportGeneratorTestTask" }));
        }

        [Fact]
        public void Templates_WithoutTheDatabase_ReturnsItsErrorCode()
        {
            // No SQL Server here: the job stops at the connection and answers through its error path.
            Assert.Equal("INVALID_PARAMS", Toolbox.PerformActions(new[] { "-templates" }));
        }

        [Theory]
        [InlineData(new[] { "-norderia", "-norderia-action=bogus" }, "NORDERIA_ERROR")]
        [InlineData(new[] { "-norderia-" }, "OK")]
        [InlineData(new[] { "-norderia", "-configure", "Order=1" }, "OK")]
        [InlineData(new[] { "-configure", "-reply2email=x" }, "INVALID_PARAMS")]
        [InlineData(new[] { "-TaskId=abc" }, "INVALID_PARAMS")]
        public void OptionParsing(string[] args, string expected)
        {
            // An unknown norderia action fails; a flag ending in '-' is off; configure is checked
            // before norderia whatever the order given; a single-dash key is read as bundled
            // one-letter options; a number that does not parse is invalid.
            Assert.Equal(expected, Toolbox.PerformActions(args));
        }
    }
}
