/*
 * Integration tests that need a PostgreSQL server reachable with ConnectionString and a Scripts
 * folder in the test output whose .sql files are 001.sql and 002.sql. They cover the embedded
 * assemblies, the form's click path and the command-line entry point.
 */
using Migrant.Lib.Forms.Running;
using Migrant.Runner;
using Npgsql;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Migrant.Tests
{
    public class MigrantTests
    {
        private const string ConnectionString = "Host=localhost;Username=postgres;Password=postgres";

        [Fact]
        public void ExeHoldsItsDependencies()
        {
            foreach (var name in new[] { "Migrant.Lib", "Npgsql" })
            {
                // Each name must map to stored bytes that load as an assembly with that same
                // simple name.
                Assert.Equal(name, Assembly.Load(Dependencies.RetrieveBinary($"{name}.dll")).GetName().Name);
            }
            Assert.False(Dependencies.Exists("Unknown.dll"));
        }

        [Fact]
        public void WindowRunsScripts()
        {
            var form = new ScriptRunnerMainForm();
            form.Show();
            var log = form.Controls.OfType<ListBox>().Single();
            var run = form.Controls.OfType<Button>().Single();
            run.PerformClick();
            // With the text box still empty, the run fails before any script executes, so the log
            // holds only the error message.
            Assert.Single(log.Items);
            form.Controls.OfType<TextBox>().Single().Text = ConnectionString;
            run.PerformClick();
            // Skip(1) drops that first error line, leaving the two script names the second click
            // logged in order.
            Assert.Equal(new[] { "001.sql", "002.sql" }, log.Items.Cast<string>().Skip(1));
        }

        [Fact]
        public void CommandLineRunsScripts()
        {
            using (var connection = new NpgsqlConnection(ConnectionString))
            {
                connection.Open();
                // Dropping the table first means the select below succeeds only if Installer.Main
                // recreated it and inserted a row with id 1.
                new NpgsqlCommand("drop table if exists migrant", connection).ExecuteNonQuery();
                Installer.Main(new[] { ConnectionString });
                Assert.Equal(1, new NpgsqlCommand("select id from migrant", connection).ExecuteScalar());
            }
        }
    }
}
