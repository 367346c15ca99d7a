using System;
using Agents.Valvatix.Module.Interfaces;

namespace Agents.Valvatix.Module.CommandHandlers.Upload
{
    public class FilePortion
    {
        private readonly IStoredFile file;

        public FilePortion(IStoredFile file, UploadCommandHandlerState state, int maxPortionSize)
        {
            this.file = file;
            TotalPortionsCount = (int)Math.Ceiling((double)file.SizeInBytes / maxPortionSize);
            Offset = state.PartsSent * maxPortionSize;
            var remainedSize = file.SizeInBytes - Offset;
            PortionSize = Math.Min(maxPortionSize, remainedSize);
            if (PortionSize < 0)
            {
                throw new ArgumentException("Portion offset is greater than file size");
            }

            IsLast = remainedSize - PortionSize <= 0;
        }

        public int PortionSize { get; }
        public bool IsLast { get; }
        public int Offset { get; }
        public int TotalPortionsCount { get; }

        public Byte[] GetPortion()
        {
            using (var stream = this.file.Open())
            {
                stream.Position = Offset;
                var buffer = new byte[this.PortionSize];
                stream.Read(buffer, 0, this.PortionSize);
                return buffer;
            }
        }
    }
}
