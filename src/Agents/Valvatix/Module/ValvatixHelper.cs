using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Agents.Valvatix.Module.Interfaces;
using NLog;

namespace Agents.Valvatix.Module
{
    public class ValvatixHelper
    {

        public static void ClearTempDirrectory(ITempFolder tempFolder)
        {
            // ToArray takes a snapshot first, so removing files does not alter the directory while
            // it is being enumerated.
            foreach (var file in tempFolder.Files.ToArray())
            {
                var currentClassLogger = LogManager.GetCurrentClassLogger();
                currentClassLogger.Info($"Removing {file.Name}");
                tempFolder.Remove(file);
            }
        }

        public static bool HasWriteAccessToFolder(string folderPath)
        {
            try
            {
                // The probe creates and deletes temp.txt, so an existing file with that name is
                // overwritten and then removed.
                File.Create(Path.Combine(folderPath, "temp.txt")).Close();
                File.Delete(Path.Combine(folderPath, "temp.txt"));
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        public static string GetAbsolutePath(string path)
        {   //Allow let valvatixTempFolder as a relative path at arguments
            // Leading dots and backslashes are stripped before combining, so both ".\temp" and
            // "..\temp" resolve to "temp" beside the assembly.
            return !Path.IsPathRooted(path) ? Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), path.TrimStart('.').Trim('\\')) : path;
        }
    }
}
