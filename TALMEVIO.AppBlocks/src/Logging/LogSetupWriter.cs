/*
 * Writes a plain-text summary of the active log setup to a file named after an MD5 hash of the
 * running executable's path. The summary gives that path, the level, whether thread ids are
 * logged, and each provider's own setup details. It returns the path of the written file, or null
 * when any step throws.
 */
using System;
using System.IO;
using System.Text;
using System.Diagnostics;

namespace TALMEVIO.AppBlocks.Logging
{
    public class LogSetupWriter : ILogSetupWriter
    {
        public string WriteSetup(TALMEVIOLog.logLevelEnum logLevel, bool logThreadId,
                                 ILogProvider primaryLog, ILogProvider secondaryLog)
        {
            try
            {
                var assembly = System.Reflection.Assembly.GetEntryAssembly();
                // When there is no entry assembly, the process main module's file name is used
                // instead. Either string feeds the hash, so the same executable maps to the same
                // file name and each run overwrites that file.
                var executingFile = assembly != null
                                        ? assembly.CodeBase
                                        : Process.GetCurrentProcess().MainModule.FileName;
                var simplified = GetSimplified(executingFile);
                var outputFilename = string.Format(@"C:\GARDEVIO\Logs\LogSetup-{0}.txt", simplified);
                var output = new StringBuilder();
                output.AppendLine("This file contains information about log setup for the following application:");
                output.AppendFormat(executingFile);
                output.AppendLine();
                output.AppendFormat("Logging level is: {0}{1}", logLevel, Environment.NewLine);
                output.AppendFormat("Logging thread ID: {0}{1}", logThreadId ? "Yes" : "No", Environment.NewLine);
                output.AppendLine("Primary logger is:");
                primaryLog.AppendSetupInfo(output);
                output.AppendLine("Secondary logger is (used only if primary fails):");
                secondaryLog.AppendSetupInfo(output);

                // The target directory must already exist; otherwise the write throws and the
                // method returns null.
                File.WriteAllText(outputFilename, output.ToString());

                return outputFilename;
            }
            catch (Exception)
            {
                // don't crash just because logging failed :D
            }
            return null;
        }

        /// <summary>
        /// Encodes the path as ASCII, hashes it with MD5 and returns the 16 hash bytes as 32
        /// uppercase hex digits.
        /// </summary>
        static string GetSimplified(string executingFile)
        {
            var md5 = System.Security.Cryptography.MD5.Create();
            var inp = System.Text.Encoding.ASCII.GetBytes(executingFile);
            var hash = md5.ComputeHash(inp);

            var sb = new StringBuilder();
            foreach (var b in hash)
            {
                sb.Append(b.ToString("X2"));                
            }
            return sb.ToString();            
        }
    }
}
