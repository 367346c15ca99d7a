using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Agents.Valvatix.Module.Dto;
using Agents.Valvatix.Module.Interfaces;
using Agents.Valvatix.Module.Logging;

namespace Agents.Valvatix.Module.Helpers
{
    public class FileHashCalculator
    {
        private readonly ILogger logger = Logger.Current;

        /// <summary>
        /// Reads the whole file into memory, then sets FileChunks to the portions whose hashes
        /// differ; an empty list means the file matches.
        /// </summary>
        public CompleteFileInformation TryFindHashDiff(CompleteFileInformation completeFileInformation, string path)
        { 
            var byteArray = GetAllBytesFromFile(path);
            var badPortions = CalculateHash(completeFileInformation, byteArray);
            if (badPortions == null || !badPortions.Any())
            {
                logger.Info($"Found file {completeFileInformation.FileVersionId}, calculate hash, it's ok, go to next step!", true);
                completeFileInformation.FileChunks = new List<FileChunks>();
                return completeFileInformation;
            }

            completeFileInformation.FileChunks = badPortions;
            return completeFileInformation;
        }

        private byte[] GetAllBytesFromFile(string path)
        {
            if (!File.Exists(path))
            {
                // A missing file throws instead of being reported as all portions bad.
                throw new ArgumentException("GetAllBytesFromFile");
            }

            return File.ReadAllBytes(path);
        }

        public static string GetStringHash(byte[] byteArray)
        {
            // SHA-1 digest as Base64, the form in which expected hashes are compared.
            using (var sha1 = new SHA1CryptoServiceProvider())
            {
                return Convert.ToBase64String(sha1.ComputeHash(byteArray));
            }
        }

        public List<FileChunks> CalculateHash(CompleteFileInformation completeFileInformation, byte[] byteArray)
        {
            var stopwatch = Stopwatch.StartNew();
            var calculateHash = GetStringHash(byteArray);

            logger.Info($"File hash of file {completeFileInformation.FileVersionId} {calculateHash}, expected {completeFileInformation.PortionHash}", true);
            // A whole-file match skips the per-portion check.
            if (completeFileInformation.PortionHash == calculateHash)
            {
                // Null, not an empty list, marks a full match; TryFindHashDiff treats both the
                // same.
                return null;
            }

            var badPortions = new List<FileChunks>();
            var goodPortions = 0;
            foreach (var filePortionHashInfo in completeFileInformation.FileChunks)
            {
                // A portion covers Start up to but not including End, e.g. Start 100 and End 150
                // hash 50 bytes; Skip and Take stop at the array end, so a shorter file hashes a
                // shorter slice.
                var portionHash = GetStringHash(byteArray.Skip(filePortionHashInfo.FilePortionStart).Take(filePortionHashInfo.FilePortionEnd - filePortionHashInfo.FilePortionStart).ToArray());
                if (portionHash != filePortionHashInfo.PortionHash)
                {
                    badPortions.Add(filePortionHashInfo);
                }
                else
                {
                    goodPortions++;
                }
            }

            logger.Info($"Find bad portions {badPortions.Count}", true);
            logger.Info($"Find good portions {goodPortions}", true);
            logger.Info($"Calculating stringHash of portion length {byteArray.Length} take {stopwatch.ElapsedMilliseconds} ms", true);
            return badPortions;
        }
    }
}
