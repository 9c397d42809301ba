/*
 * A window for running SQL scripts. It takes a PostgreSQL connection string and, when Run is
 * clicked, opens one connection. It then executes every .sql file in the Scripts folder beside the
 * executable, in sorted path order. Each file name is logged only after its script runs. A failure
 * stops the loop, so later files are skipped, and the click handler adds the exception message to
 * the log.
 */
using Npgsql;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Migrant.Lib.Forms.Running
{
    public class ScriptRunnerMainForm : Form
    {
        public ScriptRunnerMainForm()
        {
            var connectionString = new TextBox { Dock = DockStyle.Top };
            var run = new Button { Text = "Run", Dock = DockStyle.Top };
            var log = new ListBox { Dock = DockStyle.Fill };

            run.Click += (o, a) =>
            {
                try
                {
                    Run(connectionString.Text, name => log.Items.Add(name));
                }
                catch (Exception e)
                {
                    log.Items.Add(e.Message);
                }
            };

            // The Fill-docked log is added first so it is docked last and takes only the space
            // under the two Top-docked controls; the text box, added last, ends up topmost.
            Controls.AddRange(new Control[] { log, run, connectionString });
        }

        public static void Run(string connectionString, Action<string> log)
        {
            using (var connection = new NpgsqlConnection(connectionString))
            {
                connection.Open();

                var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Scripts");
                // Every path shares the folder, so sorting full paths orders by file name, e.g.
                // 001.sql before 002.sql.
                foreach (var file in Directory.GetFiles(folder, "*.sql").OrderBy(f => f))
                {
                    using (var command = new NpgsqlCommand(File.ReadAllText(file), connection))
                    {
                        command.ExecuteNonQuery();
                    }

                    log(Path.GetFileName(file));
                }
            }
        }
    }
}
