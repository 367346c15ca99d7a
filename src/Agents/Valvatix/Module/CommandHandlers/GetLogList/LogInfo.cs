using System;
using System.Collections.Generic;
using Agents.Valvatix.Module.Interfaces;

namespace Agents.Valvatix.Module.CommandHandlers.GetLogList
{
    /// <summary>
    /// Класс с информацией о логах или папках которые можно будет отправить на сервак.
    /// </summary>
    public class LogInfo
    {
        public LogInfo()
        {

        }

        public LogInfo(IFilesSource source, IStoredFile file)
        {
            Name = file.Name;
            Edited = file.Edited;
            SizeInBytes = file.SizeInBytes;
            Source = new LogSourceInfo(source);
        }

        public string Name { get; protected set; }
        public LogSourceInfo Source { get; protected set; }        
        public DateTime Edited { get; protected set; }
        public int SizeInBytes { get; protected set; }

        public override bool Equals(object obj)
        {
            var other = obj as LogInfo;
            return other != null
                && this.Name == other.Name
                && EqualityComparer<LogSourceInfo>.Default.Equals(this.Source, other.Source)
                && this.Edited == other.Edited
                && this.SizeInBytes == other.SizeInBytes;
        }

        public override int GetHashCode()
        {
            var hashCode = -922384324;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.Name);
            hashCode = hashCode * -1521134295 + EqualityComparer<LogSourceInfo>.Default.GetHashCode(this.Source);
            hashCode = hashCode * -1521134295 + this.Edited.GetHashCode();
            hashCode = hashCode * -1521134295 + this.SizeInBytes.GetHashCode();
            return hashCode;
        }
    }
}
