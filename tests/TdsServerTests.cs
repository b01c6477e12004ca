using System;
using MySql.Data.MySqlClient;
using WindowsApplication1;
using Xunit;

namespace Tests
{
    // A client of a multi-user install whose TDS server is this machine's MariaDB (.ci/test
    // loads the schema). noIP.txt makes the client check the server by its name, not its IP.
    public class TdsServerTests : ProgramFolder
    {
        private readonly MySqlConnection db = new MySqlConnection("Server=127.0.0.1;User ID=root;Password=DB_PASSWORD_PLACEHOLDER;database=tdsmain");

        public TdsServerTests()
        {
            Write("Settings/TDSTYPE.ini", "MULTIUSER");
            Write("Config/config.xml", "<config><ServerName>127.0.0.1</ServerName></config>");
            Write("noIP.txt", "");
            Write("Settings/MySqlPort.ini", "3306");
            db.Open();
            // Every row inserted here has id -1 or this machine's name, which is what Dispose
            // deletes by, so no row outlives the test.
            Sql("INSERT INTO activeuser (id, computername, IsDefaultActive) VALUES (-1, @v, 0)", DateTime.Now.ToString("yyyyMMdd"));
            Sql("INSERT INTO activeuser (id, computername, IsDefaultActive) VALUES (1, @v, 0)", Environment.MachineName);
            Sql("INSERT INTO activeuser (id, computername, IsDefaultActive) VALUES (-1, @v, 1)", "");
        }

        private void Sql(string sql, string value)
        {
            var cmd = new MySqlCommand(sql, db);
            cmd.Parameters.AddWithValue("@v", value);
            cmd.ExecuteNonQuery();
        }

        public override void Dispose()
        {
            Sql("DELETE FROM activeuser WHERE id = -1 OR computername = @v", Environment.MachineName);
            Sql("DELETE FROM bankdata WHERE bankname LIKE @v", "ServerActive%");
            db.Close();
            base.Dispose();
        }

        [Fact]
        public void RunningServerSetsTheYearFromItsBankdata()
        {
            Sql("INSERT INTO bankdata (bankname) VALUES (@v)", "ServerActive1617");
            Assert.True(cls_static.CheckRegistration());
            Assert.True(cls_static.reg2016);

            Sql("DELETE FROM bankdata WHERE bankname = @v", "ServerActive1617");
            Sql("INSERT INTO bankdata (bankname) VALUES (@v)", "ServerActive1516");
            // The flag is cleared by hand so the asserts below show that reg2015 comes from the
            // new ServerActive1516 row and that reg2016 is not set again.
            cls_static.reg2016 = false;
            Assert.True(cls_static.CheckRegistration());
            Assert.True(cls_static.reg2015);
            Assert.False(cls_static.reg2016);
        }

        [Fact]
        public void ServerOnAnotherPortThanMySqlPortIniCountsAsNotRunning()
        {
            // The server still listens on 3306, so pointing MySqlPort.ini at port 1 must make
            // chheRunningEntry report it as not running.
            Write("Settings/MySqlPort.ini", "1");
            Assert.False((bool)Call(typeof(cls_static), "chheRunningEntry", "127.0.0.1"));
        }
    }
}
