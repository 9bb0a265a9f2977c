/*
 * Checks the INI helper's section-scoped read and replace rules, and checks how BLL.GetDataSource
 * builds a SQL Server data source from address, instance and port.
 */
using System.IO;
using Xunit;

namespace PosServer.Tests
{
    public class IniAndBllTests
    {
        [Fact]
        public void IniKeysAreReadAndReplacedWithinTheirSection()
        {
            string path = Path.GetTempFileName();
            // The file is deleted right away so the first read sees no file and must return the
            // default.
            File.Delete(path);
            Assert.Equal("def", SIIniFile.GetLocalSysParam("A", "k", "def", path));
            SIIniFile.SetLocalSysParam("A", "k", "1", path);
            SIIniFile.SetLocalSysParam("B", "k", "2", path);
            // Section and key match without regard to case: "a"/"K" replaces "A"/"k", the line
            // takes the new key spelling, and the "[A]" header keeps its first spelling.
            SIIniFile.SetLocalSysParam("a", "K", "3", path);
            Assert.Equal("3", SIIniFile.GetLocalSysParam("A", "k", "def", path));
            Assert.Equal("def", SIIniFile.GetLocalSysParam("B", "x", "def", path));
            Assert.Equal(new[] { "[A]", "K=3", "[B]", "k=2" }, File.ReadAllLines(path));
            File.Delete(path);
        }

        /// <summary>
        /// Values are trimmed, an instance is joined with a backslash, and a port is added after a
        /// comma; for example " db ", " sql ", " 1433 " gives db\sql,1433.
        /// </summary>
        [Theory]
        [InlineData("db", "", "1433", "db,1433")]
        [InlineData("db", "sql", "", "db\\sql")]
        [InlineData(" db ", " sql ", " 1433 ", "db\\sql,1433")]
        public void DataSourceNamesInstanceAndPortWhenGiven(string ip, string inst, string port, string dataSource)
        {
            Assert.Equal(dataSource, BLL.BLL.GetDataSource(ip, inst, port));
        }
    }
}
