/*
 * Drives CoreFacade, the script engine, against the FTP server started by Device and an MMS unit
 * reached at the device IP. Each test gets a new facade and a new temp folder for its scripts. The
 * constructor empties the report, clears the plus-code rules and records status events. Run writes
 * script lines to a file and executes it, and the checks read the report, the status lines, the
 * execution count or the files on disk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MMSUtils;
using TigerLoaderCore.PublicCore;
using TigerLoaderCoreUtils;
using Xunit;

namespace Tests
{
    public class LoaderCoreTests
    {
        private readonly CoreFacade m_loader = new CoreFacade();
        private readonly string m_folder = Device.NewFolder();
        private readonly List<string> m_status = new List<string>();

        public LoaderCoreTests()
        {
            // Starts each test from an empty report, so GetReport checks see only this test's
            // events.
            m_loader.ClearReport();
            // Plus-code rules are kept by a static manager and persist after a script, as
            // PlusCodeOutsideRulesIsRefused shows. An empty list here stops rules from an earlier
            // test from leaking in; with no rules, SetPlusCode("+A1") is accepted.
            PlusCodeRuleManager.ParsePlusCodeRules(new List<string>());
            m_loader.ReportStatusMessageEvent += m => m_status.Add(m);
            // An update event appends to the latest reported line. For example, "Set order number:
            // HBF123" becomes "Set order number: HBF123 ... OK", which gives one entry, not two.
            // It assumes a report event came first, since with an empty list index -1 throws.
            m_loader.UpdateStatusMessageEvent += m => m_status[m_status.Count - 1] += m;
            // Points the facade's connections at the local device.
            m_loader.SetIP(Device.IP);
        }

        /// <summary>
        /// Every call overwrites the same load.script. Relative file names in a script (fw.bin,
        /// back.bin, load.log) resolve in the script's folder, as the checks on m_folder show.
        /// </summary>
        private bool Run(params string[] lines)
        {
            string script = Path.Combine(m_folder, "load.script");
            File.WriteAllLines(script, lines);
            return m_loader.ExecuteScript(script);
        }

        /// <summary>
        /// Reads through its own MMS connection instead of the facade, so a check sees what really
        /// reached the unit. MMSObject splits the data point into the logical device and variable
        /// name that Read takes.
        /// </summary>
        private static string ReadUnit(string ip, string dataPoint)
        {
            string value = null, message = null;
            MMSConnection connection = new MMSConnection("unit", ip, "", 0);
            connection.Connect(ref message);
            MMSObject point = new MMSObject(dataPoint);
            connection.Read(point.LogicalDevice, point.VariableName, ref value, ref message);
            return value;
        }

        [Fact]
        public void ExecuteScriptLoadsUnitAndWritesLogFile()
        {
            File.WriteAllText(Path.Combine(m_folder, "fw.bin"), "firmware");
            // The remote folder takes the temp folder's name. The FTP root is a different temp
            // folder, so \name\fw\ does not exist there until MkDir creates it.
            string remote = Path.GetFileName(m_folder);
            Assert.True(Run(
                "# load firmware and read it back",
                "OpenFTP ftp1 unit secret",
                "MkDir ftp1 \\" + remote + "\\fw\\",
                "Put ftp1 fw.bin \\" + remote + "\\fw\\fw.bin",
                "Get ftp1 \\" + remote + "\\fw\\fw.bin back.bin",
                "OpenMMS mms1 unit secret 1000",
                "Write mms1 LD0/swRev 2.0",
                "Read mms1 LD0/swRev"), m_loader.GetReport());

            Assert.Equal("firmware", File.ReadAllText(Path.Combine(Device.Root, remote, "fw", "fw.bin")));
            Assert.Equal("firmware", File.ReadAllText(Path.Combine(m_folder, "back.bin")));
            // The script has eight lines, but the comment line is not a command, so all seven
            // commands ran: "7/7".
            Assert.Equal("7/7", m_loader.GetScriptExecutionStatus());
        }

        [Fact]
        public void LoaderProgramWritesLogFileWithBootloaderInfo()
        {
            // The log file names the program's entry assembly, so the loader runs as the example
            // program in a domain of its own.
            string script = Path.Combine(m_folder, "log.script");
            // LogFile names a log file, which is written next to the script.
            File.WriteAllLines(script, new[] { "LogFile load.log", "OpenMMS mms1 unit secret 1000", "Write mms1 LD0/swRev 2.0", "Read mms1 LD0/swRev" });
            // CodeBase is a file URI, and LocalPath turns it into a path ExecuteAssembly accepts.
            string program = new Uri(typeof(LoaderExample.Program).Assembly.CodeBase).LocalPath;
            // The new domain's base is the program's folder, so its dependent assemblies resolve
            // there.
            AppDomain domain = AppDomain.CreateDomain("loader", null, new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(program) });
            // The program takes the script and the IP as arguments and must exit with 0.
            Assert.Equal(0, domain.ExecuteAssembly(program, new[] { script, Device.IP }));
            AppDomain.Unload(domain);

            string log = File.ReadAllText(Path.Combine(m_folder, "load.log"));
            // The value read from LD0/swRev must appear in a BOOTLOADER INFO section after one
            // blank line.
            Assert.Contains("[BOOTLOADER INFO]" + Environment.NewLine + Environment.NewLine + "LD0/swRev: 2.0", log);
            Assert.Contains("LoaderExample", log);
            Assert.Contains("Core Read mms1 succeeded.", log);
        }

        [Fact]
        public void SetValuesReachUnitThroughWriteInfo()
        {
            // Every 127.x.x.x address is loopback, so the unit is still reached locally. The later
            // WriteInfo IP and ReadUnit calls use this address.
            Assert.True(m_loader.SetIP("127.0.0.3"));
            Assert.True(m_loader.SetProdInfo("REF615"));
            Assert.True(m_loader.SetEeprom("0A0B"));
            Assert.True(m_loader.SetPlusCode("+A1"));
            Assert.True(m_loader.SetOrdNum("HBF123"));
            Assert.True(Run(
                "OpenMMS unit u p 1000",
                "WriteInfo unit ProdInfo LD0/prodInfo",
                "WriteInfo unit Eeprom LD0/eeprom",
                "WriteInfo unit PlusCode LD0/plusCode",
                "WriteInfo unit OrdNum LD0/ordNum",
                "WriteInfo unit IP LD0/ip"), m_loader.GetReport());

            Assert.Equal("REF615", ReadUnit("127.0.0.3", "LD0/prodInfo"));
            Assert.Equal("0A0B", ReadUnit("127.0.0.3", "LD0/eeprom"));
            Assert.Equal("+A1", ReadUnit("127.0.0.3", "LD0/plusCode"));
            Assert.Equal("HBF123", ReadUnit("127.0.0.3", "LD0/ordNum"));
            Assert.Equal("127.0.0.3", ReadUnit("127.0.0.3", "LD0/ip"));
        }

        [Fact]
        public void WriteInfoOfValueNeverSetFails()
        {
            // This facade never had Eeprom set, so WriteInfo of it fails and the report names the
            // value.
            Assert.False(Run("OpenMMS unit u p 1000", "WriteInfo unit Eeprom LD0/eeprom"));
            Assert.Contains("Eeprom is not set.", m_loader.GetReport());
        }

        [Fact]
        public void ExecuteCommandRunsOneCommandAndClosesConnections()
        {
            Assert.True(m_loader.ExecuteCommand("OpenFTP ftp1 unit secret"));
            // After a single command, the facade closes all connections.
            Assert.Contains("Core CloseAll succeeded.", m_loader.GetReport());
            // the handle was closed after the command, so it can be opened again
            Assert.True(m_loader.ExecuteCommand("OpenFTP ftp1 unit secret"));
        }

        [Fact]
        public void InvalidCommandFailsValidationAndNothingRuns()
        {
            // ValidateCommand checks the name and argument count without running anything. Put
            // needs a handle, a local name and a remote path, so the two-argument form below
            // fails.
            Assert.True(m_loader.ValidateCommand("Put ftp1 a.bin \\a.bin"));
            Assert.False(m_loader.ValidateCommand("Format ftp1"));
            Assert.False(m_loader.ExecuteCommand("Put ftp1 a.bin"));
            Assert.Contains("argument count mismatch", m_loader.GetReport());
            // The whole script is validated before any line runs, so SetProdInfo on the first line
            // never reaches the report.
            Assert.False(Run("SetProdInfo X", "Put ftp1 a.bin"));
            Assert.DoesNotContain("Core SetProdInfo", m_loader.GetReport());
        }

        [Fact]
        public void FailingCommandStopsScriptAndClosesConnections()
        {
            Assert.False(Run(
                "OpenMMS unit u p 1000",
                "Read unit LD0/neverWritten",
                "Write unit LD0/after 1"));

            // "2/3" counts OpenMMS and the failed Read; Write is never started.
            Assert.Equal("2/3", m_loader.GetScriptExecutionStatus());
            string report = m_loader.GetReport();
            Assert.DoesNotContain("Core Write", report);
            // A failed script still closes its connections, and the MMS disconnect shows in the
            // report.
            Assert.Contains("Disconnected from " + Device.IP, report);
        }

        [Fact]
        public void OpeningOpenHandleFails()
        {
            Assert.False(Run("OpenMMS unit u p 1000", "OpenMMS unit u p 1000"));
            Assert.Contains("Handle unit is already open.", m_loader.GetReport());
        }

        [Fact]
        public void EachScriptIsParsedAgain()
        {
            // A script that fails to parse must leave nothing behind for the next run.
            Assert.False(Run("Format ftp1"));
            Assert.True(Run("SetOrdNum HBF123"), m_loader.GetReport());
            string other = Path.Combine(m_folder, "other.script");
            File.WriteAllLines(other, new[] { "SetEeprom 0A0B", "SetProdInfo REF615" });
            m_status.Clear();
            Assert.True(m_loader.ExecuteScript(other), m_loader.GetReport());
            // A status line reads position/total, then the command, then " ... OK" from the update
            // event.
            Assert.Contains("2/2 SetProdInfo REF615 ... OK", m_status);
            // Commands of the earlier script are not run again.
            Assert.DoesNotContain(m_status, s => s.Contains("SetOrdNum"));
        }

        [Fact]
        public void ScriptWithoutCommandsFails()
        {
            // Comment lines, plus-code lines and blank lines are not commands, so this script has
            // none.
            Assert.False(Run("# nothing", "+A1", ""));
            Assert.Contains("There's no commands in the script.", m_loader.GetReport());
        }

        [Fact]
        public void UnknownCommandInScriptNamesItsLine()
        {
            Assert.False(Run("SetProdInfo X", "# comment", "Format ftp1"));
            Assert.Contains("Unknown command Format on line 3", m_loader.GetReport());
        }

        [Fact]
        public void PlusCodeOutsideRulesIsRefused()
        {
            // Lines starting with + define the allowed plus codes, so +C3 is refused. The rules
            // stay in force after the script ends.
            Assert.False(Run("+A1", "+B2", "SetPlusCode +C3"));
            Assert.True(m_loader.SetPlusCode("+B2"));
            Assert.False(m_loader.SetPlusCode("+C3"));
        }

        [Fact]
        public void UnknownHandleFails()
        {
            Assert.False(m_loader.ExecuteCommand("Exist nope \\a.txt"));
            Assert.Contains("Unknown handle nope.", m_loader.GetReport());
        }

        [Fact]
        public void SupportedCommandsAreCoresCommandsOnly()
        {
            List<string> commands = m_loader.GetSupportedCommands();
            Assert.Contains("OpenFTP", commands);
            Assert.Contains("WriteInfo", commands);
            Assert.Contains("CloseAll", commands);
            // Members inherited from object must not pass as commands.
            foreach (string objectMember in new[] { "ToString", "Equals", "GetHashCode", "GetType" })
            {
                Assert.DoesNotContain(objectMember, commands);
            }
        }

        [Fact]
        public void StatusEventsReportAndUpdate()
        {
            m_status.Clear();
            m_loader.SetOrdNum("HBF123");
            // One report plus its update gives exactly one status entry.
            Assert.Equal(new[] { "Set order number: HBF123 ... OK" }, m_status);
        }

        [Fact]
        public void SilentModeHidesCommandText()
        {
            Assert.True(m_loader.SetSilent());
            m_status.Clear();
            Assert.True(m_loader.ExecuteCommand("SetEeprom SECRET"));
            // After SetSilent, status lines leave out the command's arguments.
            Assert.DoesNotContain(m_status, s => s.Contains("SECRET"));
        }

        [Fact]
        public void ReportKeepsEventsUntilCleared()
        {
            m_loader.SetProdInfo("REF615");
            Assert.Contains("Set product info: REF615 ... OK", m_loader.GetLastEvent());
            Assert.Contains("Core SetProdInfo succeeded.", m_loader.GetReport());
            m_loader.ClearReport();
            Assert.DoesNotContain("REF615", m_loader.GetReport());
            // After ClearReport, GetLastEvent gives an empty string, not null.
            Assert.Equal(string.Empty, m_loader.GetLastEvent());
        }
    }
}
