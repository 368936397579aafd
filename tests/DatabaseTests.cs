/*
 * Tests DataInfo against a SQLite file built fresh for every test. MakeDatabase creates a new
 * temporary folder, makes it the current directory and writes the database inside it, so the
 * relative path that the OleDb classes derive points at that file. It can also run schema.sql and
 * fill Users and contact tables with positional inserts. The tests read the account, class name
 * and row counts back, and check what a database with no tables shows and returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FenveRen.App_code;
using Mono.Data.Sqlite;
using Xunit;

namespace FenveRen.Tests
{
    // DataInfo opens C:\shamelsms\shamelsms_school_network.mdb, which the OleDb stand-in reads
    // as ./shamelsms/shamelsms_school_network.mdb: each test makes it in a folder of its own.
    public class DatabaseTests
    {
        internal static void MakeDatabase(bool withTables, params object[][] users)
        {
            // This overload adds no contact rows.
            MakeDatabase(withTables, new Dictionary<string, int>(), users);
        }

        // Makes the database from src/schema.sql (or with no table), the users' rows in Users
        // and, in each table named, that many contacts.
        internal static void MakeDatabase(bool withTables, Dictionary<string, int> contacts, params object[][] users)
        {
            // A new GUID folder on every call keeps tests from sharing a file. The current
            // directory is process-wide, so these tests cannot run in parallel.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Path.Combine(folder, "shamelsms"));
            Directory.SetCurrentDirectory(folder);
            string file = Path.Combine(folder, "shamelsms", "shamelsms_school_network.mdb");
            // The file has to exist even when there are no tables, because the connection DataInfo
            // uses is opened with FailIfMissing=True.
            SqliteConnection.CreateFile(file);
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + file))
            {
                connection.Open();
                // schema.sql is read from the test binaries' base directory, so it has to be
                // copied to the build output. Without it the queries that DataInfo makes fail.
                if (withTables)
                    using (SqliteCommand command = new SqliteCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")), connection))
                        command.ExecuteNonQuery();
                foreach (object[] user in users) Insert(connection, "Users", user);
                // Each contact row is (i, "n"+i, "96650000000"+i). Groups with 2, for example,
                // gives rows 1 and 2, with numbers 966500000001 and 966500000002. Every table
                // named must therefore have exactly three columns.
                foreach (KeyValuePair<string, int> table in contacts)
                    for (int i = 1; i <= table.Value; i++) Insert(connection, table.Key, i, "n" + i, "96650000000" + i);
            }
        }

        private static void Insert(SqliteConnection connection, string table, params object[] values)
        {
            // One ? is written per value, so three values give "?, ?, ?". The values are bound by
            // position, in order, and their count must match the table's column count.
            string marks = string.Join(", ", values.Select(v => "?"));
            using (SqliteCommand command = new SqliteCommand("INSERT INTO " + table + " VALUES (" + marks + ")", connection))
            {
                foreach (object value in values) command.Parameters.Add(new SqliteParameter { Value = value });
                command.ExecuteNonQuery();
            }
        }

        [Fact]
        public void Class_name_is_stored_and_read_back()
        {
            MakeDatabase(true);
            DataInfo info = new DataInfo();
            info.setClassname("الصف الثالث");
            Assert.Equal("الصف الثالث", info.getClassname());
        }

        [Fact]
        public void Stored_account_gives_user_password_and_sender()
        {
            // Users gets eight values. The assertions expect the second, third and eighth of them
            // back as user name, password and sender.
            MakeDatabase(true, new object[] { 1, "school1", "secret1", "a@b.c", "0500000000", "m", "r", "SCHOOL" });
            DataInfo info = new DataInfo();
            Assert.Equal("school1", info.GetUserName());
            Assert.Equal("secret1", info.GetPassword());
            Assert.Equal("SCHOOL", info.loadSenderNameFromDB());
        }

        [Fact]
        public void Contact_counts_count_the_rows_of_their_tables()
        {
            // GetNoorContacts is expected to be 10, the sum 1 + 2 + 3 + 4 of Students, Executives,
            // Teachers and Parents. Groups, Contacts and Maaref_Students each map to one count,
            // returned as strings.
            MakeDatabase(true, new Dictionary<string, int> { { "Groups", 2 }, { "Contacts", 3 }, { "Students", 1 },
                { "Executives", 2 }, { "Teachers", 3 }, { "Parents", 4 }, { "Maaref_Students", 5 } });
            DataInfo info = new DataInfo();
            Assert.Equal("2", info.GetGroupsCount());
            Assert.Equal("3", info.GetGroupContacts());
            Assert.Equal("10", info.GetNoorContacts());
            Assert.Equal("5", info.GetMaarefContacts());
        }

        [Fact]
        public void Database_error_is_shown_in_MessageBox_Error_and_a_count_answers_zero()
        {
            // With no tables, the Users and Groups queries fail. A WinForms Timer ticks only while
            // a message loop runs, such as that of a modal dialog, so the tick closes each
            // MessageBox_Error and keeps its label text.
            MakeDatabase(false);
            List<string> shown = new List<string>();
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                foreach (MessageBox_Error dialog in Application.OpenForms.OfType<MessageBox_Error>().ToList())
                {
                    shown.Add(dialog.Controls.OfType<Label>().Single().Text);
                    dialog.Close();
                }
            };
            timer.Start();
            DataInfo info = new DataInfo();
            Assert.Equal(string.Empty, info.GetUserName());
            Assert.Equal("0", info.GetGroupsCount());
            timer.Stop();
            // One dialog is expected per failing call, in call order: first the one naming Users,
            // then the one naming Groups.
            Assert.Equal(2, shown.Count);
            Assert.Contains("Users", shown[0]);
            Assert.Contains("Groups", shown[1]);
        }
    }
}
